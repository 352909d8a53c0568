namespace TalviRen.Hardware.Solvavo
{
  // Enumerates modes that the temperature sensor subsystem
  // can use to query the sensors
  public enum WelteRiaTemperaturePollingMode
  {
    /// <summary>
    /// Zero turns polling off.
    /// </summary>
    TS_POLL_OFF         = 0,
    TS_POLL_SEQUENTIAL  = 1,
    TS_POLL_CONCURRENT  = 2,
    TS_POLL_SINGLE      = 3
  }
}
