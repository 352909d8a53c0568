/*
 * Abstract base for rotator profiles; each subclass must expose its rotator settings through
 * RotatorSettings.
 */
using FENREFEN.Settings.Devices;

namespace FENREFEN.Devices.Profiles
{
    public abstract class RotatorDeviceProfile: DeviceProfile
    {
        public RotatorDeviceProfile(string name, string configID)
            : base(name, configID)
        {
        }

        public abstract RotatorSettings RotatorSettings { get; }
    }
}
