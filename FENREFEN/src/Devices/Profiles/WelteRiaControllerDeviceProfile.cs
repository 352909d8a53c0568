/*
 * Defines the WelteRia controller profiles, one per instance ID, and owns the lifetime of the
 * controller service held in that instance's App container. Setup creates the service only when
 * the container is empty, picks its IO channel layout from the active mount and telescope, and
 * adds temperature, fan/heater and port-selector interfaces to App according to the profile's
 * flags. Focuser and rotator profiles call SetupDevice and then register as dependents, so repeat
 * calls just log and reuse the existing service. Teardown removes the App interfaces, releases the
 * service features, disconnects and empties the container.
 */
using NLog;
using System;
using FENREFEN.Services;
using System.Collections.Generic;
using System.Linq;
using TalviRen;
using TalviRen.Config;
using TalviRen.Datastruct;
using TalviRen.Hardware;
using FENREFEN.Services.FanService;
using FENREFEN.Services.HeaterService;
using FENREFEN.Settings.Devices.Controllers;

namespace FENREFEN.Devices.Profiles
{
    public class WelteRiaControllerDeviceProfile : DeviceProfile
    {
        public const string InstanceID_StandardOTA = "StandardOTA";
        public const string InstanceID_LargeOTA = "LargeOTA";
        /// <summary>
        /// Not handled by InstanceIDToDeviceProfile or GetServiceContainer; passing it to either
        /// one throws.
        /// </summary>
        public const string InstanceID_RC700OTA_Deprecated = "RC700OTA";
        public const string InstanceID_Base = "Base";
        public const string InstanceID_StandaloneMirrorCover = "MirrorCover";

        /// <summary>
        /// Example: "LargeOTA" gives "WelteRia.LargeOTA.Controller".
        /// </summary>
        public static string GetConfigID(string instanceID)
        {
            return "WelteRia." + instanceID + ".Controller";
        }
        /// <summary>
        /// Any ID other than the standard, large, base and mirror cover ones throws
        /// ArgumentException.
        /// </summary>
        public static WelteRiaControllerDeviceProfile InstanceIDToDeviceProfile(string instanceID)
        {
            if (instanceID == InstanceID_StandardOTA)
                return App.DeviceProfiles.WelteRiaController_StandardOta;
            else if (instanceID == InstanceID_LargeOTA)
                return App.DeviceProfiles.WelteRiaController_LargeOta;
            else if (instanceID == InstanceID_Base)
                return App.DeviceProfiles.WelteRiaController_Base;
            else if (instanceID == InstanceID_StandaloneMirrorCover)
                return App.DeviceProfiles.WelteRiaController_StandaloneMirrorCover;
            else
                throw new ArgumentException("Unrecognized WelteRia InstanceID: " + instanceID);
        }

        /// <summary>
        /// Feature flags per factory: StandardOTA has temperatures and fans/heaters, LargeOta has
        /// all three including M3, and Base and StandaloneMirrorCover have none.
        /// </summary>
        public static WelteRiaControllerDeviceProfile StandardOTA()
        {
            var profile = new WelteRiaControllerDeviceProfile("Standard Series 5 controller", InstanceID_StandardOTA)
            {
                Settings = WelteRiaControllerSettings.StandardOta(),
                HasTemps = true,
                HasFansHeaters = true,
                HasM3 = false,
            };
            return profile;
        }
        public static WelteRiaControllerDeviceProfile LargeOta()
        {
            var profile = new WelteRiaControllerDeviceProfile("RC700/WELVARIA OTA controller", InstanceID_LargeOTA)
            {
                Settings = WelteRiaControllerSettings.LargeOta(),
                HasTemps = true,
                HasFansHeaters = true,
                HasM3 = true,
            };
            return profile;
        }
        public static WelteRiaControllerDeviceProfile Base()
        {
            var profile = new WelteRiaControllerDeviceProfile("Base controller", InstanceID_Base)
            {
                Settings = WelteRiaControllerSettings.Base(),
                HasTemps = false,
                HasFansHeaters = false,
                HasM3 = false,
            };
            return profile;
        }
        public static WelteRiaControllerDeviceProfile StandaloneMirrorCover()
        {
            var profile = new WelteRiaControllerDeviceProfile("Mirror cover controller", InstanceID_StandaloneMirrorCover)
            {
                Settings = WelteRiaControllerSettings.StandaloneMirrorCover(),
                HasTemps = false,
                HasFansHeaters = false,
                HasM3 = false,
            };
            return profile;
        }

