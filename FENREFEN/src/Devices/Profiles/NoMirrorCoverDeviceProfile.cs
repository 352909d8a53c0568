/*
 * A mirror cover profile standing for no cover at all, passing fixed labels to its base and
 * flagged as the null device.
 */
using FENREFEN.Settings.Devices;

namespace FENREFEN.Devices.Profiles
{
    class NoMirrorCoverDeviceProfile : MirrorCoverDeviceProfile
    {
        public NoMirrorCoverDeviceProfile() : base("None", "none")
        {
            // Selecting no mirror cover.
            this.IsNullDevice = true;
        }
    }
}
