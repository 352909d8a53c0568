/*
 * M3 movement states: 0 to 4 cover idle and motion, while 12, 13 and 15 are hold states.
 */
namespace TalviRen.Hardware.Solvavo
{
  // directional movement status of the M3
  public enum WelteRiaM3MovementStatus
  {
    Idle                    = 0,
    MovingToPort1           = 1,
    MovingToPort2           = 2,
    Decelerating            = 3,
    Stopping                = 4,
    SwitchErrorHold         = 12,
    AlarmHold               = 13,
    TimeoutHold             = 15
  }
}
