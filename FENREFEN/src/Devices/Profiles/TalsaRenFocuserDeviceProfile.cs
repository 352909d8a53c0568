/*
 * Device profile for the two instrument focusers on the TalsaRen controller. The factory maps
 * instance 1 or 2 to an axis role, an axis index and a focuser slot. Setup brings up the shared
 * controller profile, registers this profile as a dependent, configures the focuser axis on the
 * controller service, and installs a MotionControllerFocuser in the slot. Teardown undoes these
 * steps in reverse order.
 */
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;
using System;

namespace FENREFEN.Devices.Profiles
{
    public class TalsaRenFocuserDeviceProfile : FocuserDeviceProfile
    {
        Logger _log = LogManager.GetCurrentClassLogger();
        AxisRole _axisRole;
        int _axisIndex;
        int _focuserIndex;

        public static TalsaRenFocuserDeviceProfile PW1000InstrumentFocuser(int instanceID)
        {
            var p =  new TalsaRenFocuserDeviceProfile(
                $"WELVARIA Instrument Focuser #{instanceID}",
                $"TalsaRen.PW1000Instrument.Focuser_{instanceID}",
                instanceID: instanceID);

            // Instance 1 uses axis 3 and focuser slot 0, and instance 2 uses axis 5 and slot 1;
            // any other ID throws, so no profile is created for it.
            if(instanceID == 1)
            {
                p._axisRole = AxisRole.Focuser1;
                p._axisIndex = 3;
                p._focuserIndex = 0;
            }
            else if(instanceID == 2)
            {
                p._axisRole = AxisRole.Focuser2;
                p._axisIndex = 5;
                p._focuserIndex = 1;
            }
            else
            {
                throw new InvalidOperationException($"TalsaRenFocuserDeviceProfile: unknown instance ID {instanceID}");
            }

            p.Settings = TalsaRenFocuserSettings.PW1000InstrumentFocuser(instanceID);

            return p;
        }

        private TalsaRenFocuserDeviceProfile(string name, string configID, int instanceID)
            : base(name, configID)
        {
            this.InstanceID = instanceID.ToString();
        }

        public TalsaRenFocuserSettings Settings { get; private set; }

        /// <summary>
        /// Offered only when the selected mount is the WELVARIA mount profile.
        /// </summary>
        override public bool IsAvailable(DeviceProfileSelection selection)
        {
            return selection.Mount == App.DeviceProfiles.TalsaRenPW1000Mount;
        }

        public TalsaRenControllerDeviceProfile Controller { get => App.DeviceProfiles.TalsaRenController; }

        override public void SetupDevice()
        {
            _log.Info("Setting up device " + this.ConfigID);

            // The controller profile is set up first so the service can exist before the focuser
            // axis is configured on it; registering as a dependent ties this profile to that
            // controller.
            Controller.SetupDevice();
            Controller.AddDependent(this);

            if (App.TalsaRenControllerService.Exists(out TalsaRenControllerService service))
            {
                service.SetupFocuser(_axisRole, this.Settings);
            }

            var focuser = new MotionControllerFocuser(service, _axisIndex, this.Name);
            App.Focuser.Set(_focuserIndex, focuser);

            _log.Info("Setup complete for " + this.ConfigID);
        }

        override public void TeardownDevice()
        {
            _log.Info("Tearing down device " + this.ConfigID);

            // Releases the axis on the service before dropping the dependency and clearing the
            // focuser slot.
            if (App.TalsaRenControllerService.Exists(out TalsaRenControllerService service))
            {
                service.TeardownFocuser(_axisRole);
            }

            Controller.RemoveDependent(this);
            App.Focuser.Set(_focuserIndex, null);

            _log.Info("Teardown complete for " + this.ConfigID);
        }
    }
}
