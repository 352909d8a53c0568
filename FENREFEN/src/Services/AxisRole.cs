using NLog;

namespace FENREFEN.Services
{
    /// <summary>
    /// What a controller axis is used for: mount, rotator, focuser or dome.
    /// </summary>
    enum AxisRole
    {
        MountAxis0,
        MountAxis1,
        Rotator1,
        Rotator2,
        Rotator3,
        Rotator4,
        Focuser1,
        Focuser2,
        Focuser3,
        Focuser4,
        DomeRotation,
        DomeShutter,

        /// <summary>
        /// A shutter on a dome that provides part of the aperture, or a window/door on the side of an observatory (there aren't
        /// many of those).
        /// </summary>
        DomeWindow,
    }
}
