/*
 * OTA accessory profiles that sit on a shared WelteRia controller, in a standard or a large
 * variant built by two factories. Setup brings up the matching controller profile, adds this
 * profile as a dependent and requires the controller's service to exist. When auto-connect is set,
 * it queues a startup task that connects that service. Teardown checks that the service still
 * exists and removes the dependent; it does not disconnect or clear the service itself.
 */
using System;
using TalviRen;
using FENREFEN.Services;
using NLog;
using TalviRen.Hardware.Solvavo;
using FENREFEN.Settings.Devices;

namespace FENREFEN.Devices.Profiles
{
    /// <summary>
    /// OTA accessory controller on WelteRia. It has no interface of its own; it only connects the
    /// shared controller service.
    /// </summary>
    public class WelteRiaOtaAccessoryDeviceProfile : OtaAccessoryDeviceProfile
    {
        /// <summary>
        /// The standard variant uses WelteRiaController_StandardOta with the standard accessory
        /// settings, and it is offered with every selection.
        /// </summary>
        public static WelteRiaOtaAccessoryDeviceProfile StandardOta()
        {
            var result = new WelteRiaOtaAccessoryDeviceProfile(
                name: "Series5 OTA Controller",
                configID: "WelteRia.StandardOta.OtaAccessory",
                controllerType: ControllerType.StandardOta);
            result.Settings = WelteRiaOtaAccessorySettings.StandardOtaAccessory();
            return result;
        }
        /// <summary>
        /// The large variant uses WelteRiaController_LargeOta with the large accessory settings.
        /// Its availability is limited by IsAvailable.
        /// </summary>
        public static WelteRiaOtaAccessoryDeviceProfile LargeOta()
        {
            var result = new WelteRiaOtaAccessoryDeviceProfile(
                name: "RC700/WELVARIA OTA Controller",
                configID: "WelteRia.LargeOTA.OtaAccessory", 
                controllerType: ControllerType.LargeOta);
            result.Settings = WelteRiaOtaAccessorySettings.LargeOtaAccessory();
            return result;
        }

        enum ControllerType
        {
            StandardOta,
            LargeOta
        }

        Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set once by the constructor. It selects both the controller profile and the availability
        /// rule.
        /// </summary>
        private ControllerType _controllerType;

        private WelteRiaOtaAccessoryDeviceProfile(string name, string configID, ControllerType controllerType) : base(name, configID)
        {
            _controllerType = controllerType;
        }

        public WelteRiaOtaAccessorySettings Settings { get; private set; }

        /// <summary>
        /// The large variant is offered with PW700 or WELVARIA mounts, or with the RC700 or RC1000
        /// f/12 OTAs.
        /// </summary>
        public override bool IsAvailable(DeviceProfileSelection selection)
        {
            // The mount checks come first, then the telescope checks. For example, a Maestro
            // PW1000 mount returns true whatever the telescope is, and an unlisted mount with the
            // RC1000 f/12 OTA also returns true.
            if (_controllerType == ControllerType.LargeOta)
            {
                if (selection.Mount == App.DeviceProfiles.MaestroPW700Mount)
                    return true;
                else if (selection.Mount == App.DeviceProfiles.MaestroPW1000Mount)
                    return true;
                else if (selection.Mount == App.DeviceProfiles.TalsaRenPW700Mount)
                    return true;
                else if (selection.Mount == App.DeviceProfiles.TalsaRenPW1000Mount)
                    return true;
                else if (selection.Telescope == App.DeviceProfiles.RC700f12Ota)
                    return true;
                else if (selection.Telescope == App.DeviceProfiles.RC1000f12Ota)
                    return true;
                else
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Resolved from App.DeviceProfiles on every access. Any value other than the two named
        /// members throws.
        /// </summary>
        public WelteRiaControllerDeviceProfile Controller
        {
            get
            {
                if (_controllerType == ControllerType.StandardOta)
                {
                    return App.DeviceProfiles.WelteRiaController_StandardOta;
                }
                else if (_controllerType == ControllerType.LargeOta)
                {
                    return App.DeviceProfiles.WelteRiaController_LargeOta;
                }
                else
                {
                    throw new Exception("ContollerType not recognized: " + _controllerType.ToString());
                }
            }
        }

        public override void SetupDevice()
        {
            _log.Info($"Setting up device {ConfigID}");
            // Controller SetupDevice creates the shared service only if it is missing. This
            // profile is added as a dependent before the existence check, so the check below
            // throws InvalidOperationException with the dependent already recorded.
            Controller.SetupDevice();
            Controller.AddDependent(this);

            if (!Controller.GetServiceContainer().Exists(out WelteRiaControllerService welteRiaService))
            {
                throw new InvalidOperationException("WelteRia controller service should have already been created");
            }

            if (Settings.AutoConnect)
            {
                App.StartupTasks.Add(() =>
                {
                    _log.Info($"Auto-connecting to {Name}");
                    // The lambda captures the service instance found during setup and connects
                    // that same instance when the startup task runs.
                    welteRiaService.Connect();
                });
            }
            _log.Info($"Setup complete for {ConfigID}");
        }

        public override void TeardownDevice()
        {
            _log.Info($"Tearing down device {ConfigID}");

            // Throws InvalidOperationException before removing the dependent if the service is
            // already gone.
            if (!Controller.GetServiceContainer().Exists())
            {
                throw new InvalidOperationException("WelteRia controller service should exist");
            }

            // Removing the dependent is the only cleanup here. The service is neither disconnected
            // nor cleared by this profile.
            Controller.RemoveDependent(this);
            _log.Info($"Teardown complete for {ConfigID}");
        }
    }
}
