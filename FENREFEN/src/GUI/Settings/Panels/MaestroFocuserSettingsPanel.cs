/*
 * Builds the settings panel for a Maestro-driven focuser and copies values between a
 * MaestroFocuserSettings object and its controls. BindSettings creates a SettingsBinder that links
 * the auto-enable checkbox and the single-axis control to the settings, fills the controls, and
 * reveals advanced controls that hold non-default values. GuiToSettings writes the edits back and
 * adds the bound group to the caller's set of groups to save. GrabSharedUI swaps the placeholder
 * container's content for the controller-settings control shared with other panels, which the
 * advanced button then also expands.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FENREFEN.Settings.Devices;
using TalviRen.Config;
using TalviRen.UserControls;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings panel for Maestro-based focuser
    /// </summary>
    public class MaestroFocuserSettingsPanel : UserControl, ISettingsGui, IHasSharedUI
    {
        private SettingsBinder _binder;
        /// <summary>
        /// Kept so GuiToSettings can report which group changed.
        /// </summary>
        private SettingsGroup _boundSettings;
        /// <summary>
        /// Controls hidden until the user asks for advanced options or they hold a non-default
        /// value.
        /// </summary>
        private Control[] _advancedControls;

        private ucMaestroControllerSettings _ucControllerSettings;

        private TableLayoutPanel tableLayoutPanel1;
        private ucGroupPanel groupPanelControllerSettings;
        private TableLayoutPanel tableLayoutPanel2;
        private Panel panelControllerSettingsContainer;
        private Label labelControllerSettingsPlaceholder;
        private ucGroupPanel ucGroupPanel1;
        private CheckBox checkBoxAutoEnableMotors;
        private Button buttonShowAdvanced;
        private ucSingleAxisSettings ucSingleAxisSettings;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public MaestroFocuserSettingsPanel()
        {
            // Must run first, since the array below reads ucSingleAxisSettings, which is null
            // until InitializeComponent creates it.
            InitializeComponent();

            AutoTabOrder.Apply(this, 7);

            _advancedControls = new Control[]
            {
                ucSingleAxisSettings,
            };

            SettingsPanelHelper.HideAdvancedControls(_advancedControls);
        }

        /// <summary>
        /// Bind settings
        /// </summary>
        /// <param name="settings"></param>
        internal void BindSettings(MaestroFocuserSettings settings)
        {
            // A fresh binder per call, so any earlier bindings are dropped.
            _binder = new SettingsBinder();
            _boundSettings = settings;

            _binder.Bind(settings.AutoEnableMotorsOnConnect, checkBoxAutoEnableMotors, false);
            ucSingleAxisSettings.BindSettings(_binder, settings.Axis);

            // Populate GUI with current settings
            _binder.SettingsToGui();

            // Runs after SettingsToGui, once every control is bound.
            SettingsPanelHelper.ShowAdvancedControlsWithNonDefaultValues(_advancedControls, _binder, buttonShowAdvanced);
        }

        /// <summary>
        /// Update bound settings from GUI
        /// </summary>
        /// <param name="modifiedSettings"></param>
        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            // Update bound settings with edited values
            _binder.GuiToSettings();

            // To save, must add StandaloneSettings which own the bound settings to modifiedSettings.  We are told
            // about these before GuiToSettings() is called.
            modifiedSettings.Add(_boundSettings);
        }

        /// <summary>
        /// Grab controller settings tab
        /// </summary>
        public void GrabSharedUI()
        {
            // Must run before buttonShowAdvanced_Click, which calls into _ucControllerSettings.
            _ucControllerSettings = SharedSettingsUI.PopulateSharedUI(panelControllerSettingsContainer,
                SettingsForm.SharedUI.GetOrCreateUcMaestroControllerSettings);
        }

        /// <summary>
        /// Expands this panel's advanced controls and the shared controller control together.
        /// </summary>
        private void buttonShowAdvanced_Click(object sender, EventArgs e)
        {
            SettingsPanelHelper.ShowAdvancedControls(_advancedControls, buttonShowAdvanced);
            _ucControllerSettings.ShowAdvancedSettings();
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Resets only the settings bound to controls within the clicked control.
            SettingsBinder.ResetBoundSettingsWithinControl((Control)sender, new[] { _binder });
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended while children are added and resumed afterwards, so the panel is
        /// laid out once.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            buttonShowAdvanced = new Button();
            ucGroupPanel1 = new ucGroupPanel();
            checkBoxAutoEnableMotors = new CheckBox();
            groupPanelControllerSettings = new ucGroupPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            panelControllerSettingsContainer = new Panel();
            labelControllerSettingsPlaceholder = new Label();
            ucSingleAxisSettings = new ucSingleAxisSettings();
            tableLayoutPanel1.SuspendLayout();
            ucGroupPanel1.SuspendLayout();
            groupPanelControllerSettings.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            panelControllerSettingsContainer.SuspendLayout();
            SuspendLayout();
            //
            // tableLayoutPanel1
            //
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            tableLayoutPanel1.Controls.Add(buttonShowAdvanced, 0, 3);
            tableLayoutPanel1.Controls.Add(ucGroupPanel1, 0, 1);
            tableLayoutPanel1.Controls.Add(groupPanelControllerSettings, 0, 0);
            tableLayoutPanel1.Controls.Add(ucSingleAxisSettings, 0, 2);
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.MinimumSize = new Size(450, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 4;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableLayoutPanel1.Size = new Size(450, 336);
            tableLayoutPanel1.TabIndex = 51;
            //
            // buttonShowAdvanced
            //
            buttonShowAdvanced.Location = new Point(3, 310);
            buttonShowAdvanced.Name = "buttonShowAdvanced";
            buttonShowAdvanced.Size = new Size(164, 23);
            buttonShowAdvanced.TabIndex = 47;
            buttonShowAdvanced.Text = "Show advanced options";
            buttonShowAdvanced.UseVisualStyleBackColor = true;
            buttonShowAdvanced.Click += new EventHandler(buttonShowAdvanced_Click);
            //
            // ucGroupPanel1
            //
            ucGroupPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ucGroupPanel1.AutoSize = true;
            ucGroupPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ucGroupPanel1.BorderColor = Color.Transparent;
            ucGroupPanel1.CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ucGroupPanel1.CaptionText = "Startup";
            ucGroupPanel1.Controls.Add(checkBoxAutoEnableMotors);
            ucGroupPanel1.IsCollapsible = true;
            ucGroupPanel1.Location = new Point(3, 91);
            ucGroupPanel1.MinimumSize = new Size(387, 0);
            ucGroupPanel1.Name = "ucGroupPanel1";
            ucGroupPanel1.Padding = new Padding(3);
            ucGroupPanel1.Size = new Size(444, 51);
            ucGroupPanel1.TabIndex = 46;
            //
            // checkBoxAutoEnableMotors
            //
            checkBoxAutoEnableMotors.AutoSize = true;
            checkBoxAutoEnableMotors.Location = new Point(6, 28);
            checkBoxAutoEnableMotors.Name = "checkBoxAutoEnableMotors";
            checkBoxAutoEnableMotors.Size = new Size(173, 17);
            checkBoxAutoEnableMotors.TabIndex = 44;
            checkBoxAutoEnableMotors.Text = "Enable motor when connecting";
            checkBoxAutoEnableMotors.UseVisualStyleBackColor = true;
            //
            // groupPanelControllerSettings
            //
            groupPanelControllerSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupPanelControllerSettings.AutoSize = true;
            groupPanelControllerSettings.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            groupPanelControllerSettings.BorderColor = Color.Transparent;
            groupPanelControllerSettings.CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            groupPanelControllerSettings.CaptionText = "Controller settings (Maestro)";
            groupPanelControllerSettings.CaptionUnderlineWidth = 2;
            groupPanelControllerSettings.Controls.Add(tableLayoutPanel2);
            groupPanelControllerSettings.IsCollapsible = true;
            groupPanelControllerSettings.Location = new Point(3, 3);
            groupPanelControllerSettings.MinimumSize = new Size(387, 0);
            groupPanelControllerSettings.Name = "groupPanelControllerSettings";
            groupPanelControllerSettings.Padding = new Padding(3);
            groupPanelControllerSettings.Size = new Size(444, 82);
            groupPanelControllerSettings.TabIndex = 45;
            //
            // tableLayoutPanel2
            //
            tableLayoutPanel2.AutoSize = true;
            tableLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableLayoutPanel2.ColumnCount = 1;
            tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel2.Controls.Add(panelControllerSettingsContainer, 0, 0);
            tableLayoutPanel2.Location = new Point(0, 23);
            tableLayoutPanel2.Margin = new Padding(0);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            tableLayoutPanel2.RowCount = 1;
            tableLayoutPanel2.RowStyles.Add(new RowStyle());
            tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 56F));
            tableLayoutPanel2.Size = new Size(206, 56);
            tableLayoutPanel2.TabIndex = 52;
            //
            // panelControllerSettingsContainer
            //
            panelControllerSettingsContainer.AutoSize = true;
            panelControllerSettingsContainer.Controls.Add(labelControllerSettingsPlaceholder);
            panelControllerSettingsContainer.Location = new Point(3, 3);
            panelControllerSettingsContainer.MinimumSize = new Size(200, 50);
            panelControllerSettingsContainer.Name = "panelControllerSettingsContainer";
            panelControllerSettingsContainer.Size = new Size(200, 50);
            panelControllerSettingsContainer.TabIndex = 54;
            //
            // labelControllerSettingsPlaceholder
            //
            labelControllerSettingsPlaceholder.AutoSize = true;
            labelControllerSettingsPlaceholder.BorderStyle = BorderStyle.FixedSingle;
            labelControllerSettingsPlaceholder.Location = new Point(3, 3);
            labelControllerSettingsPlaceholder.Margin = new Padding(3);
            labelControllerSettingsPlaceholder.Name = "labelControllerSettingsPlaceholder";
            labelControllerSettingsPlaceholder.Size = new Size(172, 28);
            labelControllerSettingsPlaceholder.TabIndex = 51;
            labelControllerSettingsPlaceholder.Text = "This content will get replaced with \r\nthe shared controller settings";
            //
            // ucSingleAxisSettings
            //
            ucSingleAxisSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ucSingleAxisSettings.AutoSize = true;
            ucSingleAxisSettings.BorderColor = Color.Transparent;
            ucSingleAxisSettings.CaptionFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold, GraphicsUnit.Point, 0);
            ucSingleAxisSettings.CaptionText = "Axis settings";
            ucSingleAxisSettings.IsCollapsible = true;
            ucSingleAxisSettings.LabelColumnWidth = 125F;
            ucSingleAxisSettings.Location = new Point(3, 148);
            ucSingleAxisSettings.Name = "ucSingleAxisSettings";
            ucSingleAxisSettings.Padding = new Padding(3);
            ucSingleAxisSettings.ShowScaleFactor = true;
            ucSingleAxisSettings.Size = new Size(444, 156);
            ucSingleAxisSettings.TabIndex = 48;
            ucSingleAxisSettings.UseFocuserUnits = true;
            //
            // MaestroFocuserSettingsPanel
            //
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            Controls.Add(tableLayoutPanel1);
            Name = "MaestroFocuserSettingsPanel";
            Size = new Size(450, 336);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ucGroupPanel1.ResumeLayout(false);
            ucGroupPanel1.PerformLayout();
            groupPanelControllerSettings.ResumeLayout(false);
            groupPanelControllerSettings.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            panelControllerSettingsContainer.ResumeLayout(false);
            panelControllerSettingsContainer.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
