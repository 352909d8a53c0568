/*
 * Edits a dome settings object in a settings panel: three startup checkboxes and a motion
 * subcontrol are bound to it through one binder, and a shared controller-settings control is
 * hosted in a container panel. BindSettings must run before GuiToSettings, because it creates the
 * binder and stores the settings object. GuiToSettings saves the shared controller UI first, then
 * this panel's binder.
 */
using System;
using FENREFEN.Settings.Devices.Dome;
using TalviRen.Config;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class TalsaRenDomeSettingsPanel : System.Windows.Forms.UserControl, ISettingsGui, IHasCustomStyles, IHasSharedUI
    {
        public TalsaRenDomeSettingsPanel()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this);

            // Empty, so the hide and show helper calls have no controls of this panel to act on.
            _advancedControls = new System.Windows.Forms.Control[]{
                };

            SettingsPanelHelper.HideAdvancedControls(_advancedControls);
        }

        public void BindSettings(TalsaRenDomeSettings domeSettings)
        {
            _boundSettings = domeSettings;
            // A new binder on each call drops the bindings of any earlier settings object.
            _binder = new SettingsBinder();

            _binder.Bind(domeSettings.AutoConnect, checkBoxAutoConnectToDome);
            _binder.Bind(domeSettings.AutoEnableMotorsOnConnect, checkBoxEnableMotors);
            _binder.Bind(domeSettings.AutoFollowMountOnConnect, checkBoxFollowMount);

            ucDomeMotionSettings.BindSettings(_binder,
                domeSettings.RotationAxis,
                domeSettings.ShutterAxis,
                domeSettings.WindowAxis);

            // This runs after every Bind, including the motion subcontrol's, so all bound controls
            // show the stored values.
            _binder.SettingsToGui();

            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, buttonShowAdvanced);
        }

        public void GrabSharedUI()
        {
            SharedSettingsUI.PopulateSharedUI<ucTalsaRenControllerSettings>(panelControllerSettingsContainer, SettingsForm.SharedUI.GetOrCreateUcTalsaRenControllerSettings);
        }

        public void GuiToSettings(System.Collections.Generic.HashSet<SettingsGroup> modifiedSettings)
        {
            var sharedControllerUI = SettingsForm.SharedUI.GetOrCreateUcTalsaRenControllerSettings();
            sharedControllerUI.GuiToSettings(modifiedSettings);

            _binder.GuiToSettings();
            // Because modifiedSettings is a HashSet, adding the same settings object again keeps
            // one entry.
            modifiedSettings.Add(_boundSettings);
        }

        public void StyleControlsAfterThemeApplied()
        {
        }

        private void buttonShowAdvanced_Click(object sender, EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, buttonShowAdvanced);

            var sharedControllerUI = SettingsForm.SharedUI.GetOrCreateUcTalsaRenControllerSettings();
            sharedControllerUI.ShowAdvancedSettings();
        }

    }
}
