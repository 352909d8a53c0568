namespace TalviRen.Hardware.Solvavo
{
  // roles that I/O channels serve
  public enum WelteRiaIOChannelRole
  {
    /// <summary>
    /// Zero means the channel has no role.
    /// </summary>
    None = 0,
    // fan roles
    M1Fans,
    M1BackplateFans,
    M1SideFans,
    M2Fans,
    M3Fans,

    // heater/fan roles
    M1HeaterFans = 6,
    M2HeaterFans,
    M3HeaterFans,
    
    // heater roles
    M1Heater = 80,
    M2Heater,
    M3Heater,

    // channel roles of WelteRiaIOChannels (one per output of the controller)
    Fan1, Fan2, Fan3, Fan4, Fan5, Fan6, Fan7, Fan8,
    HeaterInduction1, HeaterInduction2, HeaterInduction3,
    M3Heat,
    OutputSignalA
  }
}
