/*
 * Base for panels of devices on a WelteRia controller. A subclass's BindSettings hands its group
 * and auto-connect setting to the protected BindSettings, which makes a new binder for the check
 * box and loads it. SelectedController must be set before GuiToSettings, which saves both the
 * device group and that controller's settings. It must also be set before GrabSharedUI, which puts
 * the controller's shared settings control into the container.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FENREFEN.Devices.Profiles;
using TalviRen.Config;
using TalviRen.UserControls;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings panel for a device on a WelteRia controller (mirror cover, OTA accessory):
    /// connecting at startup, and the settings of the WelteRia
    /// controller it is on (SelectedController), which this panel saves with its own.
    /// </summary>
    public abstract class WelteRiaDeviceSettingsPanel : UserControl, ISettingsGui, IHasSharedUI
    {
        private SettingsBinder _binder;
        private SettingsGroup _boundSettings;

        protected WelteRiaDeviceSettingsPanel()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this, 7);
        }

        public WelteRiaControllerDeviceProfile SelectedController { get; set; }

        protected void BindSettings(SettingsGroup settings, Setting<bool> autoConnect)
        {
            _binder = new SettingsBinder();
            _boundSettings = settings;
            _binder.Bind(autoConnect, checkBoxAutoConnect, false);
            _binder.SettingsToGui();
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            modifiedSettings.Add(_boundSettings);
            // The controller's settings are saved from here as well; if several device panels on
            // the same controller add them, the set keeps one entry.
            modifiedSettings.Add(SelectedController.Settings);
        }

        public void GrabSharedUI()
        {
            // The lambda reads SelectedController when it is invoked, so the controller used is
            // the one set at that time, not at construction.
            SharedSettingsUI.PopulateSharedUI(panelControllerSettingsContainer,
                () => SettingsForm.SharedUI.GetOrCreateWelteRiaControllerSettings(SelectedController));
        }

        #region Component Designer generated code

        private FlowLayoutPanel flowLayoutPanel;
        private ucGroupPanel groupPanelControllerSettings;
        private Panel panelControllerSettingsContainer;
        private CheckBox checkBoxAutoConnect;

        private void InitializeComponent()
        {
            this.panelControllerSettingsContainer = new Panel { AutoSize = true, Location = new Point(3, 23), MinimumSize = new Size(200, 30), Name = "panelControllerSettingsContainer" };
            this.groupPanelControllerSettings = new ucGroupPanel { AutoSize = true, BorderColor = Color.Transparent, CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold), CaptionText = "Controller settings (WelteRia)", MinimumSize = new Size(444, 0), Name = "groupPanelControllerSettings", Padding = new Padding(3) };
            this.groupPanelControllerSettings.Controls.Add(this.panelControllerSettingsContainer);
            this.checkBoxAutoConnect = new CheckBox { AutoSize = true, Name = "checkBoxAutoConnect", Text = "Connect when FENREFEN starts" };
            this.flowLayoutPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Name = "flowLayoutPanel", WrapContents = false };
            this.flowLayoutPanel.Controls.AddRange(new Control[] { this.groupPanelControllerSettings, this.checkBoxAutoConnect });
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "WelteRiaDeviceSettingsPanel";
        }

        #endregion
    }
}
