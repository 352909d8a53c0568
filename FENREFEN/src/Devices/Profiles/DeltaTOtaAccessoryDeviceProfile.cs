/*
 * Creates a Delta-T dew controller service and publishes it to shared application slots. It adds a
 * temperature interface, and also a heater interface when no heater controller is present yet.
 * When auto-connect is set, it queues a startup task that connects the service. Teardown
 * disconnects the service, clears its slot and removes the interfaces this profile stored.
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
using FENREFEN.Settings;
using TalviRen.Hardware.Solvavo;
using FENREFEN.Settings.Devices.Mounts;

namespace FENREFEN.Devices.Profiles
{
    public class DeltaTOtaAccessoryDeviceProfile : OtaAccessoryDeviceProfile
    {
        public DeltaTOtaAccessoryDeviceProfile() : base("Delta-T Dew Controller", "DeltaT.DewController") {
            // The settings file name is fixed rather than built from an instance, so every
            // instance of this profile reads the same file.
            Settings = new DeltaTControllerSettings("DeltaT.DewController.cfg");
        }

        public DeltaTControllerSettings Settings { get; protected set; }

        FENREFEN.Services.TemperatureService.TemperatureInterface _myTemperatureInterface;
        FENREFEN.Services.HeaterService.HeaterInterface _myHeaterInterface;
        Logger _log = LogManager.GetCurrentClassLogger();

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");
            // If a service already sits in the slot, setup returns here. In that case this profile
            // creates no temperature or heater interface and queues no connect task.
            if (App.DeltaTControllerService.Exists())
            {
                _log.Info($"Delta-T service already exists");
                return;
            }
            var settings = Settings; ;
            var service = new FENREFEN.Services.DeltaTControllerService(settings);
            // Exceptions reported by the service reach the user as error notifications, with the
            // exception attached.
            service.ExceptionOccurred += (ex) => Notification.Error("Fatal error occurred in Delta-T controller service", ex.Message, ex);
            App.DeltaTControllerService.Set(service);

            _myTemperatureInterface = new FENREFEN.Services.TemperatureService.TemperatureInterface(service, this);
            App.TemperatureInterfaces.Add(_myTemperatureInterface);

            // Only the first heater provider claims the slot. When one already exists,
            // _myHeaterInterface is not assigned here.
            if (App.HeaterController.Exists(out _))
            {
                // A heater controller already exists
            }
            else
            {
                _myHeaterInterface = new FENREFEN.Services.HeaterService.HeaterInterface(service);
                App.HeaterController.Set(_myHeaterInterface);
            }

            if (settings.AutoConnect)
            {
                // The connect runs later as a startup task instead of during setup. The lambda
                // captures this particular service instance.
                App.StartupTasks.Add(()=>{
                    _log.Info($"Auto-connecting to {Name}");
                    service.Connect();
                });
            }
            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");
            if (App.DeltaTControllerService.Exists(out var service))
            {
                // The inner try logs a failed disconnect and swallows it. The outer finally clears
                // the slot whether or not the disconnect succeeded, so a later setup can create a
                // fresh service.
                try
                {
                    try
                    {
                        service.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Error disconnecting from Delta-T service: " + ex);
                    }
                }
                finally
                {
                    App.DeltaTControllerService.Clear();
                }
            }

            // Both interface fields are removed and reset even when no service was found above.
            App.TemperatureInterfaces.Remove(_myTemperatureInterface);
            _myTemperatureInterface = null;

            App.HeaterController.Remove(_myHeaterInterface);
            _myHeaterInterface = null;

            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
