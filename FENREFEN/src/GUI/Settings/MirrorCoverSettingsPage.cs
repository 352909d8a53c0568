/*
 * Settings page for mirror covers, built the same way as the dome page. It binds to the shared
 * list of selectable mirror covers and builds a panel for a recognised profile. It then hands
 * GuiToSettings on to the displayed panel.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using FENREFEN.Devices.Profiles;
using FENREFEN.Devices.Profiles.Dome;
using FENREFEN.GUI.Settings.Panels;

namespace FENREFEN.GUI.Settings
{
    public partial class MirrorCoverSettingsPage : DeviceSettingsPage, ISettingsGui
    {
        public MirrorCoverSettingsPage()
        {
            InitializeComponent();

            BindDeviceSelection(SettingsForm.SharedUI.SelectableDevices.MirrorCovers, "MirrorCover");
        }

        public void GuiToSettings(HashSet<TalviRen.Config.SettingsGroup> modifiedSettings)
        {
            ISettingsGui gui = DisplayedDevicePanel as ISettingsGui;

            // The caller's set of modified groups is passed through unchanged. A displayed panel
            // without ISettingsGui only triggers a warning and writes nothing.
            if (gui != null)
            {
                gui.GuiToSettings(modifiedSettings);
            }
            else if (DisplayedDevicePanel != null)
            {
                TalviRen.Notification.Warning($"Panel '{DisplayedDevicePanel.Name}' does not implement ISettingsGui");
            }
        }

        /// <summary>
        /// Only WelteRia mirror-cover profiles get a panel; any other profile yields null.
        /// </summary>
        protected override Control GetSettingsPanelForDevice(DeviceProfile device)
        {
            var profile = device as WelteRiaMirrorCoverDeviceProfile;
            if (profile != null)
            {
                var panel = new WelteRiaMirrorCoverSettingsPanel();
                panel.BindSettings(profile.Settings);
                // Unlike the dome panel, this one also receives the profile's controller profile,
                // which BindSettings does not pass.
                panel.SelectedController = profile.ControllerProfile;
                return panel;
            }
            else
            {
                return null;
            }
        }
    }
}
