namespace TalviRen.Hardware.Solvavo
{
  // motor command set for the M3
  public enum WelteRiaM3Command
  {
    /// <summary>
    /// M3 codes start at 16 and run to 22.
    /// </summary>
    M3_GETSTATUS    = 16,
    M3_MOVEPORT     = 17,
    M3_STOP         = 18,
    M3_TIMEOUT      = 19,
    M3_RAMPDOWN     = 20,
    M3_RESET_MOTOR_FAULT = 21,   // reset motor fault status condition
    M3_BRKRELTIME   = 22
  }
}
