/*
 * Creates a single Elmo controller service, stores it in its shared application slot and registers
 * this profile as a shared controller. Repeated setup calls return early while the service exists.
 * Teardown does nothing while dependents remain; otherwise it disconnects, logs any disconnect
 * error and clears the slot in every case.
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
    public class ElmoControllerDeviceProfile : DeviceProfile
    {
        Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// The settings object is created once, together with the profile, and is handed to each
        /// new service.
        /// </summary>
        public ElmoControllerSettings Settings { get; } = new ElmoControllerSettings();

        public ElmoControllerDeviceProfile() : base("Elmo Controller", "Elmo.Controller")
        {
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");

            // A repeated SetupDevice call returns here, before registering the shared controller a
            // second time.
            if (App.ElmoControllerService.Exists())
            {
                _log.Info($"Elmo service already exists");
                return;
            }

            var service = new ElmoControllerService(Settings);
            service.ExceptionOccurred += (ex) => Notification.Error("Fatal error occurred in Elmo controller service", ex.Message, ex);
            App.ElmoControllerService.Set(service);
            // Registration happens only on the path that actually created the service.
            App.ActiveDeviceProfiles.AddSharedController(this);
            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            // A controller shared with other selected devices stays up until the last of them is torn down.
            if (HasDependents) return;
            _log.Info($"Tearing down device {ConfigID}");
            if (App.ElmoControllerService.Exists(out var service))
            {
                try
                {
                    // A failed disconnect is only logged. The finally still clears the slot, so
                    // the next setup builds a new service.
                    try
                    {
                        service.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Error disconnecting from Elmo controller: " + ex);
                    }
                }
                finally
                {
                    App.ElmoControllerService.Clear();
                }
            }

            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