        private Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Kept so teardown removes exactly the instances setup added to the App collections; null
        /// before setup creates them and after teardown.
        /// </summary>
        private Services.TemperatureService.TemperatureInterface _myTemperatureInterface = null;
        private Services.HeaterService.HeaterInterface _myHeaterInterface = null;
        private Services.FanService.FanInterface _myFanInterface = null;
        /// <summary>
        /// Records whether setup actually enabled fans and heaters, which can be false even when
        /// HasFansHeaters is true; teardown tests this flag, not HasFansHeaters.
        /// </summary>
        private bool _fansHeatersSetUp = false;

        private WelteRiaControllerDeviceProfile(string name, string instanceID) : base(name, GetConfigID(instanceID))
        {
            this.InstanceID = instanceID;
        }
        public WelteRiaControllerSettings Settings { get; protected set; }
        public bool HasTemps { get; private set; }
        public bool HasFansHeaters { get; private set; }
        public bool HasM3 { get; private set; }

        #region Implementation

        /// <summary>
        /// Gets the container that the service for this device is stored in
        /// </summary>
        internal VolatileProperty<WelteRiaControllerService> GetServiceContainer()
        {
            // Each known instance ID has its own App-level container, so different controllers
            // keep separate services; an unknown ID throws.
            if (InstanceID == WelteRiaControllerDeviceProfile.InstanceID_StandardOTA)
                return App.WelteRiaControllerService_StandardOta;
            else if (InstanceID == WelteRiaControllerDeviceProfile.InstanceID_LargeOTA)
                return App.WelteRiaControllerService_LargeOta;
            else if (InstanceID == WelteRiaControllerDeviceProfile.InstanceID_Base)
                return App.WelteRiaControllerService_Base;
            else if (InstanceID == WelteRiaControllerDeviceProfile.InstanceID_StandaloneMirrorCover)
                return App.WelteRiaControllerService_StandaloneMirrorCover;
            else
                throw new Exception("Unrecognized WelteRia instance ID: " + InstanceID);
        }

