/*
 * Sets up a mount on the ACR controller the same way as the CDK700 profile, but with PW1000 mount,
 * fan and heater routines plus temperature sensors. The constructor fills Settings. SetupDevice
 * sets up and registers with the shared controller profile, then builds an alt-az MountManager and
 * installs it as App.MountManager. It then installs fan, heater and temperature interfaces over
 * the same ACR service and can queue an auto-connect. TeardownDevice disconnects the mount, clears
 * those interfaces, tears down the temperature routines if the service still exists, and releases
 * the controller profile last.
 */
using System;
using FENREFEN.Mount;
using FENREFEN.Services;
using TalviRen.MotionControl;
using TalviRen.PointXP;
using FENREFEN.Settings.Devices.Mounts;
using NLog;
using TemperatureService = FENREFEN.Services.TemperatureService;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;

namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// Mount profile for WELVARIA units on the ACR controller, with fans, heaters and temperature
    /// sensors.
    /// </summary>
    public class AcrPW1000MountDeviceProfile : MountDeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        public AcrPW1000MountDeviceProfile()
            : base("ZenbeTro WELVARIA Mount (Serial #023 and lower)", "ACR.WELVARIA.Mount")
        {
            Settings = AcrMountSettings.WELVARIA();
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

            var manager = new MountManager(Settings, true);

            // The controller profile's setup above is expected to have created this service; if it
            // has not, the method throws after this profile has already been added as a dependent.
            if (!App.AcrControllerService.Exists(out AcrControllerService acrService))
            {
                throw new InvalidOperationException("ACR controller service should have already been created");
            }
            manager.MotionController = acrService;

            acrService.SetupPW1000Mount(Settings);

            manager.PointXP.Core.ClearCalPoints();
            manager.PointXP.EnableTermsForAltAz();
            manager.PointXP.MountType = (short)EmbeddedPointingAPI.ePointingMountType.ptmtAltAz;

            manager.LoadDefaultPointingModel();

            App.MountManager = manager;

            acrService.SetupPW1000Fans();
            App.FanController.Set(new FanService.FanInterface(acrService));

            // The heater setup always receives false from this profile.
            bool heatersInput0 = false;
            acrService.SetupPW1000Heaters(heatersInput0);
            App.HeaterController.Set(new HeaterService.HeaterInterface(acrService));

            // Temperatures are set up after fans and heaters, and they are the only one of the
            // three with a matching teardown call on the service in this profile.
            acrService.SetupPW1000Temperatures();
            App.TemperatureController.Set(new TemperatureService.TemperatureInterface(acrService));

            // When AutoConnect is set, connecting is queued as a startup task, which reads
            // App.MountManager only when it runs.
            if (Settings.AutoConnect == true)
            {
                App.StartupTasks.Add(delegate ()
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

            App.MountManager.Disconnect();
            App.MountManager = MountManager.None();

            App.FanController.Clear();
            App.HeaterController.Clear();

            // The temperature interface is cleared first; then the service's temperature routines
            // are torn down only when the ACR service still exists, so a missing service is
            // skipped here rather than thrown on as in setup.
            App.TemperatureController.Clear();
            if (App.AcrControllerService.Exists(out AcrControllerService acrService))
            {
                acrService.TeardownPW1000Temperatures();
            }

            // The controller profile is released after everything that wraps its service has been
            // cleared.
            var profile = App.DeviceProfiles.AcrController;
            profile.RemoveDependent(this);
            profile.TeardownDevice();

            _log.Info("Teardown complete for " + ConfigID);
        }
    }
}
