/*
 * Sets up a mount on the Maestro controller. The constructor fills Settings. SetupDevice sets up
 * the shared controller profile through the Controller property, registers as its dependent, then
 * builds a MountManager driven by the Maestro service. It configures that manager for alt-az
 * pointing, installs it as App.MountManager and can queue an auto-connect. Unlike the ACR profiles
 * it installs no fan, heater or temperature interfaces, and TeardownDevice just disconnects and
 * replaces the mount, then releases the controller profile.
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
    public class MaestroPW1000MountDeviceProfile : MountDeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        public MaestroPW1000MountDeviceProfile()
            : base("ZenbeTro WELVARIA Mount (Serial #024 and higher)", "Maestro.WELVARIA.Mount")
        {
            Settings = MaestroMountSettings.WELVARIA();
        }

        public MaestroMountSettings Settings
        {
            get; private set;
        }

        /// <summary>
        /// This is looked up in App.DeviceProfiles on every access rather than stored, so it
        /// returns whatever profile is registered there at the time; teardown reads the same source
        /// directly.
        /// </summary>
        private MaestroControllerDeviceProfile Controller => App.DeviceProfiles.MaestroController;

        public override void SetupDevice()
        {
            _log.Info("Setting up device " + ConfigID);

            Controller.SetupDevice();
            Controller.AddDependent(this);

            var manager = new MountManager(Settings, true);

            // If the controller setup above produced no service, the method throws before
            // App.MountManager is replaced.
            if (!App.MaestroControllerService.Exists(out MaestroControllerService maestro))
            {
                throw new InvalidOperationException("Maestro controller service should have already been created");
            }
            manager.MotionController = maestro;
            // This model uses the WELVARIA azimuth unwinder, unlike the T600 and PW700 profiles.
            maestro.SetupMount(Settings, AbsoluteEncoderUnwinders.PW1000Azimuth());

            // The old calibration points are cleared and alt-az terms and mount type are set
            // before the default model is loaded.
            manager.PointXP.Core.ClearCalPoints();
            manager.PointXP.EnableTermsForAltAz();
            manager.PointXP.MountType = (short)EmbeddedPointingAPI.ePointingMountType.ptmtAltAz;

            manager.LoadDefaultPointingModel();

            App.MountManager = manager;

            if (Settings.AutoConnect == true)
            {
                // The startup task reads App.MountManager when it runs, not when it is queued.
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

            // The mount is disconnected and replaced before the controller profile it depends on
            // is torn down.
            App.MountManager.Disconnect();
            App.MountManager = MountManager.None();

            var profile = App.DeviceProfiles.MaestroController;
            profile.RemoveDependent(this);
            profile.TeardownDevice();

            _log.Info("Teardown complete for " + ConfigID);
        }
    }
}
