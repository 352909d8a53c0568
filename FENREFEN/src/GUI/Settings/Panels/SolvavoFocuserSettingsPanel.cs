/*
 * Edits a focuser settings group through a WinForms panel laid out by InitializeComponent. The
 * constructor hides the backlash group and the advanced groups. BindSettings must run before
 * GuiToSettings or the restore-defaults links, because it creates the binder they use and loads
 * the values into the controls. GrabSharedUI fills the controller container with shared controller
 * settings for SelectedController, and GuiToSettings reports that controller's settings as
 * modified too.
 */
using System.Diagnostics;
using FENREFEN.Devices.Profiles;

namespace FENREFEN.GUI.Settings.Panels
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using TalviRen.Config;
    using AltaNix;

    using FENREFEN.Settings.Devices;

    /// <summary>
    /// Settings panel for the SOLVAVO-based focuser
    /// </summary>
    public partial class SolvavoFocuserSettingsPanel : UserControl, ISettingsGui, IHasSharedUI
    {
        public SolvavoFocuserSettingsPanel()
        {
            this.InitializeComponent();

            // Runs after InitializeComponent so that every control it orders already exists.
            AutoTabOrder.Apply(this, 7);

            this.groupPanelBacklashSettings.Visible = false;

            _advancedControls = new Control[]
                                    {
                                        this.ucSingleAxisSettings,
                                        this.groupPanelHomingSettings,
                                    };

            SettingsPanelHelper.HideAdvancedControls(_advancedControls);

            // Sets the target field's first enabled state from the checkbox; later changes come
            // through the CheckedChanged handler.
            EnableDisableHomingTarget();
        }

        public SolvavoControllerDeviceProfile SelectedController { get; set; }

        public void BindSettings(SolvavoFocuserSettings settings)
        {
            _boundSettings = settings;

            // A new binder on each call, so binding again replaces the panel's earlier bindings.
            _binder = new SettingsBinder();

            _binder.Bind(settings.AutoConnect, this.checkBoxAutoConnect, false);

            this.ucSingleAxisSettings.BindSettings(_binder, settings.Axis);

            _binder.Bind(settings.HomingVelocityMicronsPerSecond, this.numericHomingVelocityMicronsPerSec, true);
            _binder.Bind(settings.AfterHomingMoveToTarget, this.checkBoxHomingMoveToFinalTarget, true);
            _binder.Bind(settings.AfterHomingTargetMicrons, this.numericHomingFinalTargetMicrons, true);

            // Controls get the loaded values before the advanced groups are checked for
            // non-default values.
            _binder.SettingsToGui();
            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, this.buttonShowAdvanced);
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();

            modifiedSettings.Add(_boundSettings);
            // SelectedController must be set before this runs, because its settings are added
            // beside the focuser's own.
            modifiedSettings.Add(SelectedController.Settings);
        }

        public void GrabSharedUI()
        {
            Trace.WriteLine("Focuser GrabSharedSettingsUI");
            SharedSettingsUI.PopulateSharedUI(panelControllerSettingsContainer, () => SettingsForm.SharedUI.GetOrCreateSolvavoControllerSettings(SelectedController));
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Both restore-defaults links share this handler, and the clicked link is the control
            // that scopes the reset.
            SettingsBinder.ResetBoundSettingsWithinControl(sender as Control, _binder);
        }

        /// <summary>
        /// Enable or disable the target control based on the state of the enable checkbox
        /// </summary>
        private void EnableDisableHomingTarget()
        {
            this.numericHomingFinalTargetMicrons.Enabled = this.checkBoxHomingMoveToFinalTarget.Checked;
        }
        
        private void buttonShowAdvanced_Click(object sender, EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, this.buttonShowAdvanced);
        }

        private void checkBoxHomingMoveToFinalTarget_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableHomingTarget();
        }

        private SettingsBinder _binder;
        private SolvavoFocuserSettings _boundSettings;
        private Control[] _advancedControls;
    }
}
