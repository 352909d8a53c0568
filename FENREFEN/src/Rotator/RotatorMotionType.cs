/*
 * Six rotator motion states, numbered 0 to 5 in declaration order.
 */
using NLog;

namespace FENREFEN.Rotator
{
    public enum RotatorMotionType
    {
        Stopped,
        GotoMechInProgress,
        GotoFieldInProgress,
        Tracking,
        JoggingMech,
        JoggingField,
    }


}
