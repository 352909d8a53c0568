/*
 * Sets up the T600 mount on the Maestro controller, using T600 settings with the same PW700
 * azimuth unwinder as the PW700 profile. The constructor fills Settings. SetupDevice registers
 * with and sets up the shared controller profile, then attaches the Maestro service to a new
 * MountManager. It configures alt-az pointing, installs the manager as App.MountManager and can
 * queue an auto-connect. TeardownDevice disconnects and replaces the mount, then unregisters from
 * and tears down the controller profile.
 */
using System;
using FENREFEN.Mount;
using FENREFEN.Services;
using TalviRen.MotionControl;
using TalviRen.PointXP;
using FENREFEN.Settings.Devices.Mounts;
using NLog;


namespace FENREFEN.Devices.Profiles
{
    public class MaestroT600MountDeviceProfile : MountDeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        public MaestroT600MountDeviceProfile()
            : base("ZenbeTro T600 Mount", "Maestro.T600.Mount")
        {
            Settings = MaestroMountSettings.T600();
        }

        public MaestroMountSettings Settings
        {
            get; private set;
        }

        /// <summary>
        /// Here the dependent is registered before the controller is set up, the reverse of the
        /// WELVARIA profile.
        /// </summary>
        public override void SetupDevice()
        {
            _log.Info("Setting up device " + ConfigID);

            var profile = App.DeviceProfiles.MaestroController;
            profile.AddDependent(this);
            profile.SetupDevice();

            var manager = new MountManager(Settings, true);

            // If the controller profile's setup did not create this service, the method throws
            // with this profile already registered as a dependent and App.MountManager unchanged.
            if (!App.MaestroControllerService.Exists(out MaestroControllerService maestro))
            {
                throw new InvalidOperationException("Maestro controller service should have already been created");
            }
            manager.MotionController = maestro;
            // The T600 reuses the PW700 azimuth unwinder, passed together with the T600 settings.
            maestro.SetupMount(Settings, AbsoluteEncoderUnwinders.PW700Azimuth());

            // Existing calibration points are cleared and the alt-az terms and mount type are set
            // before the default model is loaded.
            manager.PointXP.Core.ClearCalPoints();
            manager.PointXP.EnableTermsForAltAz();
            manager.PointXP.MountType = (short)EmbeddedPointingAPI.ePointingMountType.ptmtAltAz;

            manager.LoadDefaultPointingModel();

            App.MountManager = manager;

            if (Settings.AutoConnect == true)
            {
                // The delegate reads App.MountManager only when the startup task runs.
                App.StartupTasks.Add(delegate()
                {
                    this._log.Info("Auto-connecting to mount");
                    App.MountManager.Connect();
                });
            }

            _log.Info("Setup complete for " + ConfigID);
        }

        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + ConfigID);

            // The mount is disconnected and swapped for MountManager.None() before the controller
            // profile it depends on is released.
            App.MountManager.Disconnect();
            App.MountManager = MountManager.None();

            var profile = App.DeviceProfiles.MaestroController;
            profile.RemoveDependent(this);
            profile.TeardownDevice();

            _log.Info("Teardown complete for " + ConfigID);
        }
    }
}
