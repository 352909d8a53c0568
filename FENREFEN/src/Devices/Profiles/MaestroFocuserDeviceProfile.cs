/*
 * Describes a focuser on one axis of the Maestro controller, created only through the
 * PW1000InstrumentFocuser factory, which maps instance 1 or 2 to a controller axis and a focuser
 * slot. SetupDevice sets up the shared controller profile and registers this profile as its
 * dependent. It then configures the axis on the controller service and installs a
 * MotionControllerFocuser in App.Focuser at the slot. TeardownDevice reverses these steps and
 * clears the slot.
 */
using NLog;
using MelnoRen;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;


namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// Focuser driven by an axis of the Maestro controller; only offered when the Maestro WELVARIA
    /// mount is selected.
    /// </summary>
    public class MaestroFocuserDeviceProfile : FocuserDeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Private, so instances come only from the factory, which also sets the axis, the slot and
        /// Settings.
        /// </summary>
        private MaestroFocuserDeviceProfile(string name, string configID, int instanceID) : base(name, configID)
        {
            InstanceID = instanceID.ToString();
        }
        
        public static MaestroFocuserDeviceProfile PW1000InstrumentFocuser(int instanceID)
        {
            MaestroFocuserDeviceProfile profile = new MaestroFocuserDeviceProfile(
                name: $"WELVARIA Instrument Focuser #{instanceID}",
                configID: $"Maestro.PW1000Instrument.Focuser_{instanceID}",
                instanceID: instanceID);
            
            // Instance 1 uses axis 3 and slot 0, and instance 2 uses axis 5 and slot 1; e.g.
            // instance 0 or 3 throws InvalidOperationException.
            if (instanceID == 1)
            {
                profile._maestroAxisIndex = 3;
                profile._focuserIndex = 0;
            }
            else if (instanceID == 2)
            {
                profile._maestroAxisIndex = 5;
                profile._focuserIndex = 1;
            }
            else
            {
                throw new System.InvalidOperationException(
                    $"MaestroFocuserDeviceProfile: unknown instance ID {instanceID}");
            }
            
            // Settings are assigned only after the instance ID has passed validation.
            profile.Settings = MaestroFocuserSettings.PW1000InstrumentFocuser(instanceID);
            
            return profile;
        }

        public MaestroFocuserSettings Settings { get; private set; }

        private int  _maestroAxisIndex;
        private int  _focuserIndex;

        public override bool IsAvailable(DeviceProfileSelection selection)
        {
            // Compares by reference with the registry's mount field, so only that registered
            // profile object makes this focuser available.
            return selection.Mount == App.DeviceProfiles.MaestroPW1000Mount;
        }


        public MaestroControllerDeviceProfile Controller => App.DeviceProfiles.MaestroController;
        
        public override void SetupDevice()
        {
            _log.Info("Setting up device " + ConfigID);
            
            // The controller is set up before this focuser registers as its dependent and before
            // the controller service is used.
            Controller.SetupDevice();
            Controller.AddDependent(this);

            if (App.MaestroControllerService.Exists(out MaestroControllerService svc))
            {
                svc.SetupFocuser(_maestroAxisIndex, Settings);
            }
            
            MotionControllerFocuser motionControllerFocuser = new MotionControllerFocuser(svc, _maestroAxisIndex, Name);
            // The slot index comes from the instance: 0 for instance 1 and 1 for instance 2.
            App.Focuser.Set(_focuserIndex, motionControllerFocuser);
            
            _log.Info("Setup complete for " + ConfigID);
        }
        
        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + ConfigID);
            
            // Reverses setup: the axis is released on the service, then the dependency is removed
            // and the slot is set to null.
            if (App.MaestroControllerService.Exists(out MaestroControllerService svc))
            {
                svc.TeardownFocuser(_maestroAxisIndex);
            }
            
            Controller.RemoveDependent(this);
            App.Focuser.Set(_focuserIndex, null);
            
            _log.Info("Teardown complete for " + ConfigID);
        }
    }
}
