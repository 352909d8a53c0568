/*
 * Rotator profiles for the two WELVARIA instrument rotators on the shared Maestro controller. The
 * factory maps each instance to a controller axis and an App.Rotator slot. SetupDevice sets up the
 * controller profile, registers as its dependent, and configures the axis with the PW1000 encoder
 * unwinder when the service exists. It then publishes a MotionControllerRotator in its slot.
 * TeardownDevice releases the axis, unregisters from the controller and nulls the slot, but does
 * not call the controller's TeardownDevice.
 */
using System;
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;

namespace FENREFEN.Devices.Profiles
{
    public class MaestroRotatorDeviceProfile : RotatorDeviceProfile
    {
        public static MaestroRotatorDeviceProfile PW1000Rotator(int instanceID)
        {
            MaestroRotatorDeviceProfile profile;
            profile = new MaestroRotatorDeviceProfile
            (
                $"WELVARIA Rotator #{instanceID}",
                $"Maestro.WELVARIA.Rotator_{instanceID}",
                instanceID.ToString()
            );
            profile.Settings = MaestroRotatorSettings.PW1000Rotator(instanceID);

            // Instance 1 maps to axis 2 and rotator slot 0, and instance 2 to axis 4 and slot 1;
            // any other ID throws before a profile is returned.
            if (instanceID == 1)
            {
                profile._maestroAxisIndex = 2;
                profile._rotatorIndex = 0;
            }
            else if (instanceID == 2)
            {
                profile._maestroAxisIndex = 4;
                profile._rotatorIndex = 1;
            }
            else
            {
                throw new ArgumentOutOfRangeException($"MaestroRotatorDeviceProfile: unrecognized instance ID {instanceID}");
            }

            return profile;
        }

        private Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Starts at -1, but the factory is the only caller of the private constructor and
        /// overwrites it or throws, so a returned profile always has an axis of 2 or 4.
        /// </summary>
        private int _maestroAxisIndex = -1;
        private int _rotatorIndex;

        private MaestroRotatorDeviceProfile(string name, string configID, string instanceID)
            : base(name, configID)
        {
            InstanceID = instanceID;
        }

        public MaestroRotatorSettings Settings { get; private set; }
        /// <summary>
        /// Exposes the Maestro-specific settings through the base class's abstract RotatorSettings.
        /// </summary>
        public override RotatorSettings RotatorSettings => Settings;

        public override bool IsAvailable(DeviceProfileSelection selection)
        {
            // Rotator is only available for PW1000s
            return selection.Mount == App.DeviceProfiles.MaestroPW1000Mount;
        }

        public MaestroControllerDeviceProfile Controller => App.DeviceProfiles.MaestroController;

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");

            Controller.SetupDevice();
            Controller.AddDependent(this);
            // Unlike the mount profiles, a missing service does not throw here; only the axis
            // setup is skipped.
            if (App.MaestroControllerService.Exists(out var maestroService))
            {
                maestroService.SetupRotator(_maestroAxisIndex, Settings, TalviRen.MotionControl.AbsoluteEncoderUnwinders.PW1000Rotator());
            }

            var rotator = new MotionControllerRotator(maestroService, _maestroAxisIndex, Name);
            App.Rotator.Set(_rotatorIndex, rotator);
            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");

            if (App.MaestroControllerService.Exists(out var maestroService))
            {
                // The same axis index used at setup is released, then the dependent and the
                // rotator slot are cleared whether or not the service still existed.
                maestroService.TeardownRotator(_maestroAxisIndex);
            }

            Controller.RemoveDependent(this);
            App.Rotator.Set(_rotatorIndex, (IBasicRotator)null);
            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
