/*
 * Mount profile backed by an in-process simulator instead of a hardware controller. SetupDevice
 * creates a fresh SimulatorService, stores it in App.SimulatedMountService and configures the
 * mount on it. It then builds a MountManager whose pointing model follows the geometry and custom
 * polar altitude settings through two change trackers. TeardownDevice resets App.MountManager,
 * tears the mount off the simulator and clears the simulator slot.
 */
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Devices.Profiles
{
    public class SimulatedMountDeviceProfile: MountDeviceProfile
    {
        public const string ConfigID_Simulator = "Simulator.Mount";

        private Logger _log = LogManager.GetCurrentClassLogger();

        public SimulatedMountDeviceProfile() 
            : base("Simulated mount", SimulatedMountDeviceProfile.ConfigID_Simulator)
        {
            // Settings are created once per profile instance, so their values carry over between
            // setup and teardown cycles.
            Settings = new Settings.Devices.Mounts.SimulatorMountSettings();
        }

        public Settings.Devices.Mounts.SimulatorMountSettings Settings { get; private set; }
        TalviRen.Config.SettingChangedTracker _geometryChangedTracker;
        TalviRen.Config.SettingChangedTracker _polarAltitudeChangedTracker;

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {SimulatedMountDeviceProfile.ConfigID_Simulator}");

            Mount.MountManager mountManager = new Mount.MountManager(Settings, true);

            // Each setup creates a new simulator, and Set replaces whatever simulator the slot
            // held before.
            var simulator = new SimulatorService();
            App.SimulatedMountService.Set(simulator);
            simulator.SetupMount(Settings);
            // The simulator is stored in App.SimulatedMountService and configured before the
            // manager takes it as its motion controller.
            mountManager.MotionController = simulator;

            // Both callbacks rebuild the model from the current values of both settings, so a
            // change to either one gives a model that matches both.
            _geometryChangedTracker = Settings.Geometry.SetAndTrackChanges(() =>
            {
                SetupPointingModel(mountManager, (MountGeometry)Settings.Geometry, Settings.CustomPolarAltDegs);
            });
            _polarAltitudeChangedTracker = Settings.CustomPolarAltDegs.TrackChanges(() =>
            {
                SetupPointingModel(mountManager, (MountGeometry)Settings.Geometry, Settings.CustomPolarAltDegs);
            });

            // Published only after the trackers are registered, so the manager already has its
            // pointing model.
            App.MountManager = mountManager;
            HandleAutoConnect(Settings.AutoConnect);
            _log.Info($"Setup complete for {SimulatedMountDeviceProfile.ConfigID_Simulator}");
        }

        /// <summary>
        /// Reset default state when a module is shutting down (used in unit tests).
        /// </summary>
        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {SimulatedMountDeviceProfile.ConfigID_Simulator}");

            // Pointing model/eventing doesn't have any functional obligation to remove itself at teardown since
            // it knows nothing about devices

            App.MountManager = Mount.MountManager.None();
            // The mount is torn down only when a simulator is stored; the Clear below runs in
            // either case.
            if (App.SimulatedMountService.Exists(out var simulator))
            {
                simulator.TeardownMount();
            }
            App.SimulatedMountService.Clear();
            _log.Info($"Teardown complete for {SimulatedMountDeviceProfile.ConfigID_Simulator}");
        }
    }
}
