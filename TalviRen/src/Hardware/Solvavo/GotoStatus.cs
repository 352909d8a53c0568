namespace TalviRen.Hardware.Solvavo
{
  // Enumerates the values that MTR_GETMEI may return for the status bits
  public enum GotoStatus
  {
    /// <summary>
    /// Decoded from the status bits of an MTR_GETMEI reply.
    /// </summary>
    GotoInProgress        = 0,
    GotoFinishedOrRateInProgress = 1,
    Aborted               = 2,
    /// <summary>
    /// Takes 3, used for any other bit pattern.
    /// </summary>
    Unknown
  }
}
