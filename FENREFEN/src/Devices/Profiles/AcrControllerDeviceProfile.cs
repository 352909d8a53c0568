/*
 * Sets up and tears down the one ACR controller service held in App.AcrControllerService, which
 * other ACR device profiles share. SetupDevice creates the service from this profile's Settings
 * only when none exists yet. It routes the service's ExceptionOccurred event to an error
 * notification and registers this profile as a shared controller. TeardownDevice does nothing
 * while dependents remain. Otherwise it disconnects the service and empties the slot. The ACR
 * mount and focuser profiles call SetupDevice and AddDependent on this profile before they use the
 * service.
 */
using NLog;
using NLog.Targets;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Mounts;
using System;

namespace FENREFEN.Devices.Profiles
{
    public class AcrControllerDeviceProfile: DeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        public Settings.AcrControllerSettings Settings { get; } = new Settings.AcrControllerSettings();

        public AcrControllerDeviceProfile() : base("ACR Controller", "ACR.Controller")
        {
        }

        public override void SetupDevice()
        {
            _log.Info("Setting up device " + this.ConfigID);

            // Dependent profiles each call SetupDevice, so a repeat call only logs and keeps the
            // existing service and its event handler.
            if (App.AcrControllerService.Exists())
            {
                _log.Info("ACR service already exists");
            }
            else
            {
                var svc = new AcrControllerService(this.Settings);
                svc.ExceptionOccurred += (ex) => TalviRen.Notification.Error("Fatal error occurred in ACR controller service", ex.Message, ex);
                App.AcrControllerService.Set(svc);
                App.ActiveDeviceProfiles.AddSharedController(this);
                _log.Info("Setup complete for " + this.ConfigID);
            }
        }

        public override void TeardownDevice()
        {
            // A controller shared with other selected devices stays up until the last of them is torn down.
            if (HasDependents) return;
            _log.Info("Tearing down device " + this.ConfigID);

            if (App.AcrControllerService.Exists(out var acrController))
            {
                try
                {
                    acrController.Disconnect();
                }
                catch (Exception ex)
                {
                    _log.Error("Error disconnecting from ACR controller: " + ex);
                }
                finally
                {
                    // The slot is cleared in finally, so it is emptied even when Disconnect
                    // throws; a later SetupDevice then builds a new service.
                    App.AcrControllerService.Clear();
                }
            }

            _log.Info("Teardown complete for " + this.ConfigID);
        }
    }
}
