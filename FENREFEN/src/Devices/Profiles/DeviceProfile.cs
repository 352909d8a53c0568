/*
 * Base for all device profiles: it holds the name, config ID, optional instance ID and null-device
 * flag, and defines the setup and teardown hooks subclasses override. Profiles record the profiles
 * that depend on them through AddDependent and RemoveDependent, which controller profiles use to
 * track their focusers, rotators and domes. LoadAllSettings finds each public property or field
 * whose type derives from SettingsGroup and loads it, logging the outcome.
 */
using NLog;
using TalviRen;
using TalviRen.Config;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace FENREFEN.Devices.Profiles
{
    public abstract class DeviceProfile
    {
        /// <summary>
        /// A null or empty instance ID returns the base unchanged; ("WelteRia.Series5.Focuser",
        /// "1") gives "WelteRia.Series5.Focuser_1".
        /// </summary>
        internal static string CreateConfigID(string configIDBase, string instanceID = null)
        {
            if (String.IsNullOrEmpty(instanceID))
                return configIDBase;
            else
                return configIDBase + "_" + instanceID;
        }
        private static Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// A set, so adding the same dependent twice counts once and removing one that was never
        /// added does nothing.
        /// </summary>
        private readonly HashSet<DeviceProfile> _activeDependents = new HashSet<DeviceProfile>();

        public DeviceProfile(string name, string configID)
        {
            this.Name = name;
            this.ConfigID = configID;
        }
        public string Name { get; }
        public string ConfigID { get; }
        public string InstanceID { get; protected set; } = null;
        public bool IsNullDevice { get; protected set; } = false;
        public virtual bool IsAvailable(DeviceProfileSelection selection)
        {
            return true;
        }
        public virtual void AutoModifySelection(DeviceProfileSelection selection)
        { 
        }
        /// <summary>
        /// Null devices set up silently; any other profile that does not override this gets a
        /// warning notification rather than an exception, and teardown below does the same.
        /// </summary>
        public virtual void SetupDevice()
        {
            if (this.IsNullDevice) return;
            Notification.Warning("SetupDevice not implemented for driver " + this.ConfigID + " (" + this.Name + ")");
        }
        public virtual void TeardownDevice()
        {
            if (this.IsNullDevice) return;
            Notification.Warning("TeardownDevice not implemented for driver " + this.ConfigID + " (" + this.Name + ")");
        }
        public void AddDependent(DeviceProfile dependent)
        {
            _log.Info("Adding " + dependent.ConfigID + " as a dependent of " + this.ConfigID);
            _activeDependents.Add(dependent);
        }
        public void RemoveDependent(DeviceProfile dependent)
        {
            _log.Info("Removing " + dependent.ConfigID + " as a dependent of " + this.ConfigID);
            _activeDependents.Remove(dependent);
        }
        public bool HasDependents { get { return (_activeDependents.Count > 0); } }

        public override string ToString()
        {
            return this.Name;
        }
        #region Settings
        /// <summary>
        /// Loads all settings.
        /// </summary>
        public virtual void LoadAllSettings()
        {
            var allProps = GetType().GetProperties();
            var allFields = GetType().GetFields();
            foreach (var prop in allProps)
            {
                // IsSubclassOf is false for SettingsGroup itself, so a member declared exactly as
                // SettingsGroup is skipped; only derived types are loaded.
                if (prop.PropertyType.IsSubclassOf(typeof(SettingsGroup)))
                {
                    var settingsGroup = (SettingsGroup)prop.GetValue(this, null);
                    LoadSettings(settingsGroup);
                }
            }
            foreach (var field in allFields)
            {
                if (field.FieldType.IsSubclassOf(typeof(SettingsGroup)))
                {
                    var settingsGroup = (SettingsGroup)field.GetValue(this);
                    LoadSettings(settingsGroup);
                }
            }
        }
        private static void LoadSettings(SettingsGroup settings)
        {
            // A null group, such as a settings property that was never assigned, is ignored.
            if (settings == null) return;

            var loadResult = settings.Load();
            var statusStr = loadResult.GetWarningsAndError(true, true, true);
            // A null warning string means the load reported nothing, which is logged as OK.
            if (statusStr == null) statusStr = "OK";
            _log.Info("Load " + settings.DefaultFilename + ": " + statusStr);
        }
        #endregion

    }
}
