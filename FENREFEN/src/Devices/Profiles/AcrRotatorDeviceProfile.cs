/*
 * Builds the two PW1000 rotator profiles and wires each one onto an axis of the shared ACR
 * controller. The factory maps instance 1 to ACR axis 2 and rotator slot 0, and instance 2 to axis
 * 3 and slot 1. Setup first sets up the controller profile and registers this profile as its
 * dependent, then requires the controller service, configures the axis and publishes a
 * MotionControllerRotator in App.Rotator. Teardown releases the axis if the service still exists,
 * drops the dependency and empties the slot.
 */
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;

namespace FENREFEN.Devices.Profiles
{
    public class AcrRotatorDeviceProfile : RotatorDeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Holds -1 only until the factory assigns it; every profile the factory returns has 2 or
        /// 3, because any other instance ID throws before the return.
        /// </summary>
        private int _acrAxisIndex = -1;
        private int _rotatorIndex;

        /// <summary>
        /// Example: 1 gives "ACR.WELVARIA.Rotator_1".
        /// </summary>
        public static string ConfigID_PW1000Rotator(int instanceID)
        {
            return $"ACR.WELVARIA.Rotator_{instanceID}";
        }
        public static AcrRotatorDeviceProfile PW1000Rotator(int instanceID)
        {
            var profile = new AcrRotatorDeviceProfile($"WELVARIA Rotator #{instanceID}", ConfigID_PW1000Rotator(instanceID));
            profile.InstanceID = instanceID.ToString();
            profile.Settings = AcrRotatorSettings.PW1000Rotator(instanceID);

            if (instanceID == 1)
            {
                profile._acrAxisIndex = 2;
                profile._rotatorIndex = 0;
            }
            else if (instanceID == 2)
            {
                profile._acrAxisIndex = 3;
                profile._rotatorIndex = 1;
            }
            else
            {
                throw new System.ArgumentOutOfRangeException($"MaestroRotatorDeviceProfile: unrecognized instance ID {instanceID}");
            }
            return profile;
        }

        private AcrRotatorDeviceProfile(string name, string configID) : base(name, configID)
        {
        }
        #region Configuration
        public AcrRotatorSettings Settings { get; private set; }
        public override RotatorSettings RotatorSettings { get { return this.Settings; } }
        public AcrControllerDeviceProfile Controller
        {
            get
            {
                return App.DeviceProfiles.AcrController;
            }
        }
        /// <summary>
        /// Offered only when the selected mount is the ACR PW1000 mount profile.
        /// </summary>
        public override bool IsAvailable(DeviceProfileSelection selection)
        {
            return (selection.Mount == App.DeviceProfiles.AcrPW1000Mount);
        }
        public override void SetupDevice()
        {
            _log.Info("Setting up device " + this.ConfigID);

            // The controller profile's setup runs first so that the service checked below has been
            // created.
            this.Controller.SetupDevice();
            this.Controller.AddDependent(this);

            var container = App.AcrControllerService;
            AcrControllerService service;
            if (!container.Exists(out service))
                throw new System.InvalidOperationException("ACR controller service should have already been created");
            
            service.SetupRotator(_acrAxisIndex, Settings);
            var rotator = new MotionControllerRotator(service, _acrAxisIndex, "WELVARIA Rotator #" + this.InstanceID);
            // Publishing into slot 0 or 1 makes the rotator reachable from App.Rotator; teardown
            // sets the same slot back to null.
            App.Rotator.Set(_rotatorIndex, rotator);

            _log.Info("Setup complete for " + this.ConfigID);
        }
        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + this.ConfigID);

            AcrControllerService service;
            // Unlike the WelteRia profiles, a missing service is tolerated here and the app-level
            // cleanup still runs.
            if (App.AcrControllerService.Exists(out service))
            {
                service.TeardownRotator(_acrAxisIndex);
            }

            this.Controller.RemoveDependent(this);
            App.Rotator.Set(_rotatorIndex, null);
            _log.Info("Teardown complete for " + this.ConfigID);
        }
        #endregion

    }
}
