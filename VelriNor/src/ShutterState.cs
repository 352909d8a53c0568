/*
 * Lists shutter states: positions, movements, in-between, unknown, and three error kinds.
 */
namespace VelriNor
{
    public enum ShutterState
    {
        Closed,
        Opening,
        Open,
        Closing,
        InBetween,
        Unknown,
        ErrorComm,
        ErrorInvalidSwitchState,
        ErrorMotorOrTimeout,
    };
}
