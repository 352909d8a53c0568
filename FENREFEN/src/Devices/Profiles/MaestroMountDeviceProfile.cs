/*
 * Three mount profiles on the shared Maestro controller service, differing only in settings and
 * Nasmyth port count. AutoModifySelection pairs the WELVARIA and PW700 with matching companion
 * profiles and leaves the T600's selection untouched. SetupDevice registers as a dependent of the
 * Maestro controller profile, sets that profile up, and configures the mount on its service. It
 * then builds a fixed alt-az pointing model and publishes the MountManager. TeardownDevice
 * reverses these steps and ends by asking the controller profile to tear down.
 */
using System;
using NLog;
using FENREFEN.Mount;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Mounts;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Devices.Profiles
{
    public class MaestroMountDeviceProfile : MountDeviceProfile
    {
        public const string ConfigID_T600 = "Maestro.T600.Mount";
        public const string ConfigID_PW700 = "Maestro.PW700.Mount";
        public const string ConfigID_WELVARIA = "Maestro.WELVARIA.Mount"; // Serial #26 and higher

        public static MaestroMountDeviceProfile T600()
        {
            var profile = new MaestroMountDeviceProfile("ZenbeTro T600 Mount (Maestro)", ConfigID_T600, MaestroMountSettings.T600());
            // The T600 is the only variant here with a single Nasmyth port; each factory sets the
            // flag explicitly.
            profile.Has2NasmythPorts = false;
            return profile;
        }
        public static MaestroMountDeviceProfile PW700()
        {
            var profile = new MaestroMountDeviceProfile("ZenbeTro RC700/PW700 Mount", ConfigID_PW700, MaestroMountSettings.PW700());
            profile.Has2NasmythPorts = true;
            return profile;
        }
        public static MaestroMountDeviceProfile WELVARIA()
        {
            var profile = new MaestroMountDeviceProfile("ZenbeTro WELVARIA Mount (Serial #26 and higher)", ConfigID_WELVARIA, MaestroMountSettings.WELVARIA());
            profile.Has2NasmythPorts = true;
            return profile;
        }

        private Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Unlike the ACR and L-series mounts, this constructor is public, so profiles with other
        /// config IDs can be built outside the factories.
        /// </summary>
        public MaestroMountDeviceProfile(string name, string configID, MaestroMountSettings settings) : base(name, configID)
        {
            Settings = settings;
            SupportsAutoTuner = true;
        }

        public MaestroMountSettings Settings { get; private set; }

        public override void AutoModifySelection(DeviceProfileSelection selection)
        {
            // The branches compare config IDs, not a stored type. A config ID can match at most
            // one of them, and any other ID leaves the selection unchanged.
            if (ConfigID == ConfigID_WELVARIA)
            {
                selection.Telescope = App.DeviceProfiles.PW1000f6Ota;
                selection.Focuser1 = App.DeviceProfiles.MaestroPW1000InstrumentFocuser1;
                selection.Rotator1 = App.DeviceProfiles.MaestroPW1000Rotator1;
            }

            // The PW700 sets a telescope and focuser but no rotator, so Rotator1 keeps its earlier
            // value.
            if (ConfigID == ConfigID_PW700)
            {
                selection.Telescope = App.DeviceProfiles.RC700f12Ota;
                selection.Focuser1 = App.DeviceProfiles.WelteRiaRC700M2Focuser;
            }
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");
            
            var maestroController = App.DeviceProfiles.MaestroController;
            // The dependent is registered before SetupDevice is called on the shared controller
            // profile, the same order the TalsaRen mount uses.
            maestroController.AddDependent(this);
            maestroController.SetupDevice();

            // The manager is built before the service check, so when the check throws, this
            // manager is dropped and App.MountManager keeps its old value.
            var mountManager = new MountManager(Settings, true);
            if (!App.MaestroControllerService.Exists(out var maestroControllerService))
            {
                // This should have already been set up by the dependency chain
                throw new InvalidOperationException("Maestro controller service should have already been created");
            }

            // The mount is configured on the service before the service becomes the manager's
            // motion controller.
            maestroControllerService.SetupMount(Settings);
            mountManager.MotionController = maestroControllerService;

            // The geometry is fixed at AltAz with NaN as the polar altitude, and no trackers are
            // registered, so geometry settings are not followed here.
            SetupPointingModel(mountManager, MountGeometry.AltAz, double.NaN);

            App.MountManager = mountManager;
            HandleAutoConnect(Settings.AutoConnect);
            _log.Info($"Setup complete for {ConfigID}");
        }

        /// <summary>
        /// Reset default state when a module is shutting down (used in unit tests).
        /// </summary>
        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");

            // Disconnect and replace the manager first, so App.MountManager is already the empty
            // one while the controller is torn down.
            App.MountManager.Disconnect();
            App.MountManager = MountManager.None();

            if (App.MaestroControllerService.Exists(out var maestroControllerService))
            {
                // Skipped when the service no longer exists; the dependent is still removed and
                // the controller teardown still called.
                maestroControllerService.TeardownMount();
            }

            var maestroController = App.DeviceProfiles.MaestroController;
            maestroController.RemoveDependent(this);
            maestroController.TeardownDevice();

            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
