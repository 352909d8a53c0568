/*
 * Settings page for telescope devices. It fills the device selector inherited from
 * DeviceSettingsPage with the shared list of selectable telescopes, builds a
 * TelescopeSettingsPanel for a telescope profile through the GetSettingsPanelForDevice override,
 * and forwards saving of edited values to whichever panel is currently displayed.
 */
using FENREFEN.GUI.Settings.Panels;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FENREFEN.Devices.Profiles;
namespace FENREFEN.GUI.Settings
{
    public class TelescopeSettingsPage : DeviceSettingsPage, ISettingsGui
    {
        //---------------------------------------

        #region Private fields...
        private IContainer components = null;
        #endregion

        //------------------------------------------

        #region Constructor...
        public TelescopeSettingsPage()
        {
            InitializeComponent();

            BindDeviceSelection(SettingsForm.SharedUI.SelectableDevices.Telescopes, "Telescope");
        }

        #endregion

        //------------------------------------------
        #region Public methods...

        public void GuiToSettings(HashSet<TalviRen.Config.SettingsGroup> modifiedSettings)
        {
            // The displayed panel is only typed as Control, so this check decides whether it can
            // write values back. A null panel is skipped silently, while a panel lacking
            // ISettingsGui raises a warning and saves nothing.
            if (DisplayedDevicePanel is ISettingsGui)
            {
                ((ISettingsGui)DisplayedDevicePanel).GuiToSettings(modifiedSettings);
            }
            else if (DisplayedDevicePanel != null)
            {
                TalviRen.Notification.Warning("Telescope panel '" + DisplayedDevicePanel.Name + "' doesn't implement ISettingsGui", "", null);
            }
        }

        protected override Control GetSettingsPanelForDevice(DeviceProfile device)
        {
            var telescope = device as TelescopeDeviceProfile;
            // Profiles that are not telescope profiles get null instead of a panel.
            if (telescope != null)
            {
                var telescopePanel = new TelescopeSettingsPanel();
                // Reference comparison, so only the application's own custom OTA instance counts,
                // not an equal copy.
                var isCustomOta = (telescope == App.DeviceProfiles.CustomOta);
                telescopePanel.BindSettings(telescope.Settings, isCustomOta);

                return telescopePanel;
            }

            return null;
        }

        #endregion

        //------------------------------------------

        #region Clean up...

        protected override void Dispose(bool disposing)
        {
            // The components container is released only on explicit disposal, not during
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

    }
}
