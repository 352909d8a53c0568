/*
 * A placeholder rotator profile for the "None" choice, flagged as a null device and returning no
 * rotator settings.
 */
using FENREFEN.Services;
using FENREFEN.Settings.Devices;

namespace FENREFEN.Devices.Profiles
{
    public class NoRotatorDeviceProfile : RotatorDeviceProfile
    {
        public NoRotatorDeviceProfile()
            : base("None", "none")
        {
            IsNullDevice = true;
        }

        public override RotatorSettings RotatorSettings => null;
    }
}
