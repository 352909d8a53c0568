
/*
 * Focuser choice meaning none: config ID "none", marked as a null device.
 */
namespace FENREFEN.Devices.Profiles
{
    public class NoFocuserDeviceProfile : FocuserDeviceProfile
    {
        public NoFocuserDeviceProfile() : base("None", "none")
        {
            IsNullDevice = true;
        }
    }
}
