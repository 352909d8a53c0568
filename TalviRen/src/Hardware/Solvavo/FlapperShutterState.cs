/*
 * Flapper shutter states: 0 to 3 are the normal open and close states, 4 and 5 are indeterminate,
 * and 6 to 9 are errors.
 */
namespace TalviRen.Hardware.Solvavo
{
  // Flapper shutter driver states
  public enum FlapperShutterState
  {
    Closed                     = 0,
    Opening                    = 1,
    Open                       = 2,
    Closing                    = 3,
    InBetween                  = 4,
    Unknown                    = 5,
    ErrorComm                  = 6,
    ErrorInvalidSwitchState    = 7,
    ErrorMotorFault            = 8,
    ErrorTimeoutFindingSwitch  = 9,
    /// <summary>
    /// 10 marks a shutter that is absent rather than one in an error state.
    /// </summary>
    ShutterNotPresent         = 10
  }
}
