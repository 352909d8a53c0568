namespace TalviRen.Hardware.Solvavo
{
  // IDs reserved for dedicated-function temperature sensors
  public enum TempSensorId
  {
    // traditional sensors
    Primary               = 0,
    /// <summary>
    /// IDs 0 to 4 are fixed sensor positions.
    /// </summary>
    Ambient               = 1,
    Secondary             = 2,
    Backplate             = 3,

    // dedicated subsystem IDs
    M3                    = 4,
    
    // high IDs for special purpose sensors

    AmbientRunner         = 5,
    BaseContPcb           = 128,
    OtaContPcb            = 129,
    BackplatePcb          = 130
  }
}
