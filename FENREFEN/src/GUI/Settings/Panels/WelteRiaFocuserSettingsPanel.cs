/*
 * Hosts the settings for a focuser that runs on a shared controller. The constructor builds the
 * layout, hides the shared-with label and the homing group, and collapses the advanced groups.
 * BindSettings must run before GuiToSettings, because it creates _binder. BindSettings fills the
 * controller list, ties each control to a setting, loads the values into the controls, and reopens
 * advanced groups as needed. Changing the selected controller refills
 * panelControllerSettingsContainer with that controller's shared UI. GuiToSettings writes the
 * controls back and reports which settings groups changed.
 */
using FENREFEN.Devices.Profiles;
using TalviRen.Config;
using AltaNix;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class WelteRiaFocuserSettingsPanel : UserControl, ISettingsGui, IHasSharedUI
    {
        private SettingsBinder _binder;
        private FENREFEN.Settings.Devices.WelteRiaFocuserSettings _boundSettings;
        private Control[] _advancedControls;

        public WelteRiaFocuserSettingsPanel()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this);

            labelControllerSharedWith.Visible = false;
            groupPanelHomingSettings.Visible = false;

            // These three groups start collapsed; this array is also passed to the show-advanced
            // helpers and the button handler.
            _advancedControls = new Control[] { ucSingleAxisSettings, groupPanelBacklashSettings, groupPanelMotorPower };
            SettingsPanelHelper.HideAdvancedControls(_advancedControls);
        }

        /// <summary>
        /// Returns null when nothing is selected. Only profile objects are added to the list, so
        /// the cast holds.
        /// </summary>
        public WelteRiaControllerDeviceProfile SelectedController => (WelteRiaControllerDeviceProfile)comboBoxSelectedController.SelectedItem;

        public void BindSettings(FENREFEN.Settings.Devices.WelteRiaFocuserSettings settings)
        {
            _boundSettings = settings;

            _binder = new SettingsBinder();

            var selectedControllerItems = new[]
                {
                    App.DeviceProfiles.WelteRiaController_StandardOta,
                    App.DeviceProfiles.WelteRiaController_LargeOta,
                    App.DeviceProfiles.WelteRiaController_Base
                };
            comboBoxSelectedController.Items.AddRange(selectedControllerItems);
            // The load lambda picks the item whose ConfigID matches the stored value. If none
            // matches, FirstOrDefault returns null and the selection is cleared. The save lambda
            // writes only when a profile is selected, so an empty selection leaves ControllerID
            // unchanged.
            _binder.Bind(settings.ControllerID, comboBoxSelectedController,
                valueType => comboBoxSelectedController.SelectedItem = selectedControllerItems.FirstOrDefault(cbi =>
                    cbi.ConfigID.Equals(settings.ControllerID.GetValue(valueType))),
                () =>
                {
                    if (comboBoxSelectedController.SelectedItem is WelteRiaControllerDeviceProfile selected)
                        settings.ControllerID.Value = selected.ConfigID;
                });
            _binder.Bind(settings.OtaFunctionsOnly, checkBoxIgnoreFocuser, true);
            _binder.Bind(settings.AutoConnect, checkBoxAutoConnect);
            _binder.Bind(settings.AutoEnableMotorsOnConnect, checkBoxEnableMotors);

            ucSingleAxisSettings.BindSettings(_binder, settings.Axis);

            _binder.Bind(settings.Backlash.Enabled, checkBoxEnableBacklashCompensation, true);
            _binder.Bind(settings.Backlash.FinalApproachPositive, radioFinalApproachPositive, radioFinalApproachNegative, true);
            _binder.Bind(settings.Backlash.OvershootMicrons, numericBacklashOvershootMicrons, true);

            _binder.Bind(settings.MotorOffWhenStopped, checkBoxMotorOffWhenStopped, true);
            _binder.Bind(settings.MotorOffMaxPositionErrorCounts, numericMotorOffMaxPositionErrorCounts, true);

            // Setting the combo selection here raises SelectedIndexChanged whenever the index
            // changes. That handler calls GrabSharedUI, which fills the shared panel.
            _binder.SettingsToGui();

            // This runs after the values are loaded, so the helper sees the bound values.
            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, buttonShowAdvanced);
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            modifiedSettings.Add(_boundSettings);
            // The selected controller's settings are reported as well. With no selection, only the
            // focuser settings are added.
            if (SelectedController != null)
                modifiedSettings.Add(SelectedController.Settings);
        }

        public void GrabSharedUI()
        {
            Trace.WriteLine("Focuser GrabSharedSettingsUI");

            // The factory delegate reads SelectedController only when PopulateSharedUI invokes it.
            SharedSettingsUI.PopulateSharedUI(panelControllerSettingsContainer,
                () => SettingsForm.SharedUI.GetOrCreateWelteRiaControllerSettings(SelectedController));
        }

        private void comboBoxSelectedController_SelectedIndexChanged(object sender, EventArgs e)
        {
            GrabSharedUI();
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // All three Restore defaults links share this handler. The clicked link is passed as
            // the control that scopes the reset.
            SettingsBinder.ResetBoundSettingsWithinControl((Control)sender, _binder);
        }

        private void buttonShowAdvanced_Click(object sender, EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, buttonShowAdvanced);
        }
    }
}
