/*
 * Shows and edits one mount's settings. The constructor hides the three advanced sections.
 * GrabSharedUI places the shared controller-settings control in its container. BindSettings links
 * each setting to a control through one SettingsBinder, loads the values, and reveals advanced
 * sections holding non-default values. GuiToSettings writes the shared control and then this
 * panel's binder back, and records the changed groups. BindSettings must run before GuiToSettings,
 * and GrabSharedUI before the advanced button is clicked, because both fields are null until then.
 */
using FENREFEN.Settings.Devices.Mounts;
using TalviRen.Config;
using AltaNix;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class MaestroMountSettingsPanel : UserControl, ISettingsGui, IHasCustomStyles, IHasSharedUI
    {
        private SettingsBinder _binder;
        private SettingsGroup _boundSettings;
        private Control[] _advancedControls;

        private ucMaestroControllerSettings _ucMaestroControllerSettings;

        public MaestroMountSettingsPanel()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this, 7);

            // These sections start hidden and are shown either by the button or when they hold
            // non-default values.
            _advancedControls = new Control[]
            {
                this.ucMountMotionSettings,
                this.ucMountLimitSettings,
                this.ucEncoderUnwinderSettings,
            };

            SettingsPanelHelper.HideAdvancedControls(_advancedControls);
        }

        public void StyleControlsAfterThemeApplied()
        {

        }

        public void GrabSharedUI()
        {
            _ucMaestroControllerSettings = SharedSettingsUI
                .PopulateSharedUI(panelControllerSettingsContainer, new Func<ucMaestroControllerSettings>(SettingsForm.SharedUI.GetOrCreateUcMaestroControllerSettings));
        }

        public void BindSettings(MaestroMountSettings mountSettings)
        {
            _boundSettings = mountSettings;
            // Each call makes a new binder, so later writes go only to the most recently bound
            // settings.
            _binder = new SettingsBinder();

            _binder.Bind(mountSettings.ParkAzimuthDegs, numericParkAzimuthDegs, isChangeSettings: false);
            _binder.Bind(mountSettings.ParkAltitudeDegs, numericParkAltitudeDegs, isChangeSettings: false);
            _binder.Bind(mountSettings.AutoConnect, checkBoxAutoConnectToMount, false);
            _binder.Bind(mountSettings.AutoEnableMotorsOnConnect, checkBoxEnableMotors, false);

            ucMountMotionSettings.BindSettings(_binder, mountSettings.Axis0, mountSettings.Axis1, mountSettings.UseSameAxisMotionSettings);
            ucMountLimitSettings.BindSettings(_binder, mountSettings.Axis0, mountSettings.Axis1);
            ucEncoderUnwinderSettings.BindSettings(_binder, mountSettings.UnwinderSettings);

            // This runs after every Bind call, including the subcontrols' calls, so all controls
            // are filled before the non-default check.
            _binder.SettingsToGui();
            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, buttonShowAdvanced);
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            var sharedSettings = SettingsForm.SharedUI.GetOrCreateUcMaestroControllerSettings();
            sharedSettings.GuiToSettings(modifiedSettings);

            _binder.GuiToSettings();
            // This panel's group is added whether or not any value actually changed.
            modifiedSettings.Add(_boundSettings);
        }

        private void buttonShowAdvanced_Click(object sender, EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, buttonShowAdvanced);
            // The shared controller control also shows its advanced settings.
            _ucMaestroControllerSettings.ShowAdvancedSettings();
        }
    }
}
