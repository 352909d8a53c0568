/*
 * Base of focuser panels on a shared controller. A subclass's constructor passes the controller
 * name, and its own BindSettings passes the settings group, motor flag and axis settings to the
 * protected BindSettings here. That method must run before GuiToSettings, which copies the bound
 * controls back and marks the group as modified. The controller's own settings are not bound here;
 * the subclass moves the shared control into ControllerSettingsContainer in GrabSharedUI. The axis
 * settings count as advanced and start hidden.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;
using TalviRen.UserControls;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings panel for a focuser on a shared controller (ACR, TalsaRen): the controller's
    /// settings, the motor on connecting, and (advanced) the axis.
    /// </summary>
    public abstract class ControllerFocuserSettingsPanel : UserControl, ISettingsGui, IHasSharedUI
    {
        private SettingsBinder _binder;
        private SettingsGroup _boundSettings;
        private Control[] _advancedControls;

        protected ControllerFocuserSettingsPanel(string controllerName)
        {
            InitializeComponent();
            groupPanelControllerSettings.CaptionText = "Controller settings (" + controllerName + ")";
            AutoTabOrder.Apply(this, 7);
            // Only the axis settings count as advanced; they are hidden from construction on.
            _advancedControls = new Control[] { ucSingleAxisSettings };
            SettingsPanelHelper.HideAdvancedControls(_advancedControls);
        }

        protected void BindSettings(SettingsGroup settings, Setting<bool> autoEnableMotorsOnConnect, LinearAxisSettings axis)
        {
            _binder = new SettingsBinder();
            _boundSettings = settings;
            _binder.Bind(autoEnableMotorsOnConnect, checkBoxAutoEnableMotors, false);
            ucSingleAxisSettings.BindSettings(_binder, axis);
            // The controls are filled from the settings only after every binding has been
            // registered.
            _binder.SettingsToGui();
            // The axis settings reappear if any of their values differs from its default, so a
            // non-default value is never left hidden.
            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, buttonShowAdvanced);
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            // Requires BindSettings to have run first, because _binder is null until then.
            _binder.GuiToSettings();
            // The whole group is added even when nothing changed; the set ignores a group that is
            // already in it.
            modifiedSettings.Add(_boundSettings);
        }

        public abstract void GrabSharedUI();

        protected Panel ControllerSettingsContainer => panelControllerSettingsContainer;

        private void buttonShowAdvanced_Click(object sender, EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, buttonShowAdvanced);
        }

        #region Component Designer generated code

        private FlowLayoutPanel flowLayoutPanel;
        private ucGroupPanel groupPanelControllerSettings;
        private Panel panelControllerSettingsContainer;
        private CheckBox checkBoxAutoEnableMotors;
        private ucSingleAxisSettings ucSingleAxisSettings;
        private Button buttonShowAdvanced;

        private void InitializeComponent()
        {
            this.panelControllerSettingsContainer = new Panel { AutoSize = true, Location = new Point(3, 23), MinimumSize = new Size(200, 30), Name = "panelControllerSettingsContainer" };
            this.groupPanelControllerSettings = new ucGroupPanel { AutoSize = true, BorderColor = Color.Transparent, CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold), MinimumSize = new Size(444, 0), Name = "groupPanelControllerSettings", Padding = new Padding(3) };
            this.groupPanelControllerSettings.Controls.Add(this.panelControllerSettingsContainer);
            this.checkBoxAutoEnableMotors = new CheckBox { AutoSize = true, Name = "checkBoxAutoEnableMotors", Text = "Enable motor when connecting" };
            this.ucSingleAxisSettings = new ucSingleAxisSettings { AutoSize = true, BorderColor = Color.Transparent, CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold), CaptionText = "Axis settings", LabelColumnWidth = 125F, Name = "ucSingleAxisSettings", Padding = new Padding(3), Size = new Size(444, 156), UseFocuserUnits = true };
            this.buttonShowAdvanced = new Button { Name = "buttonShowAdvanced", Size = new Size(164, 23), Text = "Show advanced options" };
            this.buttonShowAdvanced.Click += new EventHandler(this.buttonShowAdvanced_Click);
            this.flowLayoutPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Name = "flowLayoutPanel", WrapContents = false };
            this.flowLayoutPanel.Controls.AddRange(new Control[] { this.groupPanelControllerSettings, this.checkBoxAutoEnableMotors, this.ucSingleAxisSettings, this.buttonShowAdvanced });
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "ControllerFocuserSettingsPanel";
        }

        #endregion
    }
}
