/*
 * Mount profiles for three Elmo-controlled L-series mounts, built on the shared Elmo controller
 * service. SetupDevice sets up the controller profile and registers as its dependent. It then
 * configures the mount on the service and wires a MountManager to it. The pointing model follows
 * two settings, geometry and custom polar altitude. Two change trackers rebuild it when either
 * setting changes, and TeardownDevice unregisters them. Teardown then disconnects the manager,
 * resets App.MountManager, tears down the service's mount and leaves the controller profile to
 * decide whether to shut down.
 */
using System;
using NLog;
using FENREFEN.Mount;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Mounts;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Devices.Profiles
{
    public class LMountDeviceProfile : MountDeviceProfile
    {
        public const string ConfigID_L350 = "Elmo.L350.Mount";
        public const string ConfigID_L500 = "Elmo.L500.Mount";
        public const string ConfigID_L600 = "Elmo.L600.Mount";

        public static LMountDeviceProfile L350()
        {
            var profile = new LMountDeviceProfile("ZenbeTro L350 mount", ConfigID_L350);
            profile.Settings = LMountSettings.L350();
            return profile;
        }
        public static LMountDeviceProfile L500()
        {
            var profile = new LMountDeviceProfile("ZenbeTro L500 mount", ConfigID_L500);
            profile.Settings = LMountSettings.L500();
            return profile;
        }
        public static LMountDeviceProfile L600()
        {
            var profile = new LMountDeviceProfile("ZenbeTro L600 mount", ConfigID_L600);
            profile.Settings = LMountSettings.L600();
            // Only the L600 factory calls Load on its settings right after creating them; the L350
            // and L500 factories do not.
            profile.Settings.Load();
            return profile;
        }

        private Logger _log = LogManager.GetCurrentClassLogger();
        private TalviRen.Config.SettingChangedTracker _geometryChangedTracker;
        private TalviRen.Config.SettingChangedTracker _polarAltitudeChangedTracker;

        private LMountDeviceProfile(string name, string configID) : base(name, configID)
        {
            // Every L-series profile supports the auto tuner, since each is built through this
            // constructor.
            SupportsAutoTuner = true;
        }

        public LMountSettings Settings { get; private set; }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");

            var controllerProfile = App.DeviceProfiles.ElmoController;
            controllerProfile.SetupDevice();
            controllerProfile.AddDependent(this);
            if (!App.ElmoControllerService.Exists(out var elmoController))
            {
                // This should have already been set up by the dependency chain
                throw new InvalidOperationException("Elmo controller service should have already been created");
            }

            // The Elmo service sets up the mount before the MountManager is created. The TalsaRen
            // and Maestro profiles do these two steps the other way round.
            elmoController.SetupMount(Settings);
            var mountManager = new MountManager(Settings, true);
            mountManager.MotionController = elmoController;

            // Both callbacks rebuild the model from the current values of both settings, so a
            // change to either one yields a model that matches both.
            _geometryChangedTracker = Settings.Geometry.SetAndTrackChanges(() =>
            {
                // The stored geometry setting is cast to the MountGeometry enum before it is
                // passed on.
                SetupPointingModel(mountManager, (MountGeometry)Settings.Geometry, Settings.CustomPolarAltDegs);
            });
            _polarAltitudeChangedTracker = Settings.CustomPolarAltDegs.TrackChanges(() =>
            { 
                SetupPointingModel(mountManager, (MountGeometry)Settings.Geometry, Settings.CustomPolarAltDegs); 
            });

            // Published only after the mount is configured and both trackers are registered.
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

            // The trackers are null until SetupDevice has run, so TeardownDevice requires a prior
            // setup. Unregistering first stops later setting changes from rebuilding the model on
            // the discarded manager.
            _geometryChangedTracker.Unregister();
            _polarAltitudeChangedTracker.Unregister();

            App.MountManager.Disconnect();
            App.MountManager = MountManager.None();

            if (App.ElmoControllerService.Exists(out var elmoController))
            {
                elmoController.TeardownMount();
            }
            var controllerProfile = App.DeviceProfiles.ElmoController;
            controllerProfile.RemoveDependent(this);
            // The dependent is removed before the controller's TeardownDevice runs, so this mount
            // no longer counts as a user of the controller.
            controllerProfile.TeardownDevice();

            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
