/*
 * A placeholder telescope choice flagged as a null device, with zero focal length, aperture and
 * obstruction.
 */
namespace FENREFEN.Devices.Profiles
{
    public class NoTelescopeDeviceProfile : TelescopeDeviceProfile
    {
        public NoTelescopeDeviceProfile()
            : base("None specified", "none", 0, 0, 0)
        {
            IsNullDevice = true;
        }
    }
}
