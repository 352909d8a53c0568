/*
 * Edits the MaestroControllerSettings group: the IP address on top, and in a panel hidden until
 * asked for, a check box that turns on logging of all status plus the directory that log goes to.
 * BindSettings adds the three bindings to a binder made with the control and loads them.
 * GuiToSettings writes them back and reports the group. The directory box and its Browse button
 * are enabled only while the logging box is checked, and the box's CheckedChanged handler keeps
 * them in step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TalviRen;
using TalviRen.Config;
using AltaNix;
using FENREFEN.Settings;
using Ookii.Dialogs;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings of the Maestro controller, shared by the panels of the mount, focusers and
    /// rotators it drives: its IP address, and under "More options" the status log.
    /// </summary>
    public class ucMaestroControllerSettings : UserControl, ISettingsGui
    {
        private MaestroControllerSettings _boundSettings;
        private readonly SettingsBinder _binder = new SettingsBinder();

        public ucMaestroControllerSettings()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this, 7);
            // Runs before binding, while the check box is still unchecked, so the directory
            // controls start disabled.
            EnableDisableControls();
            // Advanced options start hidden; the "More options" link or ShowAdvancedSettings
            // reveals them.
            panelAdvanced.Visible = false;
        }

        public void ShowAdvancedSettings()
        {
            // One-way: nothing here hides the panel again or brings the link back.
            linkLabelAdvanced.Visible = false;
            panelAdvanced.Visible = true;
        }

        public void BindSettings(MaestroControllerSettings settings)
        {
            _boundSettings = settings;
            _binder.Bind(settings.IPAddress, textBoxIpAddress, false);
            _binder.Bind(settings.LogAllStatus, checkBoxLogAllStatus);
            _binder.Bind(settings.StatusLogDirectory, textBoxLogDirectory, false);
            // Loading a checked LogAllStatus raises CheckedChanged, which enables the directory
            // box and the Browse button to match.
            _binder.SettingsToGui();
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            modifiedSettings.Add(_boundSettings);
        }

        private void EnableDisableControls()
        {
            textBoxLogDirectory.Enabled = checkBoxLogAllStatus.Checked;
            buttonBrowse.Enabled = checkBoxLogAllStatus.Checked;
        }

        private void checkBoxLogAllStatus_CheckedChanged(object sender, EventArgs e)
        {
            EnableDisableControls();
        }

        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            using (var folderPicker = new VistaFolderBrowserDialog())
            {
                // The dialog opens at whatever FindDeepestExistingDirectory returns for the typed
                // path. Only OK replaces the text, so Cancel keeps the old directory, and the
                // using block disposes the dialog either way.
                folderPicker.InitialDirectory = PathUtil.FindDeepestExistingDirectory(textBoxLogDirectory.Text);
                if (folderPicker.ShowDialog() == DialogResult.OK)
                    textBoxLogDirectory.Text = folderPicker.SelectedPath;
            }
        }

        private void linkLabelAdvanced_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ShowAdvancedSettings();
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SettingsBinder.ResetBoundSettingsWithinControl(this, _binder);
        }

        #region Component Designer generated code

        private Label label1;
        private TextBox textBoxIpAddress;
        private LinkLabel linkLabelRestoreDefaults;
        private LinkLabel linkLabelAdvanced;
        private Panel panelAdvanced;
        private CheckBox checkBoxLogAllStatus;
        private Label label2;
        private TextBox textBoxLogDirectory;
        private Button buttonBrowse;

        private void InitializeComponent()
        {
            this.label1 = new Label { AutoSize = true, Location = new Point(9, 8), Name = "label1", Text = "IP Address:" };
            this.textBoxIpAddress = new TextBox { Location = new Point(76, 5), Name = "textBoxIpAddress", Size = new Size(136, 20) };
            this.linkLabelRestoreDefaults = new LinkLabel { AutoSize = true, Location = new Point(297, 8), Name = "linkLabelRestoreDefaults", Text = "Restore defaults" };
            this.linkLabelRestoreDefaults.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            this.linkLabelAdvanced = new LinkLabel { AutoSize = true, Location = new Point(9, 34), Name = "linkLabelAdvanced", Text = "More options" };
            this.linkLabelAdvanced.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelAdvanced_LinkClicked);
            this.checkBoxLogAllStatus = new CheckBox { AutoSize = true, Location = new Point(3, 3), Name = "checkBoxLogAllStatus", Text = "Log all status info (warning: creates a LOT of data)" };
            this.checkBoxLogAllStatus.CheckedChanged += new EventHandler(this.checkBoxLogAllStatus_CheckedChanged);
            this.label2 = new Label { AutoSize = true, Location = new Point(0, 30), Name = "label2", Text = "Directory:" };
            this.textBoxLogDirectory = new TextBox { Location = new Point(58, 27), Name = "textBoxLogDirectory", Size = new Size(233, 20) };
            this.buttonBrowse = new Button { Location = new Point(297, 25), Name = "buttonBrowse", Size = new Size(75, 23), Text = "Browse..." };
            this.buttonBrowse.Click += new EventHandler(this.buttonBrowse_Click);
            this.panelAdvanced = new Panel { Location = new Point(6, 54), Name = "panelAdvanced", Size = new Size(384, 52) };
            this.panelAdvanced.Controls.AddRange(new Control[] { this.checkBoxLogAllStatus, this.label2, this.textBoxLogDirectory, this.buttonBrowse });
            // 
            // ucMaestroControllerSettings
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.AddRange(new Control[] { this.label1, this.textBoxIpAddress, this.linkLabelRestoreDefaults, this.linkLabelAdvanced, this.panelAdvanced });
            this.Name = "ucMaestroControllerSettings";
            this.Size = new Size(396, 110);
        }

        #endregion
    }
}
