/*
 * Registers an Edge Controller focuser as a selectable device profile. The factory fills in the
 * general controller settings. Setup places a new focuser with those settings in focuser slot 0,
 * and teardown empties that slot. The profile is offered for any selection.
 */
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Controllers;

namespace FENREFEN.Devices.Profiles
{
    public class EdgeControllerFocuserDeviceProfile : FocuserDeviceProfile
    {
        Logger _log = LogManager.GetCurrentClassLogger();

        public static EdgeControllerFocuserDeviceProfile EdgeControllerFocuser()
        {
            return new EdgeControllerFocuserDeviceProfile(
                "Edge Controller Focuser",
                $"EdgeController.General.Focuser",
                instanceID: 1)
            {
                Settings = EdgeControllerSettings.General(),
            };
        }

        private EdgeControllerFocuserDeviceProfile(string name, string configID, int instanceID)
            : base(name, configID)
        {
            this.InstanceID = instanceID.ToString();
        }

        public EdgeControllerSettings Settings { get; private set; }

        override public bool IsAvailable(DeviceProfileSelection selection)
        {
            return true;
        }

        /// <summary>
        /// Slot 0 is fixed, so this profile replaces whatever focuser already occupies that slot.
        /// </summary>
        override public void SetupDevice()
        {
            _log.Info("Setting up device " + this.ConfigID);

            var focuser = new EdgeControllerFocuser();
            focuser.ControllerSettings = this.Settings;
            App.Focuser.Set(0, focuser);

            _log.Info("Setup complete for " + this.ConfigID);
        }

        override public void TeardownDevice()
        {
            _log.Info("Tearing down device " + this.ConfigID);

            App.Focuser.Set(0, null);
            
            _log.Info("Teardown complete for " + this.ConfigID);
        }
    }
}
