/*
 * Describes a focuser on a SOLVAVO controller, created through the Hedrick or IRF90 factories. Its
 * instance ID selects both the controller profile and the App.Focuser slot. SetupDevice registers
 * this profile as a dependent of that controller, sets the controller up, passes the settings to
 * the controller's service and installs a MotionControllerFocuser in the slot, optionally queueing
 * a connect at startup. When an IRF90 focuser is selected, AutoModifySelection pairs it with the
 * IRF90 rotator of the same instance. TeardownDevice clears the slot, tears the focuser down on
 * the service and drops the dependency.
 */
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// Focuser on an SOLVAVO controller. Instance "2" uses controller 2 and focuser slot 1; any other
    /// instance uses controller 1 and slot 0.
    /// </summary>
    public class SolvavoFocuserDeviceProfile : FocuserDeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();
        private bool _isIRF90 = false;

        /// <summary>
        /// ConfigID is built from the base ID and the instance by DeviceProfile.CreateConfigID.
        /// </summary>
        private SolvavoFocuserDeviceProfile(string name, string configID, string instanceID, SolvavoFocuserSettings settings) : base(name, DeviceProfile.CreateConfigID(configID, instanceID))
        {
            InstanceID = instanceID;
            Settings = settings;
        }

        public static SolvavoFocuserDeviceProfile HedrickFocuser(string instanceID)
        {
            SolvavoFocuserDeviceProfile profile = new SolvavoFocuserDeviceProfile(
                name: "Hedrick Focuser #" + instanceID,
                configID: "SOLVAVO.Hedrick.Focuser",
                instanceID: instanceID,
                settings: SolvavoFocuserSettings.HedrickFocuser(instanceID));

            return profile;
        }

        public static SolvavoFocuserDeviceProfile IRF90Focuser(string instanceID)
        {
            SolvavoFocuserDeviceProfile profile = new SolvavoFocuserDeviceProfile(
                name: "IRF90 Focuser #" + instanceID,
                configID: "SOLVAVO.IRF90.Focuser",
                instanceID: instanceID,
                settings: SolvavoFocuserSettings.IRF90Focuser(instanceID));

            // Only IRF90 profiles set this flag, and it is what lets AutoModifySelection change
            // the rotator choice.
            profile._isIRF90 = true;

            return profile;
        }

        public SolvavoFocuserSettings Settings { get; }

        public int FocuserIndex
        {
            get
            {
                if (InstanceID == "2") { return 1; }
                return 0;
            }
        }

        public SolvavoControllerDeviceProfile Controller
        {
            get
            {
                if (InstanceID == "2") { return App.DeviceProfiles.SolvavoController_2; }
                return App.DeviceProfiles.SolvavoController_1;
            }
        }


        public override void AutoModifySelection(DeviceProfileSelection selection)
        {
            // Hedrick focusers leave the selection unchanged.
            if (_isIRF90 == true && InstanceID == "1")
            {
                selection.Rotator1 = App.DeviceProfiles.SolvavoIRF90Rotator;
            }

            if (_isIRF90 == true && InstanceID == "2")
            {
                selection.Rotator2 = App.DeviceProfiles.SolvavoIRF90Rotator2;
            }
        }

        public override void SetupDevice()
        {
            _log.Info("Setting up device " + ConfigID);
            Controller.AddDependent(this);
            Controller.SetupDevice();

            // Controller.SetupDevice must have created the service; otherwise setup stops with
            // InvalidOperationException.
            if (!Controller.Service.Exists(out SolvavoControllerService svc))
            {
                throw new System.InvalidOperationException("SOLVAVO controller service should have already been created");
            }
            svc.SetupFocuser(Settings);

            // Uses axis 0 on the service for every instance, because instances are told apart by
            // controller rather than by axis.
            MotionControllerFocuser focuser = new MotionControllerFocuser(svc, 0, Name);
            App.Focuser.Set(FocuserIndex, focuser);

            if (Settings.AutoConnect)
            {
                // The connect is deferred to a startup task and acts on the focuser object
                // captured here.
                App.StartupTasks.Add( () =>
                {
                    _log.Info("Auto-connecting to " + Name);
                    focuser.Connect();
                });
            }
            _log.Info("Setup complete for " + ConfigID);
        }
        
        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + ConfigID);
            
            if (!Controller.Service.Exists(out SolvavoControllerService svc))
            {
                throw new System.InvalidOperationException("SOLVAVO controller service should exist");
            }
            
            // The slot is cleared before the service tears the focuser down, and the dependency on
            // the controller is dropped last.
            App.Focuser.Set(FocuserIndex, null);
            svc.TeardownFocuser();
            
            Controller.RemoveDependent(this);
            
            _log.Info("Teardown complete for " + ConfigID);
        }
    }
}
