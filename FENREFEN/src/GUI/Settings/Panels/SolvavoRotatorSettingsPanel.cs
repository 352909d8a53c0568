/*
 * Binds a rotator settings group to this panel's checkboxes, numeric fields and axis settings
 * control, and copies edits back. BindSettings must run before GuiToSettings, because it creates
 * the binder and stores the group that GuiToSettings later reports as modified, along with the
 * selected controller's settings. GrabSharedUI fills the controller container with a shared
 * controller settings control obtained through a factory lambda. The axis and homing sections
 * start hidden, and the button reveals them.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.Devices.Profiles;
using FENREFEN.Settings.Devices;
using TalviRen.Config;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class SolvavoRotatorSettingsPanel : UserControl, ISettingsGui, IHasSharedUI
    {
        public SolvavoRotatorSettingsPanel()
        {
            InitializeComponent();

            // Apply auto tab order recursively to all child controls
            AutoTabOrder.Apply(this, 7);

            // These two sections are the ones hidden here, revealed by the button, and passed to
            // the helper after binding.
            _advancedControls = new Control[] {
                    ucSingleAxisSettings,
                    groupPanelHomingSettings
                };

            // Collapse all advanced controls
            SettingsPanelHelper.HideAdvancedControls(_advancedControls);
        }

        public SolvavoControllerDeviceProfile SelectedController { get; set; }

        public void BindSettings(SolvavoRotatorSettings settings)
        {
            _binder = new SettingsBinder();

            _boundSettings = settings;

            // The cast picks the bool binding overload. This binding passes false as its last
            // argument, while the homing bindings pass true.
            _binder.Bind((ISettingsValue<bool>)settings.AutoConnect, checkBoxAutoConnect, false);

            this.ucSingleAxisSettings.BindSettings(_binder, settings.Axis);
            _binder.Bind(settings.HomingVelocityDegreesPerSecond, (NumericUpDown)numericHomingVelocityDegsPerSec, true);
            _binder.Bind(settings.AfterHomingMoveToTarget, checkBoxHomingMoveToFinalTarget, true);
            _binder.Bind(settings.AfterHomingTargetDegrees, (NumericUpDown)numericHomingFinalTargetDegs, true);

            // Copy settings into the GUI fields
            _binder.SettingsToGui();

            // Called after SettingsToGui so the helper sees the controls holding the loaded
            // values.
            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, buttonShowAdvanced);
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            // Copy data back to our connected Settings instances
            _binder.GuiToSettings();

            modifiedSettings.Add(_boundSettings);
            // SelectedController must be set before this runs, since its Settings is read here.
            modifiedSettings.Add(SelectedController.Settings);
        }

        public void GrabSharedUI()
        {
            SharedSettingsUI.PopulateSharedUI<ucSolvavoControllerSettings>(panelControllerSettingsContainer, 
                () => SettingsForm.SharedUI.GetOrCreateSolvavoControllerSettings(SelectedController));
        }

        private void buttonShowAdvanced_Click(object sender, EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, buttonShowAdvanced);
        }

        private void linkLabelRestoreDefaults2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SettingsBinder.ResetBoundSettingsWithinControl((Control)sender, new[] { _binder });
        }

        #region Private Data Members
        private SettingsBinder _binder;
        private SettingsGroup _boundSettings;
        private Control[] _advancedControls;
        #endregion
    }
}
