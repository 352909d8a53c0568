/*
 * Owns the Maestro controller service in its application slot. The first SetupDevice call creates
 * the service, hooks its exceptions to error notifications and registers the profile as a shared
 * controller; later calls return early. TeardownDevice returns at once while dependents are
 * attached. Otherwise it disconnects, logs any failure and clears the slot regardless of the
 * outcome.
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
    public class MaestroControllerDeviceProfile : DeviceProfile
    {
        Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// A single settings instance lives with the profile and is passed to every service it
        /// creates.
        /// </summary>
        public MaestroControllerSettings Settings { get; } = new MaestroControllerSettings();

        public MaestroControllerDeviceProfile() : base("Maestro Controller", "Maestro.Controller")
        {
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");

            // An existing service makes setup a no-op, so dependents can call it without creating
            // duplicates.
            if (App.MaestroControllerService.Exists())
            {
                _log.Info($"Maestro service already exists");
                return;
            }

            var service = new MaestroControllerService(Settings);
            service.ExceptionOccurred += (ex) => Notification.Error("Fatal error occurred in Maestro controller service", ex.Message, ex);
            App.MaestroControllerService.Set(service);
            // The profile is registered as a shared controller only when this call created the
            // service.
            App.ActiveDeviceProfiles.AddSharedController(this);
            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            // A controller shared with other selected devices stays up until the last of them is torn down.
            if (HasDependents) return;
            _log.Info($"Tearing down device {ConfigID}");
            if (App.MaestroControllerService.Exists(out var service))
            {
                try
                {
                    // Disconnect errors are logged and swallowed. The finally empties the slot
                    // even when Disconnect throws.
                    try
                    {
                        service.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Error disconnecting from Maestro controller: " + ex);
                    }
                }
                finally
                {
                    App.MaestroControllerService.Clear();
                }
            }

            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
