/*
 * Describes a rotator axis driven through one of two shared motion controllers. The factory builds
 * a profile whose config ID combines a base ID with the instance ID. Instance "2" maps to the
 * second controller and rotator slot 1; any other instance maps to the first controller and slot
 * 0. SetupDevice registers with and sets up the controller, configures the axis on the
 * controller's service and installs a MotionControllerRotator in App.Rotator. TeardownDevice
 * undoes those steps.
 */
using FENREFEN.Services;
using FENREFEN.Settings.Devices;
using System;
using System.Diagnostics.CodeAnalysis;

namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// Rotator that lives on a shared SOLVAVO controller; it registers itself as a dependent of that
    /// controller during setup and unregisters during teardown.
    /// </summary>
    public class SolvavoRotatorDeviceProfile : RotatorDeviceProfile
    {
        NLog.Logger _log = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The axis index passed to MotionControllerRotator, the same for both instances.
        /// </summary>
        const int _axisIndex = 1;

        /// <summary>
        /// The constructor is private, so instances come only from IRF90Rotator.
        /// </summary>
        SolvavoRotatorDeviceProfile(string name, string configID, string instanceID, SolvavoRotatorSettings settings)
            : base(name, DeviceProfile.CreateConfigID(configID, instanceID))
        {
            InstanceID = instanceID;
            Settings = settings;
        }

        public static SolvavoRotatorDeviceProfile IRF90Rotator(string instanceID)
        {
            var profile = new SolvavoRotatorDeviceProfile(
                name: "IRF90 Rotator #" + instanceID,
                configID: "SOLVAVO.IRF90.Rotator",
                instanceID: instanceID,
                settings: SolvavoRotatorSettings.IRF90Rotator(instanceID)
            );
            return profile;
        }

        /// <summary>
        /// Any InstanceID other than "2", including an unexpected one, falls back to the first
        /// controller.
        /// </summary>
        public SolvavoControllerDeviceProfile Controller => InstanceID == "2" 
            ? App.DeviceProfiles.SolvavoController_2
            : App.DeviceProfiles.SolvavoController_1;

        public SolvavoRotatorSettings Settings { get; }

        public override RotatorSettings RotatorSettings => Settings;

        /// <summary>
        /// The slot in App.Rotator: "2" gives 1 and everything else gives 0, matching the
        /// Controller choice.
        /// </summary>
        public int RotatorIndex
        {
            get
            {
                if (InstanceID == "2")
                    return 1;
                return 0;
            }
        }

        /// <summary>
        /// Pairs the rotator with the IRF90 focuser of the same instance. An InstanceID other than
        /// "1" or "2" leaves the selection unchanged, even though Controller and RotatorIndex treat
        /// it as the first instance.
        /// </summary>
        public override void AutoModifySelection(DeviceProfileSelection selection)
        {
            if (InstanceID == "1")
            {
                selection.Focuser1 = App.DeviceProfiles.SolvavoIRF90Focuser;
            }
            else if (InstanceID == "2")
            {
                selection.Focuser2 = App.DeviceProfiles.SolvavoIRF90Focuser2;
            }
        }

        public override void SetupDevice()
        {
            _log.Info("Setting up device " + ConfigID);

            // Registers as a dependent before calling the controller's SetupDevice. The service
            // checked next must exist after that call, otherwise the method throws.
            Controller.AddDependent(this);
            Controller.SetupDevice();

            SolvavoControllerService service;
            if (!Controller.Service.Exists(out service))
            {
                throw new System.InvalidOperationException("SOLVAVO controller service should have already been created");
            }

            service.SetupRotator(Settings);

            var device = new MotionControllerRotator(service, _axisIndex, Name);
            App.Rotator.Set(RotatorIndex, device);

            if (Settings.AutoConnect)
            {
                // Connecting is deferred to App.StartupTasks, and the closure captures this device
                // instance.
                App.StartupTasks.Add(() =>
                {
                    _log.Info("Auto-connecting to " + Name);
                    device.Connect();
                });
            }

            _log.Info("Setup complete for " + ConfigID);
        }

        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + ConfigID);

            SolvavoControllerService service;
            // Throws before any state changes, so a missing service leaves the rotator slot and
            // the dependent registration as they were.
            if (!Controller.Service.Exists(out service))
            {
                throw new System.InvalidOperationException("SOLVAVO controller service should exist");
            }

            service.TeardownRotator();

            // The cast gives the null literal a type for the Set call. The slot is cleared before
            // the controller drops this dependent.
            App.Rotator.Set(RotatorIndex, (IBasicRotator)null);
            Controller.RemoveDependent(this);

            _log.Info("Teardown complete for " + ConfigID);
        }
    }
}
