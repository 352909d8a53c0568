/*
 * Six axis motion kinds, numbered 0 to 5 in declaration order.
 */
using NLog;

namespace FENREFEN.Services
{
    public enum AxisMotionType
    {
        None,
        Stop,
        GotoFixed,
        FollowMoving,
        Jog,
        FindHome,
    }
}
