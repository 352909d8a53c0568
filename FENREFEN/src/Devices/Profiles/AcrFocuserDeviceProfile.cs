/*
 * Builds focuser profiles that each drive one axis of the shared ACR controller service. The
 * factories fix two indices per profile: the controller axis given to SetupFocuser and
 * MotionControllerFocuser, and the App.Focuser slot that receives the focuser. SetupDevice makes
 * sure the controller profile is set up, registers as its dependent, configures the axis and
 * publishes the focuser. TeardownDevice releases the axis, unregisters from the controller and
 * nulls the slot, but does not call the controller's TeardownDevice.
 */
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;
using System;

namespace FENREFEN.Devices.Profiles
{
    public class AcrFocuserDeviceProfile: FocuserDeviceProfile
    {
        public static string ConfigID_PW1000Focuser(int instanceID) { return $"ACR.PW1000Instrument.Focuser_{instanceID}"; }

        public static AcrFocuserDeviceProfile PW1000InstrumentFocuser(int instanceID)
        {
            var profile = new AcrFocuserDeviceProfile($"WELVARIA Instrument Focuser #{instanceID}", ConfigID_PW1000Focuser(instanceID))
            {
                InstanceID = instanceID.ToString(),
                Settings = AcrFocuserSettings.PW1000InstrumentFocuser(instanceID),
            };
            // Instance 1 maps to axis 4 and focuser slot 0, and instance 2 to axis 5 and slot 1.
            // Any other ID throws, so a returned profile always has both indices set.
            if (instanceID == 1)
            {
                profile._acrAxisIndex = 4;
                profile._focuserIndex = 0;
            }
            else if (instanceID == 2)
            {
                profile._acrAxisIndex = 5;
                profile._focuserIndex = 1;
            }
            else
            {
                throw new InvalidOperationException($"AcrFocuserDeviceProfile: unknown instance ID {instanceID}");
            }

            return profile;
        }

        public static AcrFocuserDeviceProfile PW1000M2Focuser()
        {
            // The M2 focuser uses the same axis 4 and slot 0 as instrument focuser #1 and sets no
            // InstanceID.
            var profile = new AcrFocuserDeviceProfile($"WELVARIA Secondary Mirror Focuser", "ACR.PW1000M2.Focuser")
            {
                Settings = AcrFocuserSettings.PW1000M2Focuser(),
                _acrAxisIndex = 4,
                _focuserIndex = 0,
            };
            return profile;
        }

        private int _acrAxisIndex;
        private int _focuserIndex;
        private Logger _log = LogManager.GetCurrentClassLogger();

        private AcrFocuserDeviceProfile(string name, string configID) : base(name, configID)
        {
        }

        public Settings.Devices.AcrFocuserSettings Settings { get; private set; }

        /// <summary>
        /// Looked up in App.DeviceProfiles on each access, so setup and teardown reach whatever
        /// controller profile is registered there.
        /// </summary>
        public AcrControllerDeviceProfile Controller => App.DeviceProfiles.AcrController;

        /// <summary>
        /// Available only when the ACR WELVARIA mount is selected. The M2 focuser profile also uses
        /// this same check.
        /// </summary>
        public override bool IsAvailable(DeviceProfileSelection selection)
        {
            // Focuser is only available for PW1000s
            return selection.Mount == App.DeviceProfiles.AcrPW1000Mount;
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");

            // The controller is set up before this profile registers as its dependent; the call
            // creates the service if it does not exist yet.
            Controller.SetupDevice();
            Controller.AddDependent(this);

            // Controller.SetupDevice just ran, so reaching this throw means that call did not
            // publish a service.
            if (!App.AcrControllerService.Exists(out var acrController))
            {
                // This should have already been set up by the dependency chain
                throw new InvalidOperationException("ACR controller service should have already been created");
            }

            acrController.SetupFocuser(_acrAxisIndex, Settings);

            var focuser = new MotionControllerFocuser(acrController, _acrAxisIndex, Name);
            // The focuser goes into the slot chosen by the factory, replacing whatever that slot
            // held.
            App.Focuser.Set(_focuserIndex, focuser);
            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");

            if (App.AcrControllerService.Exists(out var acrController))
            {
                // When the service is already gone, only the axis teardown is skipped; the
                // dependent and the focuser slot are still cleared below.
                acrController.TeardownFocuser(_acrAxisIndex);
            }

            Controller.RemoveDependent(this);

            // The cast selects the IBasicFocuser overload of Set for the null value.
            App.Focuser.Set(_focuserIndex, (IBasicFocuser)null);
            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
