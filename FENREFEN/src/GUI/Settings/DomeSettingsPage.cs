/*
 * Settings page that shows a panel for the selected dome device and hands saving on to that panel.
 * The constructor binds the page to the shared list of selectable domes. GetSettingsPanelForDevice
 * builds and binds a panel for a recognised profile. GuiToSettings passes the set of modified
 * settings groups straight to whatever panel is displayed.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FENREFEN.Devices.Profiles;
using FENREFEN.Devices.Profiles.Dome;
using FENREFEN.GUI.Settings.Panels;

namespace FENREFEN.GUI.Settings
{
    public partial class DomeSettingsPage : DeviceSettingsPage, ISettingsGui
    {
        public DomeSettingsPage()
        {
            InitializeComponent();

            BindDeviceSelection(SettingsForm.SharedUI.SelectableDevices.Domes, "Dome");
        }

        public void GuiToSettings(HashSet<TalviRen.Config.SettingsGroup> modifiedSettings)
        {
            ISettingsGui gui = DisplayedDevicePanel as ISettingsGui;

            // A displayed panel that cannot write its values only raises a warning and writes
            // nothing. When no panel is displayed, the call does nothing at all.
            if (gui != null)
            {
                gui.GuiToSettings(modifiedSettings);
            }
            else if (DisplayedDevicePanel != null)
            {
                TalviRen.Notification.Warning($"Dome panel '{DisplayedDevicePanel.Name}' does not implement ISettingsGui");
            }
        }

        /// <summary>
        /// Only TalsaRen dome profiles get a panel; any other profile yields null, so no panel is
        /// shown.
        /// </summary>
        protected override Control GetSettingsPanelForDevice(DeviceProfile device)
        {
            var dome = device as TalsaRenDomeDeviceProfile;
            if (dome != null)
            {
                var panel = new TalsaRenDomeSettingsPanel();
                panel.BindSettings(dome.Settings);
                return panel;
            }

            return null;
        }
    }
}
