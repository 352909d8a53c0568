/*
 * Base profile type for cameras, with only a name and config ID.
 */
using FENREFEN.Services;

namespace FENREFEN.Devices.Profiles.Cameras
{
    public class CameraDeviceProfile : DeviceProfile
    {
        public CameraDeviceProfile(string name, string configID) : base(name, configID)
        {
        }
    }
}
