/*
 * Dome profiles for two enclosures, each carrying its own settings and driven through the shared
 * TalsaRen controller service. Setup registers with the controller profile, sets it up, requires
 * its service, configures the dome on it and installs a new DomeManager that uses the service for
 * motion. Teardown disconnects the manager and replaces it with DomeManager.None(), releases the
 * dome on the service if it still exists, then detaches from and tears down the controller
 * profile.
 */
using NLog;
using FENREFEN.Dome;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Dome;
using System;

namespace FENREFEN.Devices.Profiles.Dome
{
    /// <summary>
    /// Dome profile that drives the dome through the shared TalsaRen controller service.
    /// </summary>
    public class TalsaRenDomeDeviceProfile : DomeDeviceProfile
    {
        public const string ConfigID_Enclosure700 = "TalsaRen.Enclosure700.Dome";
        public const string ConfigID_EnclosurePF1000 = "TalsaRen.EnclosurePF1000.Dome";

        public static TalsaRenDomeDeviceProfile Enclosure700()
        {
            var profile = new TalsaRenDomeDeviceProfile("ZenbeTro 700 Enclosure", ConfigID_Enclosure700, TalsaRenDomeSettings.Enclosure700());

            return profile;
        }

        public static TalsaRenDomeDeviceProfile EnclosurePF1000()
        {
            var profile = new TalsaRenDomeDeviceProfile("ZenbeTro PF1000 Enclosure", ConfigID_EnclosurePF1000, TalsaRenDomeSettings.EnclosurePF1000());

            return profile;
        }
        private Logger _log = LogManager.GetCurrentClassLogger();

        public TalsaRenDomeDeviceProfile(string name, string configID, TalsaRenDomeSettings settings) : base(name, configID)
        {
            this.Settings = settings;
        }

        public TalsaRenDomeSettings Settings { get; private set; }

        public override void AutoModifySelection(DeviceProfileSelection selection)
        {
        }
        public override void SetupDevice()
        {
            _log.Info("Setting up device " + this.ConfigID);

            var controllerProfile = App.DeviceProfiles.TalsaRenController;

            // Unlike the WelteRia and ACR profiles, the dependency is recorded before the
            // controller's setup runs.
            controllerProfile.AddDependent(this);
            controllerProfile.SetupDevice();

            var domeManager = new DomeManager(this.Settings, true);

            TalsaRenControllerService talsaRenService;
            if (!App.TalsaRenControllerService.Exists(out talsaRenService))
                throw new InvalidOperationException("TalsaRen controller service should have already been created");
            talsaRenService.SetupDome(this.Settings);
            domeManager.MotionController = talsaRenService;

            // Installed before HandleAutoConnect, so the queued connect task finds this manager in
            // App.DomeManager.
            App.DomeManager = domeManager;

            HandleAutoConnect(this.Settings.AutoConnect);

            _log.Info("Setup complete for " + this.ConfigID);
        }
        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + this.ConfigID);

            // Disconnect comes before the swap because afterwards App.DomeManager no longer refers
            // to this manager.
            App.DomeManager.Disconnect();
            App.DomeManager = DomeManager.None();

            TalsaRenControllerService service;
            if (App.TalsaRenControllerService.Exists(out service))
            {
                service.TeardownDome();
            }

            var controllerProfile = App.DeviceProfiles.TalsaRenController;
            controllerProfile.RemoveDependent(this);
            // RemoveDependent runs first, so HasDependents no longer counts this dome when the
            // controller's teardown runs.
            controllerProfile.TeardownDevice();

            _log.Info("Teardown complete for " + this.ConfigID);
        }
    }
}
