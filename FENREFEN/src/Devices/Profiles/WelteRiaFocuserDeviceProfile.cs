/*
 * Defines the WelteRia focuser profiles, the numbered Series 5 focusers and the RC700 and RC1000
 * secondary focusers, and attaches each one to a focuser axis on the WelteRia controller named in
 * its settings. Setup resolves that controller profile, sets it up, registers as a dependent and
 * then requires its service. Unless the settings limit it to OTA functions, it configures focuser
 * 1 or 2 on the service and publishes a MotionControllerFocuser in App.Focuser slot 0 or 1.
 * Teardown reverses this and throws if the controller service is gone.
 */
using NLog;
using System;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;
using TalviRen;
using TalviRen.Hardware;

namespace FENREFEN.Devices.Profiles
{
    public class WelteRiaFocuserDeviceProfile : FocuserDeviceProfile
    {
        /// <summary>
        /// Focuser 1 drives controller axis 0 and focuser 2 axis 2; the rotator profile uses axes 1
        /// and 3.
        /// </summary>
        private const int _welteriaAxisIndexFocuser1 = 0;
        private const int _welteriaAxisIndexFocuser2 = 2;

        public const string ConfigID_RC700M2Focuser = "WelteRia.RC700M2.Focuser";
        public const string ConfigID_RC1000M2Focuser = "WelteRia.RC1000M2.Focuser";
        /// <summary>
        /// Instance "1" keeps the plain base ID; for example "2" gives "WelteRia.Series5.Focuser_2".
        /// </summary>
        public static string ConfigID_Series5Focuser(string instanceID)
        {
            string baseID = "WelteRia.Series5.Focuser";
            if (instanceID == "1") return baseID;
            return baseID + "_" + instanceID;
        }

        private Logger _log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Set only by the RC700 and RC1000 secondary factories and read only by IsAvailable.
        /// </summary>
        private bool _requiresRC700 = false;
        private bool _requiresRC1000 = false;

