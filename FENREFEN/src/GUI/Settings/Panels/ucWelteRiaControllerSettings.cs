/*
 * Edits one controller's connection and its communication log. The constructor turns on the router
 * option of the embedded connection control. BindSettings ties the method, IP address,
 * port-forwarding flag, serial port, logging flag and log directory to their controls and fills
 * them in one pass. GuiToSettings writes them all back and marks the group for saving. The
 * restore-defaults link resets every setting bound within this control.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TalviRen;
using TalviRen.Config;
using AltaNix;
using FENREFEN.Settings.Devices.Controllers;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings of one WelteRia controller, shared by the panels of the focusers, rotators, OTA
    /// accessories and mirror covers on it: serial port or Ethernet (with port forwarding through
    /// a router), and the communication log.
    /// </summary>
    public class ucWelteRiaControllerSettings : UserControl, ISettingsGui
    {
        private WelteRiaControllerSettings _boundSettings;
        private readonly SettingsBinder _binder = new SettingsBinder();

        public ucWelteRiaControllerSettings()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this, 7);
            // Makes the connection control show its port-forwarding checkbox, which the binding to
            // UsePortForwarding below relies on.
            ucConnectionSettings.ShowRouterOption = true;
        }

        public void BindSettings(WelteRiaControllerSettings settings)
        {
            _boundSettings = settings;
            var connection = ucConnectionSettings;
            // The combo is bound with just the serial and Ethernet items, so those are the two
            // methods offered.
            _binder.Bind(settings.ConnectionMethod, connection.ComboBoxConnectionMethod, connection.ConnectionMethodSerial, connection.ConnectionMethodEthernet);
            _binder.Bind(settings.IPAddress, connection.TextBoxIPAddress, false);
            _binder.Bind(settings.UsePortForwarding, connection.CheckBoxUseMikroTik, false);
            // The serial port needs lambdas because the selector is not a plain control; the first
            // loads the value of the kind the binder asks for, the second copies the selected port
            // back.
            _binder.Bind(settings.SerialPort, connection.SerialPortSelector,
                valueType => connection.SerialPortSelector.SelectedPort = settings.SerialPort.GetValue(valueType),
                () => settings.SerialPort.Value = connection.SerialPortSelector.SelectedPort);
            _binder.Bind(settings.LogAllCommunication, checkBoxLogAllCommunication, false);
            _binder.Bind(settings.CommLogDirectory, textBoxLogDirectory, false);
            // Setting the checkbox here raises CheckedChanged only if the value differs from the
            // designer's unchecked state, and that handler then enables the directory box.
            _binder.SettingsToGui();
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            _binder.GuiToSettings();
            // A duplicate add is ignored by the HashSet, so one controller shared by several
            // device panels is saved once.
            modifiedSettings.Add(_boundSettings);
        }

        private void checkBoxLogAllCommunication_CheckedChanged(object sender, EventArgs e)
        {
            // The directory box starts disabled in the designer and follows the checkbox from then
            // on, so it is editable only while logging is on.
            textBoxLogDirectory.Enabled = checkBoxLogAllCommunication.Checked;
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // This covers every setting bound in this control: connection as well as log settings.
            SettingsBinder.ResetBoundSettingsWithinControl(this, _binder);
        }

        #region Component Designer generated code

        private ucConnectionSettings ucConnectionSettings;
        private CheckBox checkBoxLogAllCommunication;
        private Label label1;
        private TextBox textBoxLogDirectory;
        private LinkLabel linkLabelRestoreDefaults;
        private FlowLayoutPanel flowLayoutPanel;

        private void InitializeComponent()
        {
            this.ucConnectionSettings = new ucConnectionSettings { AutoSize = true, Name = "ucConnectionSettings" };
            this.checkBoxLogAllCommunication = new CheckBox { AutoSize = true, Name = "checkBoxLogAllCommunication", Text = "Log all communication" };
            this.checkBoxLogAllCommunication.CheckedChanged += new EventHandler(this.checkBoxLogAllCommunication_CheckedChanged);
            this.label1 = new Label { AutoSize = true, Name = "label1", Text = "Log directory:", Margin = new Padding(3, 6, 3, 3) };
            this.textBoxLogDirectory = new TextBox { Enabled = false, Name = "textBoxLogDirectory", Size = new Size(300, 20) };
            this.linkLabelRestoreDefaults = new LinkLabel { AutoSize = true, Name = "linkLabelRestoreDefaults", Text = "Restore defaults" };
            this.linkLabelRestoreDefaults.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            this.flowLayoutPanel = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.TopDown, Name = "flowLayoutPanel" };
            this.flowLayoutPanel.Controls.AddRange(new Control[] { this.ucConnectionSettings, this.checkBoxLogAllCommunication, this.label1, this.textBoxLogDirectory, this.linkLabelRestoreDefaults });
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.flowLayoutPanel);
            this.Name = "ucWelteRiaControllerSettings";
        }

        #endregion
    }
}
