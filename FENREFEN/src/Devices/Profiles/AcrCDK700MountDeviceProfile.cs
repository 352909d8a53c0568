/*
 * Builds the mount setup for one ACR-controller configuration. A static factory creates the
 * profile and fills its settings. SetupDevice sets up the shared controller profile and registers
 * this profile as its dependent. It then builds a MountManager driven by the ACR service,
 * configures pointing for an alt-az mount, and installs it as App.MountManager along with fan and
 * heater interfaces. TeardownDevice reverses this, and setup throws if App.AcrControllerService
 * does not exist after the controller profile is set up.
 */
using System;
using FENREFEN.Mount;
using FENREFEN.Services;
using TalviRen.MotionControl;
using TalviRen.PointXP;
using FENREFEN.Settings.Devices.Mounts;
using NLog;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;

namespace FENREFEN.Devices.Profiles
{
    public class AcrCDK700MountDeviceProfile : MountDeviceProfile
    {
        /// <summary>
        /// Because the constructor is private, instances come only from this factory, which assigns
        /// Settings before SetupDevice or TeardownDevice can read it.
        /// </summary>
        public static AcrCDK700MountDeviceProfile CDK700v2()
        {
            var profile = new AcrCDK700MountDeviceProfile("ZenbeTro CDK700 Mount", "ACR.CDK700v2.Mount");
            profile.Settings = AcrMountSettings.CDK700v2();

            return profile;
        }

        private Logger _log = LogManager.GetCurrentClassLogger();

        private AcrCDK700MountDeviceProfile(string name, string configID)
            : base(name, configID)
        {
        }

        public AcrMountSettings Settings
        {
            get; private set;
        }

        public override void SetupDevice()
        {
            _log.Info("Setting up device " + ConfigID);

            var profile = App.DeviceProfiles.AcrController;
            profile.SetupDevice();
            profile.AddDependent(this);

            // The manager gets its controller and pointing setup before it is assigned to
            // App.MountManager, so the shared slot changes only once the mount is configured.
            var manager = new MountManager(Settings, true);

            // If the controller profile's setup did not create this service, the method throws
            // with this profile already added as a dependent and App.MountManager unchanged.
            if (!App.AcrControllerService.Exists(out AcrControllerService acrService))
            {
                throw new InvalidOperationException("ACR controller service should have already been created");
            }
            manager.MotionController = acrService;
               
            acrService.SetupCDK700Mount(Settings);

            // Calibration points are cleared and the alt-az terms and mount type are set before
            // LoadDefaultPointingModel runs.
            manager.PointXP.Core.ClearCalPoints();
            manager.PointXP.EnableTermsForAltAz();
            manager.PointXP.MountType = (short)EmbeddedPointingAPI.ePointingMountType.ptmtAltAz;

            manager.LoadDefaultPointingModel();

            App.MountManager = manager;

            acrService.SetupCDK700Fans();
            // The fan interface, and the heater interface below, wrap the same ACR service that
            // drives the mount.
            App.FanController.Set(new FanService.FanInterface(acrService));

            acrService.SetupCDK700Heaters();
            App.HeaterController.Set(new HeaterService.HeaterInterface(acrService));

            if (Settings.AutoConnect)
            {
                // Connecting is deferred to a startup task, and the delegate reads
                // App.MountManager when it runs, so it connects whatever mount is installed at
                // that time.
                App.StartupTasks.Add(delegate ()
                {
                    this._log.Info("Auto-connecting to mount");
                    App.MountManager.Connect();
                });
            }

            _log.Info("Setup complete for " + ConfigID);
        }

        /// <summary>
        /// The fan and heater controllers are cleared here along with the mount.
        /// </summary>
        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + ConfigID);

            // The mount is disconnected and replaced with MountManager.None() before anything it
            // depends on is released.
            App.MountManager.Disconnect();
            App.MountManager = MountManager.None();

            // Cleared before the ACR controller is released, since the fan and heater interfaces
            // wrap its service.
            App.FanController.Clear();
            App.HeaterController.Clear();

            var profile = App.DeviceProfiles.AcrController;
            profile.RemoveDependent(this);
            profile.TeardownDevice();

            _log.Info("Teardown complete for " + ConfigID);
        }
    }
}
