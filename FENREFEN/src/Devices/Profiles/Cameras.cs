/*
 * Holds two camera profiles. Each one installs a camera driver into the shared App.Camera slot on
 * setup and empties that slot on teardown. The ASCOM profile also keeps its driver's program ID in
 * step with its settings through a change tracker. It stores that tracker between the two calls
 * and unregisters it on teardown, so SetupDevice has to run before TeardownDevice.
 */
using TalviRen;
using FENREFEN.Services;
using NLog;
using TalviRen.Drivers.Camera;
using TalviRen.Config;
using TalviRen.Datastruct;
using TalviRen.Extensions;
using FENREFEN.Settings.Devices.Cameras;
using FENREFEN.Settings.Devices.Controllers;
using FENREFEN.Settings.Devices.Mounts;
using FENREFEN.Devices.Profiles.Cameras;

namespace FENREFEN.Devices.Profiles
{
    public class AscomCameraDeviceProfile : CameraDeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The instance number becomes part of the config ID, and the settings file name is built
        /// from it. For example, instance 3 gives "ASCOM.Camera_3" and "ASCOM.Camera_3.cfg".
        /// </summary>
        public AscomCameraDeviceProfile(int instanceID) : base("ASCOM camera", $"ASCOM.Camera_{instanceID}") {
            Settings = new AscomCameraSettings(ConfigID + ".cfg");
        }

        public AscomCameraSettings Settings { get; protected set; }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");
            var driver = new AscomCameraDriver();
            // The callback copies the chosen driver ID onto the driver and posts a warning when
            // that ID is null or empty. The returned tracker is kept so that teardown can stop
            // these updates.
            _settingsChangedTracker = Settings.SetAndTrackChanges(() =>
            {
                driver.ProgID = Settings.DriverID;

                if (string.IsNullOrEmpty(driver.ProgID))
                {
                    Notification.Warning("ASCOM camera support has been enabled, but no ASCOM camera driver has been selected. Please review the FENREFEN camera settings.");
                }
            });

            App.Camera.Set(driver);
            _log.Info($"Setup complete for {ConfigID}");
        }

        private SettingChangedTracker _settingsChangedTracker;

        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");
            // Unregistering comes first, so settings changes stop reaching a driver that is about
            // to be removed from App.Camera.
            _settingsChangedTracker.Unregister();
            App.Camera.Clear();
            _log.Info($"Teardown complete for {ConfigID}");
        }
    }

    public class MaximCameraDeviceProfile : CameraDeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        public MaximCameraDeviceProfile() : base("Maxim DL camera", "MaximDL.Camera")
        {
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");
            // This profile has no settings or tracker, so its teardown only has to clear the
            // camera slot.
            App.Camera.Set(new MaximCameraDriver());
            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");
            App.Camera.Clear();
            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
