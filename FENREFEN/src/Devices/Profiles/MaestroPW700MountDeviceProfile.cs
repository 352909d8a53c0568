/*
 * Sets up a mount on the Maestro controller with PW700 settings and the PW700 azimuth unwinder.
 * SetupDevice registers this profile as a dependent of the shared controller profile before
 * setting that profile up. It then builds a MountManager driven by the Maestro service, configures
 * alt-az pointing, installs it as App.MountManager and can queue an auto-connect. TeardownDevice
 * disconnects the mount, replaces it with MountManager.None(), unregisters and tears down the
 * controller profile.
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
    public class MaestroPW700MountDeviceProfile : MountDeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        public MaestroPW700MountDeviceProfile()
            : base("ZenbeTro RC700/PW700 Mount", "Maestro.PW700.Mount")
        {
            Settings = MaestroMountSettings.PW700();
        }

        public MaestroMountSettings Settings
        {
            get; private set;
        }

        public override void SetupDevice()
        {
            _log.Info("Setting up device " + ConfigID);

            var profile = App.DeviceProfiles.MaestroController;
            profile.AddDependent(this);
            profile.SetupDevice();

            var manager = new MountManager(Settings, true);

            // The method throws when the controller profile's setup has produced no service; by
            // then this profile is already registered as a dependent.
            if (!App.MaestroControllerService.Exists(out MaestroControllerService maestro))
            {
                throw new InvalidOperationException("Maestro controller service should have already been created");
            }
            manager.MotionController = maestro;
            maestro.SetupMount(Settings, AbsoluteEncoderUnwinders.PW700Azimuth());

            // Calibration points are cleared and the alt-az terms and mount type set before
            // LoadDefaultPointingModel runs.
            manager.PointXP.Core.ClearCalPoints();
            manager.PointXP.EnableTermsForAltAz();
            manager.PointXP.MountType = (short)EmbeddedPointingAPI.ePointingMountType.ptmtAltAz;

            manager.LoadDefaultPointingModel();

            App.MountManager = manager;

            if (Settings.AutoConnect == true)
            {
                // The delegate reads App.MountManager when the startup task runs, so it connects
                // the mount installed at that time.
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

            // The mount is disconnected before the controller profile is unregistered from and
            // torn down.
            App.MountManager.Disconnect();
            App.MountManager = MountManager.None();

            var profile = App.DeviceProfiles.MaestroController;
            profile.RemoveDependent(this);
            profile.TeardownDevice();

            _log.Info("Teardown complete for " + ConfigID);
        }
    }
}
