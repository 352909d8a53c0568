/*
 * Edits one mount settings group through a panel of controls. BindSettings stores the group, links
 * its values to the panel's own controls and to the embedded motion, limit and encoder sections
 * through one SettingsBinder, loads the values into the controls, and lets a helper decide which
 * advanced sections to show. GuiToSettings needs BindSettings to have run first: it has the shared
 * controller-settings UI write its values, then writes this panel's values and records the group
 * as modified. GrabSharedUI places the shared controller-settings control into this panel's
 * container.
 */
using FENREFEN.Settings.Devices.Mounts;
using System.Collections.Generic;
using System.Windows.Forms;
using TalviRen.UserControls;
using FENREFEN.Settings;
using TalviRen.Config;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class TalsaRenMountSettingsPanel : UserControl, ISettingsGui, IHasCustomStyles, IHasSharedUI
    {
        /// <summary>
        /// The three sections treated as advanced; this same array is hidden at construction,
        /// revealed on the button click and checked after binding.
        /// </summary>
        private Control[] _advancedControls;
        private SettingsBinder _binder;
        private SettingsGroup _boundSettings;
        
        public TalsaRenMountSettingsPanel()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this, 7);

            _advancedControls = new Control[]
            {
                this.ucMountMotionSettings, 
                this.ucMountLimitSettings,
                this.ucEncoderUnwinderSettings,
            };

            SettingsPanelHelper.HideAdvancedControls(_advancedControls);

            // Stays hidden until the advanced button is clicked with Ctrl held.
            this.ucExperimental.Visible = false;
        }

        public void StyleControlsAfterThemeApplied()
        {
            // Nothing yet
        }

        public void BindSettings(TalsaRenMountSettings mountSettings)
        {
            _boundSettings = mountSettings;
            // Each call creates a new binder, and GuiToSettings uses only the latest one.
            _binder = new SettingsBinder();
            
            // Bind mount options
            _binder.Bind(mountSettings.ParkAzimuthDegs, this.numericParkAzimuthDegs);
            _binder.Bind(mountSettings.ParkAltitudeDegs, this.numericParkAltitudeDegs);
            
            // Bind startup
            _binder.Bind(mountSettings.AutoConnect, this.checkBoxAutoConnectToMount);
            _binder.Bind(mountSettings.AutoEnableMotorsOnConnect, this.checkBoxEnableMotors);

            // Bind motion settings
            this.ucMountMotionSettings.BindSettings(_binder, mountSettings.Axis0, mountSettings.Axis1, mountSettings.UseSameAxisMotionSettings);
            
            // Bind limit settings
            this.ucMountLimitSettings.BindSettings(_binder, mountSettings.Axis0, mountSettings.Axis1);

            // Bind encoder unwinder settings
            this.ucEncoderUnwinderSettings.BindSettings(_binder, mountSettings.UnwinderSettings);

            _binder.Bind(mountSettings.UseMultiGoto, this.checkBoxUseMultiGoto, true);
            _binder.Bind(mountSettings.UseProfiledPathFollowing, this.checkBoxSendTrajectories, true);

            // Runs after every Bind, including those made inside the section controls, so all
            // controls are filled before the advanced check that follows.
            _binder.SettingsToGui();

            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, this.buttonShowAdvanced);
        }

        /// <summary>
        /// Uses _binder and _boundSettings, so BindSettings must have been called first.
        /// </summary>
        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            // Get the controller settings UI for this mount type
            var controllerUI = SettingsForm.SharedUI.GetOrCreateUcTalsaRenControllerSettings();
            controllerUI.GuiToSettings(modifiedSettings);

            _binder.GuiToSettings();
            // Adding the same group more than once leaves the set unchanged.
            modifiedSettings.Add(_boundSettings);
        }

        public void GrabSharedUI()
        {
            SharedSettingsUI.PopulateSharedUI(this.panelControllerSettingsContainer,
                SettingsForm.SharedUI.GetOrCreateUcTalsaRenControllerSettings);
        }

        private void buttonShowAdvanced_Click(object sender, System.EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, this.buttonShowAdvanced);

            // Get the controller settings UI for this mount type
            var controllerUI = SettingsForm.SharedUI.GetOrCreateUcTalsaRenControllerSettings();
            controllerUI.ShowAdvancedSettings();

            // Experimental options are only revealed with Ctrl held down
            if (Control.ModifierKeys == Keys.Control)
            {
                // The check uses exact equality, so Ctrl together with Shift or Alt does not
                // reveal this group.
                this.ucExperimental.Visible = true;
            }
        }
    }
}
