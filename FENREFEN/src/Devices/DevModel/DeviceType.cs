/*
 * Lists the device categories that tag each registered descriptor.
 */
using FENREFEN.Devices.DevModel;

namespace FENREFEN.Devices.DevModel
{
    public enum DeviceType
    {
        /// <summary>
        /// Values are implicit, so OTA is 0 and Dome is 11; reordering members renumbers every
        /// later one.
        /// </summary>
        OTA,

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
