/*
 * Edits the IP address of an AcrControllerSettings group. The binder is made once with the
 * control. BindSettings adds the address binding to it and loads the text box, and GuiToSettings
 * writes the box back and reports the bound group as modified.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Config;
using AltaNix;
using FENREFEN.Settings;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings of the ACR controller, shared by the panels of the devices it drives: its IP
    /// address.
    /// </summary>
    public class ucAcrControllerSettings : UserControl, ISettingsGui
    {
        private AcrControllerSettings _boundSettings;
        /// <summary>
        /// Created with the control and never replaced; each BindSettings call adds its bindings to
        /// this same binder.
        /// </summary>
        private readonly SettingsBinder _binder = new SettingsBinder();

        public ucAcrControllerSettings()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this, 7);
        }

        public void BindSettings(AcrControllerSettings settings)
        {
            _boundSettings = settings;
            _binder.Bind(settings.IPAddress, textBoxIpAddress, false);
            _binder.SettingsToGui();
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            modifiedSettings.Add(_boundSettings);
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Passes the whole control to the reset helper as the container; the address box is
            // the only bound control inside it.
            SettingsBinder.ResetBoundSettingsWithinControl(this, _binder);
        }

        #region Component Designer generated code

        private Label label1;
        private TextBox textBoxIpAddress;
        private LinkLabel linkLabelRestoreDefaults;

        private void InitializeComponent()
        {
            this.label1 = new Label { AutoSize = true, Location = new Point(9, 8), Name = "label1", Text = "IP Address:" };
            this.textBoxIpAddress = new TextBox { Location = new Point(76, 5), Name = "textBoxIpAddress", Size = new Size(136, 20) };
            this.linkLabelRestoreDefaults = new LinkLabel { AutoSize = true, Location = new Point(297, 8), Name = "linkLabelRestoreDefaults", Text = "Restore defaults" };
            this.linkLabelRestoreDefaults.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.AddRange(new Control[] { this.label1, this.textBoxIpAddress, this.linkLabelRestoreDefaults });
            this.Name = "ucAcrControllerSettings";
            this.Size = new Size(396, 30);
        }

        #endregion
    }
}
