namespace TalviRen.Hardware.Solvavo
{
  // flapper axis limit state (part of bit-packed line states)
  public enum ShutterAxisLimitState
  {
    /// <summary>
    /// Limit states fit in four bits; 15 is the all-ones value.
    /// </summary>
    FLX_STATUS_BETWEEN    = 0,
    FLX_STATUS_CLOSED     = 1,
    FLX_STATUS_OPEN       = 2,
    FLX_STATUS_ERR        = 3,
    /// <summary>
    /// All four bits set means no data.
    /// </summary>
    FLX_STATUS_NO_DATA    = 15
  }
}
