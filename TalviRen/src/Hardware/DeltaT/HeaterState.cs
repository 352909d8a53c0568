namespace TalviRen.Hardware.DeltaT
{
  // heater states (on/off)
  public enum HeaterState
  {
    /// <summary>
    /// UserOn is distinct from On, so tests for a heater being on should cover both.
    /// </summary>
    Off = 0,
    On = 1,
    UserOn = 2
  }
}
