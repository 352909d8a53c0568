using FENREFEN.Cameras;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Shared.Generic;
using FENREFEN.UI.ActionHandlers.Page.SetupPage;

namespace FENREFEN.Devices.Profiles.Cameras
{
    /// <summary>
    /// Common base for camera profiles; adds nothing to DeviceProfile.
    /// </summary>
    public class CameraDeviceProfile : DeviceProfile
    {
        public CameraDeviceProfile(string name, string configID) : base(name, configID)
        {
        }
    }
}
