/*
 * A settings page that shows the configuration panel for the selected camera profile and saves
 * through it. The constructor binds the page's device selection to the shared camera list,
 * GetSettingsPanelForDevice supplies a new panel for a given profile, and GuiToSettings hands
 * saving to whichever panel is currently displayed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TalviRen.Config;
using FENREFEN.GUI.Settings.Panels;
using FENREFEN.Devices;
using FENREFEN.Devices.Profiles;

namespace FENREFEN.GUI.Settings
{
    public class CameraSettingsPage : DeviceSettingsPage, ISettingsGui
    {
        public CameraSettingsPage() {
            InitializeComponent();

			BindDeviceSelection(SettingsForm.SharedUI.SelectableDevices.Cameras, "Camera1");
        }

        public void BindDeviceSelection(int cameraInstance) {
        }

        /// <summary>
        /// With no panel displayed nothing happens; a panel lacking ISettingsGui only raises a
        /// warning, so its edits are not written to settings.
        /// </summary>
        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings) {
            ISettingsGui gui = DisplayedDevicePanel as ISettingsGui;
            if (gui != null) {
                gui.GuiToSettings(modifiedSettings);
            }
            else if (DisplayedDevicePanel != null) {
                TalviRen.Notification.Warning("Camera panel '" + DisplayedDevicePanel.Name + "' does not implement ISettingsGui");
            }
        }


        #region DeviceSettingsPage impl

        protected override Control GetSettingsPanelForDevice(DeviceProfile device) {

            // Profiles are matched by reference against App.DeviceProfiles, and any other profile
            // gets null.
            if (device == App.DeviceProfiles.AscomCamera) {
                AscomCameraSettingsPanel panel = new AscomCameraSettingsPanel();
                // Only this panel is bound to its profile's settings before being returned.
                panel.BindSettings(App.DeviceProfiles.AscomCamera.Settings);
                return panel;
            }
            else if (device == App.DeviceProfiles.MaximCamera) {
                MaximCameraSettingsPanel panel = new MaximCameraSettingsPanel();
                return panel;
            }
            else {
                return null;
            }
        }

        #endregion

        protected override void Dispose(bool disposing) {
            // The designer container is disposed only on explicit disposal, not from a finalizer.
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion

        private System.ComponentModel.IContainer components = null;
    }
}