        public override void SetupDevice()
        {
            _log.Info("Setting up device " + this.ConfigID);

            var container = GetServiceContainer();
            // Later calls, for example from a rotator after a focuser already set up the same
            // controller, leave the existing service and its features untouched and skip
            // AddSharedController.
            if (container.Exists())
            {
                _log.Info("WelteRia " + InstanceID + " service already exists");
            }
            else
            {
                var service = new WelteRiaControllerService(this.Settings);
                // Either PW700 mount gives the RC700 layout; either PW1000 mount gives RC1000 with
                // the RC1000f12Ota telescope and CDK1000 with any other telescope; any other mount
                // leaves IOChannels unset here.
                if (App.ActiveDeviceProfiles.Mount == App.DeviceProfiles.MaestroPW700Mount
                    || App.ActiveDeviceProfiles.Mount == App.DeviceProfiles.TalsaRenPW700Mount)
                {
                    service.IOChannels = TalviRen.Hardware.Solvavo.WelteRiaIOChannels.RC700;
                }
                else if (App.ActiveDeviceProfiles.Mount == App.DeviceProfiles.MaestroPW1000Mount
                    || App.ActiveDeviceProfiles.Mount == App.DeviceProfiles.TalsaRenPW1000Mount)
                {
                    if (App.ActiveDeviceProfiles.Telescope == App.DeviceProfiles.RC1000f12Ota)
                        service.IOChannels = TalviRen.Hardware.Solvavo.WelteRiaIOChannels.RC1000;
                    else
                        service.IOChannels = TalviRen.Hardware.Solvavo.WelteRiaIOChannels.CDK1000;
                }
                // Service failures become an error notification naming the instance ID instead of
                // propagating from here.
                service.ExceptionOccurred += delegate(Exception ex) {
                    Notification.Error("Fatal error occurred in WelteRia controller service ID=" + InstanceID, ex.Message, ex);
                };
                // From here on the container reports that the service exists, which repeat
                // SetupDevice calls and the dependent profiles' checks rely on.
                container.Set(service);

                // (Fans and heaters are not supported on the WELVARIA because 
                // its top-end layout has its port and power board in the same place.)
                // WELVARIA and CDK no longer have fan/heaters; the choice holds until teardown.
                _fansHeatersSetUp = HasFansHeaters
                    && App.ActiveDeviceProfiles.Mount != App.DeviceProfiles.AcrPW1000Mount
                    && App.ActiveDeviceProfiles.Mount != App.DeviceProfiles.AcrCdk700v2Mount;

                // The flags chosen here also decide what TeardownDevice removes, so both
                // methods must test them the same way.
                if (HasTemps)
                {
                    service.SetupTemps();

                    // Temperatures are always supported, even if the telescope tube is not.
                    // Eg. the West Temp Sensor is a "mount" sensor, which means it's on the mount control unit, independent of the
                    // telescope tube being used.

                    _myTemperatureInterface = new Services.TemperatureService.TemperatureInterface(service, this);
                    // Added to the shared App list, so several controllers can contribute
                    // temperature interfaces at the same time.
                    App.TemperatureInterfaces.Add(_myTemperatureInterface);
                }
                // Example: LargeOta on AcrPW1000Mount has HasFansHeaters true yet
                // _fansHeatersSetUp false, so this block is skipped.
                if (_fansHeatersSetUp)
                {
                    service.SetupFansHeaters();
                    _myFanInterface = new FanInterface(service);
                    App.FanController.Set(_myFanInterface);
                    _myHeaterInterface = new HeaterInterface(service);
                    App.HeaterController.Set(_myHeaterInterface);
                }
                if (HasM3)
                {
                    service.SetupPortSelector();
                    // Among the factories only LargeOta sets HasM3, so only that controller
                    // publishes a port selector.
                    App.M3.Set(new Services.PortSelectorService.PortSelectorInterface(service));
                }
                // Registered only when the service is newly created.
                App.ActiveDeviceProfiles.AddSharedController(this);
                _log.Info("Setup complete for " + this.ConfigID);
            }
        }
        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + this.ConfigID);

            // App-level interfaces are detached before the service features are torn down, so
            // nothing in App still points at released features.
            if (HasTemps)
            {
                App.TemperatureInterfaces.Remove(_myTemperatureInterface);
                _myTemperatureInterface = null;
            }

            if (_fansHeatersSetUp)
            {
                App.FanController.Remove(_myFanInterface);
                _myFanInterface = null;
                App.HeaterController.Remove(_myHeaterInterface);
                _myHeaterInterface = null;
            }
            if (HasM3)
            {
                App.M3.Clear();
            }
            var container = GetServiceContainer();
            WelteRiaControllerService service;
            // If the container is already empty, nothing on the service is touched and
            // _fansHeatersSetUp keeps its value.
            if (container.Exists(out service))
            {
                try
                {
                    if (HasTemps)
                    {
                        service.TeardownTemps();
                    }

                    if (_fansHeatersSetUp)
                    {
                        service.TeardownFansHeaters();
                    }
                    if (HasM3)
                    {
                        service.TeardownPortSelector();
                    }

                    service.Disconnect();
                }
                catch (Exception ex)
                {
                    // Errors while releasing features or disconnecting are logged, not thrown, so
                    // teardown still finishes.
                    _log.Error(String.Format("Error disconnecting from WelteRia {0} service: {1}", InstanceID, ex));
                }
                finally
                {
                    // Runs even after an error, so the next SetupDevice builds a fresh service and
                    // works out the fan/heater decision again.
                    container.Clear();
                    _fansHeatersSetUp = false;
                }
            }

            _log.Info("Teardown complete for " + this.ConfigID);
        }
        #endregion
    }
}
