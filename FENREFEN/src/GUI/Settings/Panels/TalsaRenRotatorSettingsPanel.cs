/*
 * Edits a rotator's settings through a settings binder. The constructor lays out the controls,
 * hides the encoder group and treats the axis settings as advanced. BindSettings links the
 * checkbox and axis fields to a new binder and loads their values. GuiToSettings writes the edited
 * values back. GrabSharedUI places the shared controller control, which the show-advanced button
 * also expands.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using FENREFEN.Settings.Devices;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class TalsaRenRotatorSettingsPanel : UserControl, ISettingsGui, IHasSharedUI
    {
        AltaNix.SettingsBinder _binder;
        TalviRen.Config.SettingsGroup _boundSettings;
        private Control[] _advancedControls;
        private ucTalsaRenControllerSettings _ucControllerSettings;

        public TalsaRenRotatorSettingsPanel()
        {
            InitializeComponent();
            AltaNix.AutoTabOrder.Apply(this, 7);
            
            _advancedControls = new Control[]
            {
                ucSingleAxisSettings
            };
            
            // The encoder group is hidden here and is not in _advancedControls.
            groupPanelEncoderInitSettings.Visible = false;
            SettingsPanelHelper.HideAdvancedControls(_advancedControls);
        }

        internal void BindSettings(TalsaRenRotatorSettings settings)
        {
            _binder = new AltaNix.SettingsBinder();
            _boundSettings = settings;
            _binder.Bind(settings.AutoEnableMotorsOnConnect, checkBoxAutoEnableMotors, false);
            ucSingleAxisSettings.BindSettings(_binder, settings.Axis);
            _binder.SettingsToGui();
            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, buttonShowAdvanced);
        }

        public void GuiToSettings(HashSet<TalviRen.Config.SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            // The settings group is reported as modified even when no value changed.
            modifiedSettings.Add(_boundSettings);
        }

        public void GrabSharedUI() {
            _ucControllerSettings = SharedSettingsUI.PopulateSharedUI(panelControllerSettingsContainer, SettingsForm.SharedUI.GetOrCreateUcTalsaRenControllerSettings);
        }

        private void buttonShowAdvanced_Click(object sender, EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, buttonShowAdvanced);
            // _ucControllerSettings stays null until GrabSharedUI has run, so that call must come
            // before this click.
            _ucControllerSettings.ShowAdvancedSettings();
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            AltaNix.SettingsBinder.ResetBoundSettingsWithinControl((Control)sender, new AltaNix.SettingsBinder[] { _binder });
        }
    }
}
