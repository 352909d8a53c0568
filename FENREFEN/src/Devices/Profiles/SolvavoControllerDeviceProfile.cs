/*
 * Creates a SOLVAVO controller service in one of two application slots, picked by instance ID, and
 * registers this profile as a shared controller. It can also publish a temperature interface and a
 * fan interface. The Service property resolves the slot on every access, so setup and teardown for
 * the same instance reach the same slot. Teardown disconnects and clears that slot, then removes
 * whichever interfaces this profile stored.
 */
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices.Controllers;
using TalviRen;
using TalviRen.Datastruct;
using TalviRen.Hardware.Solvavo;
using System;

namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// SOLVAVO controller. Instance "2" uses a second service slot; every other ID uses the first.
    /// </summary>
    public class SolvavoControllerDeviceProfile : DeviceProfile
    {
        /// <summary>
        /// The config file name follows the instance, e.g. ID "2" gives "SOLVAVO.Controller_2.cfg".
        /// </summary>
        public SolvavoControllerDeviceProfile(string instanceID) : base("SOLVAVO Controller", $"SOLVAVO.Controller_{instanceID}") {
            InstanceID = instanceID;
            // The settings file name is built from the same instance ID as the config ID, so the
            // two always match.
            Settings = new SolvavoControllerSettings("SOLVAVO.Controller_" + instanceID + ".cfg");
        }

        public SolvavoControllerSettings Settings { get; protected set; }

        /// <summary>
        /// The slot is chosen by exact string comparison. Only "2" selects the second slot; "02", "
        /// 2" or "1" all select the first.
        /// </summary>
        internal VolatileProperty<SolvavoControllerService> Service
        {
            get
            {
                if (InstanceID == "2")
                {
                    return App.SolvavoControllerService2;
                }
                else
                {
                    return App.SolvavoControllerService;
                }
            }
        }

        FENREFEN.Services.TemperatureService.TemperatureInterface _myTemperatureInterface;
        FENREFEN.Services.FanService.FanInterface _myFanInterface;
        Logger _log = LogManager.GetCurrentClassLogger();

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");
            // When the chosen slot already holds a service, setup stops before registering the
            // controller or adding any interface.
            if (Service.Exists())
            {
                _log.Info($"SOLVAVO service already exists");
                return;
            }
            var settings = Settings; ;
            var service = new FENREFEN.Services.SolvavoControllerService(settings);
            service.ExceptionOccurred += (ex) => Notification.Error("Fatal error occurred in SOLVAVO controller service", ex.Message, ex);
            Service.Set(service);

            // Registration happens only on the path that created the service, once per slot.
            App.ActiveDeviceProfiles.AddSharedController(this);

            // Only instance "1" supplies a temperature interface, so the second SOLVAVO adds no
            // duplicate reading.
            if (InstanceID == "1")
            {
                // The temperature interface is built from both the service and this profile.
                _myTemperatureInterface = new FENREFEN.Services.TemperatureService.TemperatureInterface(service, this);
                App.TemperatureInterfaces.Add(_myTemperatureInterface);
            }

            // The first SOLVAVO set up owns the fan controller; later ones leave _myFanInterface null.
            if (App.FanController.Exists(out _))
            {
                // A fan controller already exists
            }
            else
            {
                _myFanInterface = new FENREFEN.Services.FanService.FanInterface(service);
                App.FanController.Set(_myFanInterface);
            }

            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");
            // Service is resolved again from InstanceID, so instance "2" only tears down the
            // second slot.
            if (Service.Exists(out var service))
            {
                try
                {
                    // A disconnect failure is logged and swallowed, and the finally clears the
                    // slot anyway.
                    try
                    {
                        service.Disconnect();
                    }
                    catch (Exception ex)
                    {
                        _log.Error("Error disconnecting from SOLVAVO service: " + ex);
                    }
                }
                finally
                {
                    Service.Clear();
                }
            }

            // The fields are passed to Remove as they are. They are null for any interface this
            // instance did not create, and both are reset afterwards.
            App.TemperatureInterfaces.Remove(_myTemperatureInterface);
            _myTemperatureInterface = null;

            App.FanController.Remove(_myFanInterface);
            _myFanInterface = null;

            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
