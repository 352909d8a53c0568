namespace TalviRen.Hardware.Solvavo
{
  // enumerate flapper main controller states
  public enum FlapperMainState
  {
    /// <summary>
    /// Zero is unknown, so a default value never reads as open or closed.
    /// </summary>
    FLM_STATE_UNKNOWN      = 0,
    FLM_STATE_OPEN         = 1,
    FLM_STATE_CLOSED       = 2,
    FLM_STATE_BETWEEN      = 3,
    FLM_STATE_ERR          = 4
  }
}
