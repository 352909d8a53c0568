/*
 * Settings panel for a rotator. The constructor builds the layout, sets tab order, hides the
 * notes, homing and device-address sections and collapses the advanced controls. BindSettings must
 * run before GuiToSettings, because it creates the binder. It fills the controller list, ties each
 * control to a setting, pushes the stored values into the controls, then shows any advanced
 * control holding a non-default value. Picking a controller rebuilds the shared
 * controller-settings area, and GuiToSettings writes the controls back and records every settings
 * group it touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using FENREFEN.Devices.Profiles;
using FENREFEN.Settings.Devices;
using TalviRen.Config;
using AltaNix;
using TalviRen.ComboBoxItems;
using TalviRen.Hardware.Solvavo;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class WelteRiaRotatorSettingsPanel : UserControl, ISettingsGui, IHasSharedUI
    {
        // settings binder
        private SettingsBinder _binder;
        /// <summary>
        /// Kept so GuiToSettings can report the group passed to BindSettings as modified.
        /// </summary>
        private SettingsGroup _boundSettings;

        // list of controls that contain any advanced settings
        private Control[] _advancedControls;

        public WelteRiaRotatorSettingsPanel()
        {
            InitializeComponent();

            // autotab (must be called after InitializeComponent())
            AutoTabOrder.Apply(this, 7);

            labelControllerNotes.Visible = false;

            groupPanelHomingSettings.Visible = false;  // homing not yet implemented or exposed for the rotator
            groupPanelDeviceAddress.Visible = false; // Device address menu is not useful as somewhere else picks "Rotator 1" etc.

            // These stay hidden until the advanced button is clicked, or until BindSettings finds
            // one of them holding a non-default value.
            _advancedControls = new Control[]
            {
                ucSingleAxisSettings,
                groupPanelMotorPower
            };
            SettingsPanelHelper.HideAdvancedControls(_advancedControls);

            PopulateRotatorAddresses();
        }

        #region Bind Settings

        /// <summary>
        /// Null if no item is selected; both the save path and the shared-UI refresh read it.
        /// </summary>
        public WelteRiaControllerDeviceProfile SelectedController => ((WelteRiaControllerDeviceProfile)comboBoxSelectedController.SelectedItem);

        public void BindSettings(WelteRiaRotatorSettings rotatorSettings)
        {
            _binder = new SettingsBinder();
            _boundSettings = rotatorSettings;

            var selectedControllerItems = new[]
            {
                App.DeviceProfiles.WelteRiaController_StandardOta,
                App.DeviceProfiles.WelteRiaController_Base
            };
            comboBoxSelectedController.Items.AddRange(selectedControllerItems);
            // The getter selects the profile whose ConfigID equals the stored ID, or clears the
            // selection if none matches. The setter writes back only when a profile is selected,
            // so an empty selection leaves the stored ID unchanged.
            _binder.Bind(rotatorSettings.ControllerID,comboBoxSelectedController,
                x => comboBoxSelectedController.SelectedItem = selectedControllerItems.FirstOrDefault(cbi => cbi.ConfigID.Equals(rotatorSettings.ControllerID.GetValue(x))),
                () =>
                {
                    if (comboBoxSelectedController.SelectedItem is WelteRiaControllerDeviceProfile selected)
                        rotatorSettings.ControllerID.Value = selected.ConfigID;
                });

            _binder.Bind(rotatorSettings.AutoConnect, checkBoxAutoConnect, false);
            _binder.Bind(rotatorSettings.AutoEnableMotorsOnConnect, checkBoxEnableMotors, false);
            this.ucSingleAxisSettings.BindSettings(_binder, rotatorSettings.Axis);

            _binder.Bind(rotatorSettings.MotorOffWhenStopped, checkBoxMotorOffWhenStopped, true);
            _binder.Bind(rotatorSettings.MotorOffMaxPositionErrorCounts, numericMotorOffMaxPositionErrorCounts, true);

            // do a gui sync
            _binder.SettingsToGui();

            // handle advanced settings
            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, buttonShowAdvanced);
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            // The binder writes values before the groups are recorded. The HashSet ignores a group
            // that another panel has already added.
            _binder.GuiToSettings();
            modifiedSettings.Add(_boundSettings);
            // Null when the combo has no selection; then only the rotator group is recorded.
            if (SelectedController != null)
                modifiedSettings.Add(SelectedController.Settings);
        }

        #endregion

        private void PopulateRotatorAddresses()
        {
            comboBoxWelteRiaAddress.Items.Clear();
            comboBoxWelteRiaAddress.Items.AddRange(new ComboBoxItem<AuxAddress>[]
            {
                new ComboBoxItem<AuxAddress>("Rotator 1", AuxAddress.Unit52),
                new ComboBoxItem<AuxAddress>("Rotator 2", AuxAddress.Unit53),
                new ComboBoxItem<AuxAddress>("Rotator 3", AuxAddress.Unit54),
                new ComboBoxItem<AuxAddress>("Rotator 4", AuxAddress.Unit55),
            });
        }

        public void GrabSharedUI()
        {
            // The lambda reads SelectedController when it runs, so the container's content follows
            // the current combo selection.
            SharedSettingsUI.PopulateSharedUI(panelControllerSettingsContainer, () => SettingsForm.SharedUI.GetOrCreateWelteRiaControllerSettings(SelectedController));
        }


        private void comboBoxSelectedController_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This also fires when the binder's SettingsToGui sets SelectedItem to a different
            // index, so the shared area is filled during BindSettings.
            GrabSharedUI();
        }

        private void buttonShowAdvanced_Click(object sender, EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, buttonShowAdvanced);
        }

        private void linkLabelRestoreDefaults2_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Both restore-default links share this handler; the clicked link is passed as the
            // control that scopes which bound settings are reset.
            SettingsBinder.ResetBoundSettingsWithinControl(sender as Control, _binder);
        }
    }
}
