/*
 * Lists the kinds of device as enum members, from Telescope through Dome.
 */
using FENREFEN.Devices;

namespace FENREFEN.Devices.Profiles
{
    // Enum Type
    public enum DeviceType
    {
        /// <summary>
        /// No values are given, so Telescope is 0 and each later member is one higher.
        /// </summary>
        Telescope,
        Mount,
        Focuser,
        Rotator,
        Temperatures,
        Heaters,
        Fans,
        Camera,
        FilterWheel,
        MirrorCover,
        PortSelector,
        Dome
    }
}