        public static WelteRiaFocuserDeviceProfile Series5Focuser(string instanceID)
        {
            var profile = new WelteRiaFocuserDeviceProfile("Series 5 Focuser #" + instanceID, ConfigID_Series5Focuser(instanceID), instanceID,
                WelteRiaFocuserSettings.Series5Focuser(instanceID),
                FindHomeScriptParams.Series5FocuserDefaults);
            return profile;
        }
        public static WelteRiaFocuserDeviceProfile RC700M2Focuser()
        {
            // A null instance ID leaves the config ID "WelteRia.RC700M2.Focuser" unchanged and
            // sends setup to focuser 1.
            var profile = new WelteRiaFocuserDeviceProfile("RC700 Secondary Focuser", ConfigID_RC700M2Focuser, null,
                WelteRiaFocuserSettings.RC700M2Focuser(),
                FindHomeScriptParams.RC700SecondaryFocuserDefaults);
            profile._requiresRC700 = true;
            return profile;
        }
        public static WelteRiaFocuserDeviceProfile RC1000M2Focuser()
        {
            var profile = new WelteRiaFocuserDeviceProfile("RC1000 Secondary Focuser", ConfigID_RC1000M2Focuser, null,
                WelteRiaFocuserSettings.RC1000M2Focuser(),
                FindHomeScriptParams.RC1000SecondaryFocuserDefaults);
            profile._requiresRC1000 = true;
            return profile;
        }
        /// <summary>
        /// CreateConfigID appends the instance ID again, so focuser "2" ends up as
        /// "WelteRia.Series5.Focuser_2_2" while "1" becomes "WelteRia.Series5.Focuser_1".
        /// </summary>
        private WelteRiaFocuserDeviceProfile(string name, string configID, string instanceID, WelteRiaFocuserSettings settings, FindHomeScriptParams homeScriptParams) : base(name, CreateConfigID(configID, instanceID))
        {
            this.InstanceID = instanceID;

            this.Settings = settings;
            this.HomeScriptParams = homeScriptParams;
        }
        #region Configuration
        public WelteRiaControllerDeviceProfile Controller
        {
            get
            {
                // Looked up again on every access from Settings.ControllerID; a null result
                // throws.
                var controller = App.DeviceProfiles.GetProfileByIDOfType<WelteRiaControllerDeviceProfile>(this.Settings.ControllerID);
                if (controller == null)
                    throw new Exception("Unknown controller ID: " + this.Settings.ControllerID);
                return controller;
            }
        }
        public WelteRiaFocuserSettings Settings { get; private set; }
        public FindHomeScriptParams HomeScriptParams { get; private set; }
        #endregion
        #region Implementation
        public override bool IsAvailable(DeviceProfileSelection selection)
        {
            if (this._requiresRC700)
            {
                // We define two focusers that use the 700.  One of them, however, is
                // compatible with all telescopes.
                return (selection.Mount == App.DeviceProfiles.MaestroPW700Mount
                    || selection.Mount == App.DeviceProfiles.TalsaRenPW700Mount
                    || selection.Telescope == App.DeviceProfiles.RC700f12Ota);
            }
            // The RC1000 secondary focuser is offered with either PW1000 mount or the RC1000f12Ota
            // telescope; Series 5 focusers are always offered.
            if (this._requiresRC1000)
            {
                return (selection.Mount == App.DeviceProfiles.MaestroPW1000Mount
                    || selection.Mount == App.DeviceProfiles.TalsaRenPW1000Mount
                    || selection.Telescope == App.DeviceProfiles.RC1000f12Ota);
            }

            return true;
        }
        public override void SetupDevice()
        {
            _log.Info("Setting up device " + this.ConfigID);

            WelteRiaControllerDeviceProfile controller;
            WelteRiaControllerService service;

            try
            {
                controller = this.Controller;
            }
            catch (Exception ex)
            {
                // A bad controller ID is reported and setup returns without registering or
                // publishing anything.
                Notification.Error("Unable to set up device " + this.ConfigID + ". " + ex.Message);
                return;
            }

            // The controller reuses an existing service on repeat calls, so this works when
            // another dependent set the controller up first.
            controller.SetupDevice();
            controller.AddDependent(this);

            if (!controller.GetServiceContainer().Exists(out service))
                throw new InvalidOperationException("WelteRia controller service should have already been created");

            // With OtaFunctionsOnly the controller and dependency are still set up, but no focuser
            // axis or App.Focuser entry is created.
            if (!this.Settings.OtaFunctionsOnly)
            {
                MotionControllerFocuser focuser;
                // Instance "1" and null (the secondary focusers) use focuser 1 and slot 0; every
                // other ID, such as "2" or "3", uses focuser 2 and slot 1.
                if (this.InstanceID == "1" || this.InstanceID == null)
                {
                    service.SetupFocuser1(this.Settings, this.HomeScriptParams);
                    focuser = new MotionControllerFocuser(service, _welteriaAxisIndexFocuser1, this.Name);
                    App.Focuser.Set(0, focuser);
                }
                else
                {
                    service.SetupFocuser2(this.Settings, this.HomeScriptParams);
                    focuser = new MotionControllerFocuser(service, _welteriaAxisIndexFocuser2, this.Name);
                    App.Focuser.Set(1, focuser);
                }
                if (this.Settings.AutoConnect)
                {
                    // The delegate captures this local focuser, so it connects the instance
                    // created here even if the slot is replaced later.
                    App.StartupTasks.Add(delegate
                    {
                        _log.Info("Auto-connecting to " + this.Name);
                        focuser.Connect();
                    });
                }
            }

            _log.Info("Setup complete for " + this.ConfigID);
        }
        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + this.ConfigID);

            WelteRiaControllerService service;
            // Unlike setup, a bad controller ID throws here, and a missing service throws as well.
            if (!this.Controller.GetServiceContainer().Exists(out service))
                throw new InvalidOperationException("WelteRia controller service should exist");

            this.Controller.RemoveDependent(this);

            // Teardown does not test OtaFunctionsOnly; it releases the focuser for this instance's
            // slot and clears that slot either way.
            if (this.InstanceID == "1" || this.InstanceID == null)
            {
                service.TeardownFocuser1();
                App.Focuser.Set(0, null);
            }
            else
            {
                service.TeardownFocuser2();
                App.Focuser.Set(1, null);
            }

            _log.Info("Teardown complete for " + this.ConfigID);
        }
        #endregion
    }
}
