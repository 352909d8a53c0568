/*
 * Specializes the device page for mounts. It binds the mount list to the "Mount" property of the
 * shared selection, and maps each mount profile type to its own settings panel bound to that
 * profile's settings. On OK only the panel now displayed writes back, and when the chosen mount
 * has no panel nothing is written.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using TalviRen.Config;
using FENREFEN.Devices.Profiles;
using FENREFEN.GUI.Settings.Panels;

namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// Mount settings page: the mount list and the settings panel of the chosen mount.
    /// </summary>
    public class MountSettingsPage : DeviceSettingsPage, ISettingsGui
    {
        public MountSettingsPage()
        {
            // "Mount" names the property of SettingsForm.SharedUI.SelectedDevices that holds the
            // chosen mount.
            BindDeviceSelection(SettingsForm.SharedUI.SelectableDevices.Mounts, "Mount");
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            (DisplayedDevicePanel as ISettingsGui)?.GuiToSettings(modifiedSettings);
        }

        /// <summary>
        /// Mounts with no panel of their own (none, ACR, L-Mount) show none.
        /// </summary>
        protected override Control GetSettingsPanelForDevice(DeviceProfile device)
        {
            // Each call makes a fresh panel. The base page caches it per profile, so this runs at
            // most once for each mount profile.
            if (device is SimulatedMountDeviceProfile simulatedMount)
            {
                var panel = new SimulatedMountSettingsPanel();
                panel.BindSettings(simulatedMount.Settings);
                return panel;
            }
            if (device is MaestroMountDeviceProfile maestroMount)
            {
                var panel = new MaestroMountSettingsPanel();
                panel.BindSettings(maestroMount.Settings);
                return panel;
            }
            if (device is TalsaRenMountDeviceProfile talsaRenMount)
            {
                var panel = new TalsaRenMountSettingsPanel();
                panel.BindSettings(talsaRenMount.Settings);
                return panel;
            }
            // Any other profile gets null, and the page area below the list stays empty.
            return null;
        }
    }
}
