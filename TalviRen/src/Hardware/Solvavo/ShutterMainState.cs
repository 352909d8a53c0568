/*
 * Flapper main controller states.
 */
namespace TalviRen.Hardware.Solvavo
{
  // enumerate flapper main controller states
  public enum ShutterMainState
  {
    FLM_STATE_UNKNOWN      = 0,
    FLM_STATE_OPEN         = 1,
    FLM_STATE_CLOSED       = 2,
    FLM_STATE_BETWEEN      = 3,
    FLM_STATE_ERR          = 4,
    Intermediate           = 5,
    StandbyDAVInit         = 6,
    /// <summary>
    /// Open, Closed, Between and Error are aliases of the FLM_STATE values 1 to 4, so either name
    /// parses to the same state.
    /// </summary>
    Open                   = FLM_STATE_OPEN,
    Closed                 = FLM_STATE_CLOSED,
    Between                = FLM_STATE_BETWEEN,
    Error                  = FLM_STATE_ERR
  }
}
