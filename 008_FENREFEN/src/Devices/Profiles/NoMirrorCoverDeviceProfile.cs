using FENREFEN.Settings.Devices;
using TalviRen.Hardware.Controllers.Config;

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
