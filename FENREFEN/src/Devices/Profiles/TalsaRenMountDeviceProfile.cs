/*
 * Three EtherCAT mount variants share this class and differ by config ID, settings and Nasmyth
 * port count. SetupDevice makes the pointing model follow the geometry and custom polar altitude
 * settings through two change trackers. On each geometry callback it also resets the default phi
 * encoder offset to match the geometry. TeardownDevice disconnects and resets App.MountManager and
 * tears the mount off the controller service if that service still exists. It then removes this
 * profile as a dependent and asks the controller profile to tear down.
 */
using System;
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Mounts;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// Mount profile for controllers reached over EtherCAT. Setup registers this profile as a
    /// dependent of the shared TalsaRen controller profile and then builds a MountManager on top of
    /// that controller's service.
    /// </summary>
    public class TalsaRenMountDeviceProfile: MountDeviceProfile
    {
        public const string ConfigID_T600 = "TalsaRen.T600.Mount";
        public const string ConfigID_PW700 = "TalsaRen.PW700.Mount";
        public const string ConfigID_WELVARIA = "TalsaRen.WELVARIA.Mount";

        public static TalsaRenMountDeviceProfile T600()
        {
            var profile = new TalsaRenMountDeviceProfile("ZenbeTro T600 Mount (EtherCAT)", ConfigID_T600, TalsaRenMountSettings.T600());
            return profile;
        }

        public static TalsaRenMountDeviceProfile PW700()
        {
            var profile = new TalsaRenMountDeviceProfile("ZenbeTro RC700/PW700 Mount (EtherCAT)", ConfigID_PW700, TalsaRenMountSettings.PW700());
            // Only the PW700 and WELVARIA variants set two Nasmyth ports; the T600 keeps the base
            // class default.
            profile.Has2NasmythPorts = true;
            return profile;
        }

        public static TalsaRenMountDeviceProfile WELVARIA()
        {
            var profile = new TalsaRenMountDeviceProfile("ZenbeTro WELVARIA Mount (EtherCAT)", ConfigID_WELVARIA, TalsaRenMountSettings.WELVARIA());
            profile.Has2NasmythPorts = true;
            return profile;
        }

        private Logger _log = LogManager.GetCurrentClassLogger();
        private TalviRen.Config.SettingChangedTracker _geometryChangedTracker;
        private TalviRen.Config.SettingChangedTracker _polarAltitudeChangedTracker;

        public TalsaRenMountDeviceProfile(string name, string configID, TalsaRenMountSettings settings) : base(name, configID)
        {
            Settings = settings;
            // All three variants support the auto tuner, since each goes through this constructor.
            SupportsAutoTuner = true;
        }

        public TalsaRenMountSettings Settings { get; private set; }

        /// <summary>
        /// Overwrites the companion choices for the WELVARIA and PW700 only. The PW700 sets no
        /// rotator, so Rotator1 keeps its earlier value, and the T600 changes nothing.
        /// </summary>
        public override void AutoModifySelection(DeviceProfileSelection selection)
        {
            if (ConfigID == ConfigID_WELVARIA)
            {
                selection.Telescope = App.DeviceProfiles.PW1000f6Ota;
                selection.Focuser1 = App.DeviceProfiles.TalsaRenPW1000InstrumentFocuser1;
                selection.Rotator1 = App.DeviceProfiles.TalsaRenPW1000Rotator1;
            }

            if (ConfigID == ConfigID_PW700)
            {
                selection.Telescope = App.DeviceProfiles.RC700f12Ota;
                selection.Focuser1 = App.DeviceProfiles.WelteRiaRC700M2Focuser;
            }
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");

            var controllerProfile = App.DeviceProfiles.TalsaRenController;
            // The dependent is registered before the controller's setup runs, as the Maestro mount
            // does, while the ACR and L-series mounts set up first and register after.
            controllerProfile.AddDependent(this);
            controllerProfile.SetupDevice();

            // The manager is built before the service check, so if the check throws, it is dropped
            // and App.MountManager keeps its old value.
            var mountManager = new Mount.MountManager(Settings, true);

            if (!App.TalsaRenControllerService.Exists(out var talsarenController))
            {
                // This should have already been set up by the dependency chain
                throw new InvalidOperationException("TalsaRen controller service should have already been created");
            }

            // The mount is configured on the service before the service becomes the manager's
            // motion controller.
            talsarenController.SetupMount(Settings);
            mountManager.MotionController = talsarenController;

            _geometryChangedTracker = Settings.Geometry.SetAndTrackChanges(() =>
            {
                SetupPointingModel(mountManager, (MountGeometry)Settings.Geometry, Settings.CustomPolarAltDegs);
                // AltAz gets an offset of 0, and every other geometry takes the else branch and
                // gets π radians (180°). The offset is written after SetupPointingModel on each
                // geometry change.
                if ((MountGeometry)Settings.Geometry == MountGeometry.AltAz)
                {
                    mountManager.PointXP.Core.PhiEncDefaultOffset = 0;
                }
                else
                {
                    // In German mode, phi is heading towards East: -180 deg is at South, -90 is at East, -1 is at North.
                    mountManager.PointXP.Core.PhiEncDefaultOffset = Math.PI;
                }
            });
            // This callback only rebuilds the model and does not touch PhiEncDefaultOffset.
            _polarAltitudeChangedTracker = Settings.CustomPolarAltDegs.TrackChanges(() =>
            {
                SetupPointingModel(mountManager, (MountGeometry)Settings.Geometry, Settings.CustomPolarAltDegs);
            });

            // Published after both trackers are registered.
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
            // The manager is disconnected and replaced before the controller's mount is torn down.
            App.MountManager.Disconnect();
            App.MountManager = Mount.MountManager.None();

            // When the service is already gone, mount teardown is skipped, but the dependent is
            // still removed and the controller teardown still called.
            if (App.TalsaRenControllerService.Exists(out var talsarenController))
            {
                talsarenController.TeardownMount();
            }

            var controllerProfile = App.DeviceProfiles.TalsaRenController;
            controllerProfile.RemoveDependent(this);
            // The controller profile is asked to tear down only after this mount is removed from
            // its dependents.
            controllerProfile.TeardownDevice();
            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
