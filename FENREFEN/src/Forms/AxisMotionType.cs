/*
 * Defines six named axis motion states, with Stopped as the default zero value.
 */
namespace FENREFEN.Forms
{
    enum AxisMotionType
    {
        Stopped,
        GotoMechInProgress,
        GotoFieldInProgress,
        Tracking,
        JoggingMech,
        JoggingField
    }
}
