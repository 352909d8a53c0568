/*
 * Rotator profiles that run on the shared TalsaRen controller. A factory maps instance 1 or 2 to
 * an axis role, an axis index and a rotator slot. Setup brings up the controller, records this
 * profile as its dependent, configures the rotator axis on the service and stores a
 * MotionControllerRotator in App.Rotator at that slot. Teardown releases the axis, removes the
 * dependent and sets the slot to null.
 */
using System;
using TalviRen;
using TalviRen.MotionControl;
using FENREFEN.Services;
using NLog;
using TalviRen.Config;
using TalviRen.Hardware.Solvavo;
using FENREFEN.Settings;
using FENREFEN.Settings.Devices;
using FENREFEN.Settings.Devices.Controllers;

namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// WELVARIA rotator on the TalsaRen controller. Only instances 1 and 2 exist.
    /// </summary>
    public class TalsaRenRotatorDeviceProfile : RotatorDeviceProfile
    {
        /// <summary>
        /// Instance 1 maps to role Rotator1, axis index 2 and slot 0; instance 2 maps to Rotator2,
        /// axis index 4 and slot 1. Any other number throws ArgumentOutOfRangeException, after the
        /// profile and its settings have already been built.
        /// </summary>
        public static TalsaRenRotatorDeviceProfile PW1000Rotator(int instanceID)
        {
            var result = new TalsaRenRotatorDeviceProfile(
                $"WELVARIA Rotator #{instanceID}",
                $"TalsaRen.WELVARIA.Rotator_{instanceID}",
                instanceID.ToString());
            result.Settings = TalsaRenRotatorSettings.PW1000Rotator(instanceID);

            if (instanceID==1)
            {
                result._axisRole = AxisRole.Rotator1;
                result._axisIndex = 2;
                result._rotatorIndex = 0;
            }
            else if(instanceID==2)
            {
                result._axisRole = AxisRole.Rotator2;
                result._axisIndex = 4;
                result._rotatorIndex = 1;
            }
            else
            {
                throw new ArgumentOutOfRangeException($"TalsaRenRotatorDeviceProfile: unrecognized instance ID {instanceID}");
            }

            return result;
        }

        private AxisRole _axisRole;
        private int _axisIndex;
        private int _rotatorIndex;

        private TalsaRenRotatorDeviceProfile(string name, string configID, string instanceID) : base(name, configID)
        {
            InstanceID = instanceID;
        }

        public TalsaRenRotatorSettings Settings { get; private set; }

        /// <summary>
        /// Exposes the TalsaRen-specific settings through the base class's RotatorSettings
        /// property.
        /// </summary>
        public override RotatorSettings RotatorSettings => Settings;

        public override bool IsAvailable(DeviceProfileSelection selection)
        {
            // Offered only with the TalsaRen WELVARIA mount.
            return selection.Mount == App.DeviceProfiles.TalsaRenPW1000Mount;
        }

        /// <summary>
        /// Every rotator instance resolves the same controller profile from App.DeviceProfiles.
        /// </summary>
        public TalsaRenControllerDeviceProfile Controller => App.DeviceProfiles.TalsaRenController;

        private NLog.Logger _log = NLog.LogManager.GetCurrentClassLogger();

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");
            // Controller setup returns early once the service exists, so each rotator can call it.
            // Adding the dependent afterwards makes the controller's teardown return early while
            // this rotator is attached.
            Controller.SetupDevice();
            Controller.AddDependent(this);
            if (App.TalsaRenControllerService.Exists(out TalsaRenControllerService service))
            {
                // The axis is configured on the service with this instance's role, its settings
                // and the WELVARIA absolute encoder unwinder.
                service.SetupRotator(_axisRole, Settings, AbsoluteEncoderUnwinders.PW1000Rotator());
            }
            var rotator = new MotionControllerRotator(service, _axisIndex, Name);
            // The rotator wraps the controller service at this instance's axis index, and the slot
            // index keeps the two instances apart.
            App.Rotator.Set(_rotatorIndex, rotator);
            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");
            if (App.TalsaRenControllerService.Exists(out var service))
            {
                // The axis is released on the service before this profile is removed from the
                // controller's dependents.
                service.TeardownRotator(_axisRole);
            }
            Controller.RemoveDependent(this);

            // Setting the slot to null frees this instance's rotator index.
            App.Rotator.Set(_rotatorIndex, null);
            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
