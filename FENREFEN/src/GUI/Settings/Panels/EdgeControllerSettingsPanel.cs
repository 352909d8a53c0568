/*
 * Edits an EdgeControllerSettings group with two text boxes, one for the address and one for the
 * bearer token. BindSettings builds a new binder, binds both boxes and loads their values.
 * GuiToSettings writes them back and adds the group to the caller's set, so BindSettings must have
 * run first. The restore-defaults link hands the table holding both boxes to the binder's reset
 * helper.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using FENREFEN.Settings.Devices.Controllers;
using TalviRen.Config;
using AltaNix;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings panel for the focuser behind an edge controller: the controller's address and the
    /// bearer token its HTTP API asks for.
    /// </summary>
    public class EdgeControllerSettingsPanel : UserControl, ISettingsGui
    {
        private SettingsBinder _binder;
        private SettingsGroup _boundSettings;

        public EdgeControllerSettingsPanel()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this, 7);
        }

        public void BindSettings(EdgeControllerSettings settings)
        {
            _binder = new SettingsBinder();
            _boundSettings = settings;
            _binder.Bind(settings.IPAddress, textBoxIpAddress, false);
            _binder.Bind(settings.BearerToken, textBoxBearerToken, false);
            _binder.SettingsToGui();
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            // The set is a HashSet, so if another panel has already reported this group, adding it
            // again leaves a single entry.
            modifiedSettings.Add(_boundSettings);
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SettingsBinder.ResetBoundSettingsWithinControl(tableLayoutPanel, _binder);
        }

        #region Component Designer generated code

        private TableLayoutPanel tableLayoutPanel;
        private TextBox textBoxIpAddress;
        private TextBox textBoxBearerToken;
        private LinkLabel linkLabelRestoreDefaults;

        private void InitializeComponent()
        {
            this.textBoxIpAddress = new TextBox { Name = "textBoxIpAddress", Size = new Size(136, 20) };
            this.textBoxBearerToken = new TextBox { Name = "textBoxBearerToken", Size = new Size(300, 20) };
            this.linkLabelRestoreDefaults = new LinkLabel { AutoSize = true, Name = "linkLabelRestoreDefaults", Text = "Restore defaults" };
            this.linkLabelRestoreDefaults.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            this.tableLayoutPanel = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Name = "tableLayoutPanel" };
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "IP Address:" }, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.textBoxIpAddress, 1, 0);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Bearer token:" }, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.textBoxBearerToken, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.linkLabelRestoreDefaults, 1, 2);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "EdgeControllerSettingsPanel";
        }

        #endregion
    }
}
