/*
 * Base type for focuser profiles; it only passes the name and config ID on to DeviceProfile.
 */
using FENREFEN.Settings.Devices;

namespace FENREFEN.Devices.Profiles
{
    public class FocuserDeviceProfile : DeviceProfile
    {
        public FocuserDeviceProfile(string name, string configID)
            : base(name, configID)
        {
        }
    }
}
