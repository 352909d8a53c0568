/*
 * Owns the single TalsaRen controller service in its application slot. The first SetupDevice call
 * creates the service, routes its exceptions to error notifications and registers the profile as a
 * shared controller; later calls return early. TeardownDevice does nothing while dependents are
 * attached. Otherwise it disconnects, logs any error and clears the slot in every case.
 */
using System;
using TalviRen;
using FENREFEN.Services;
using NLog;
using FENREFEN.Settings.Devices;
using TalviRen.Drivers.Camera;
using TalviRen.Config;
using TalviRen.Datastruct;
using FENREFEN.Settings.Devices.Cameras;
using FENREFEN.Settings.Devices.Controllers;
using TalviRen.MotionControl;
using TalviRen.Hardware.Solvavo;
using FENREFEN.Settings;
using FENREFEN.Settings.Devices.Mounts;

namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// Shared TalsaRen motion controller. Rotators and other dependents call SetupDevice, and only
    /// the first call creates the service.
    /// </summary>
    public class TalsaRenControllerDeviceProfile : DeviceProfile
    {
        Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The settings are one fixed instance, created with the profile and passed to each service
        /// it builds.
        /// </summary>
        public TalsaRenControllerSettings Settings { get; } = new TalsaRenControllerSettings();

        public TalsaRenControllerDeviceProfile() : base("TalsaRen Controller", "TalsaRen.Controller")
        {
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");

            // This early return makes repeated setup calls from several dependents harmless. Only
            // the first call creates the service.
            if (App.TalsaRenControllerService.Exists())
            {
                _log.Info($"TalsaRen service already exists");
                return;
            }

            var service = new TalsaRenControllerService(Settings);
            service.ExceptionOccurred += (ex) => Notification.Error("Fatal error occurred in TalsaRen controller service", ex.Message, ex);
            App.TalsaRenControllerService.Set(service);
            // The profile is registered as a shared controller only once, on the path that created
            // the service.
            App.ActiveDeviceProfiles.AddSharedController(this);
            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            // A controller shared with other selected devices stays up until the last of them is torn down.
            if (HasDependents) return;
            _log.Info($"Tearing down device {ConfigID}");
            if (App.TalsaRenControllerService.Exists(out var service))
            {
                try
                {
                    try
                    {
                        // A throwing Disconnect is logged rather than rethrown. The finally still
                        // clears the slot, so the next setup starts fresh.
                        service.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Error disconnecting from TalsaRen controller: " + ex);
                    }
                }
                finally
                {
                    App.TalsaRenControllerService.Clear();
                }
            }

            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
