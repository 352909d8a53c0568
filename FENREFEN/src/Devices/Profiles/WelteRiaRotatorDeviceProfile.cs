/*
 * Defines the Series 5 rotator profiles and attaches each one to a rotator axis on the WelteRia
 * controller named in its settings. Setup sets up that controller profile, registers as its
 * dependent and requires its service, then configures rotator 1 or 2 and publishes a
 * MotionControllerRotator in App.Rotator slot 0 or 1, queuing an auto-connect if the settings ask
 * for one. Teardown requires the service, drops the dependency, releases the rotator and empties
 * the slot.
 */
using NLog;
using FENREFEN.Services;
using FENREFEN.Settings.Devices;
using System;

namespace FENREFEN.Devices.Profiles
{
    public class WelteRiaRotatorDeviceProfile : RotatorDeviceProfile
    {
        /// <summary>
        /// Rotator 1 uses controller axis 1 and rotator 2 axis 3, interleaved with the focuser axes
        /// 0 and 2.
        /// </summary>
        private const int _welteriaAxisIndexRotator1 = 1;
        private const int _welteriaAxisIndexRotator2 = 3;

        /// <summary>
        /// Instance "1" keeps the base ID; "2" gives "WelteRia.Series5.Rotator_2".
        /// </summary>
        public static string ConfigID_Series5Rotator(string instanceID)
        {
            string baseID = "WelteRia.Series5.Rotator";
            if (instanceID == "1") return baseID;
            return baseID + "_" + instanceID;
        }

        private Logger _log = LogManager.GetCurrentClassLogger();

        public static WelteRiaRotatorDeviceProfile Series5Rotator(string instanceID)
        {
            var profile = new WelteRiaRotatorDeviceProfile("Series 5 Rotator #" + instanceID, ConfigID_Series5Rotator(instanceID), instanceID,
                WelteRiaRotatorSettings.Series5Rotator(instanceID));
            return profile;
        }
        /// <summary>
        /// CreateConfigID appends the instance ID to the already suffixed ID, so "1" gives
        /// "WelteRia.Series5.Rotator_1".
        /// </summary>
        private WelteRiaRotatorDeviceProfile(string name, string configID, string instanceID, WelteRiaRotatorSettings settings) : base(name, CreateConfigID(configID, instanceID))
        {
            // With instance "2" the stored ConfigID becomes "WelteRia.Series5.Rotator_2_2".
            this.InstanceID = instanceID;
            this.Settings = settings;
        }
        #region Configuration
        public WelteRiaControllerDeviceProfile Controller
        {
            get
            {
                // Resolved from Settings.ControllerID on every access, and setup and teardown each
                // read it several times; a null result throws, and setup does not catch it.
                var controller = App.DeviceProfiles.GetProfileByIDOfType<WelteRiaControllerDeviceProfile>(this.Settings.ControllerID);
                if (controller == null)
                    throw new Exception("Unknown controller ID: " + this.Settings.ControllerID);
                return controller;
            }
        }
        public WelteRiaRotatorSettings Settings { get; private set; }
        public override RotatorSettings RotatorSettings { get { return this.Settings; } }
        #endregion
        #region Implementation
        public override void SetupDevice()
        {
            MotionControllerRotator rotator;

            _log.Info("Setting up device " + this.ConfigID);

            this.Controller.SetupDevice();
            this.Controller.AddDependent(this);

            WelteRiaControllerService service;
            if (!this.Controller.GetServiceContainer().Exists(out service))
                throw new InvalidOperationException("WelteRia " + this.InstanceID + " controller service should have already been created");
            
            // Only "1" selects rotator 1; any other ID, including null, uses rotator 2 and slot 1,
            // whereas the focuser profile maps null to slot 0.
            if (this.InstanceID == "1")
            {
                service.SetupRotator1(this.Settings);
                rotator = new MotionControllerRotator(service, _welteriaAxisIndexRotator1, this.Name);
                App.Rotator.Set(0, rotator);
            }
            else
            {
                service.SetupRotator2(this.Settings);
                rotator = new MotionControllerRotator(service, _welteriaAxisIndexRotator2, this.Name);
                App.Rotator.Set(1, rotator);
            }
            if (this.Settings.AutoConnect)
            {
                // Connects the rotator created above, which the delegate captures.
                App.StartupTasks.Add(delegate
                {
                    _log.Info("Auto-connecting to " + this.Name);
                    rotator.Connect();
                });
            }

            _log.Info("Setup complete for " + this.ConfigID);
        }
        public override void TeardownDevice()
        {
            _log.Info("Tearing down device " + this.ConfigID);
            WelteRiaControllerService service;
            // A missing service throws here, before the dependency is removed.
            if (!this.Controller.GetServiceContainer().Exists(out service))
                throw new InvalidOperationException("WelteRia controller service should exist");

            this.Controller.RemoveDependent(this);

            if (this.InstanceID == "1")
            {
                service.TeardownRotator1();
                App.Rotator.Set(0, null);
            }
            else
            {
                service.TeardownRotator2();
                App.Rotator.Set(1, null);
            }
            _log.Info("Teardown complete for " + this.ConfigID);
        }
        #endregion
    }
}
