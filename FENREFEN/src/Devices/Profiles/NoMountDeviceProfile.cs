/*
 * Placeholder mount profile named "None"; it only flags itself as a null device and overrides no
 * setup or teardown.
 */
using NLog;
using FENREFEN.Settings.Devices;
using FENREFEN.Services;

namespace FENREFEN.Devices.Profiles
{
    public class NoMountDeviceProfile : MountDeviceProfile
    {
        public NoMountDeviceProfile()
            : base("None", "none")
        {
            IsNullDevice = true;
        }
    }
}
