/*
 * A settings panel where the user picks how to connect (USB autodetect, serial or Ethernet), and
 * only the input rows for that choice are shown. The constructor loads the three item fields into
 * the combo box and then calls ShowHideControls. That method rebuilds the visibility of every row
 * from the current selection and four Show/Enable flags. Each flag setter and each selection
 * change calls it again, so the panel always reflects the most recent change. The owner reads and
 * writes the actual values through the exposed controls. The link labels start external tools and
 * report launch failures in an error dialog.
 */
using FENREFEN.Settings;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using TalviRen;
using TalviRen.ComboBoxItems;
using TalviRen.UserControls;
using AltaNix;
using AltaNix.Forms;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// This is the connection settings panel. A row for a connection method shows only when the
    /// selected combo item is one of this instance's three item fields. Optional rows are further
    /// gated by the Show/Enable flags.
    /// </summary>
    public class ucConnectionSettings : UserControl
    {
        /// <summary>
        /// These three instances are what the visibility checks compare against. The USB autodetect
        /// item matches none of the row checks, so selecting it leaves only the method row visible.
        /// The fields are public and not readonly, so replacing one after the combo is filled means
        /// the listed item no longer matches.
        /// </summary>
        public ComboBoxItem<ConnectionMethod> ConnectionMethodUSBAutodetect = new ComboBoxItem<ConnectionMethod>("USB (Autodetect)", ConnectionMethod.USBAutodetect);
        public ComboBoxItem<ConnectionMethod> ConnectionMethodSerial = new ComboBoxItem<ConnectionMethod>("USB-to-Serial", ConnectionMethod.Serial);
        public ComboBoxItem<ConnectionMethod> ConnectionMethodEthernet = new ComboBoxItem<ConnectionMethod>("Ethernet", ConnectionMethod.Ethernet);

        public ucConnectionSettings()
        {
            InitializeComponent();
            AutoTabOrder.Apply(this, 7);
            // This runs before ShowHideControls so the placeholder items from InitializeComponent
            // are already gone. With nothing selected yet, only the method row and platform links
            // are affected.
            SetAvailableConnectionMethods(ConnectionMethodUSBAutodetect, ConnectionMethodSerial, ConnectionMethodEthernet);
            // ShowHideControls sets these same two links from Platform.IsWindows again, so this
            // block is repeated by the call below.
            if (!Platform.IsWindows) {
                linkLabelDeviceManager.Visible = false;
                linkLabelNetworkAdapterSettings.Visible = false;
            }

            // Small information icon in the warning box
            pictureBoxWarning.Image = SystemIcons.Information.ToBitmap();

            // Every flag is still false and nothing is selected at this point. The designer
            // creates the row panels visible, and this refresh hides every method-specific row and
            // the warning panel.
            ShowHideControls();
        }

        private bool _showSerialPort2 = false;
        /// <summary>
        /// Setting this refreshes the panel at once. The second port row also requires the Serial
        /// method to be selected.
        /// </summary>
        public bool ShowSerialPort2
        {
            get { return _showSerialPort2; }
            // Setting the same value again still runs the full refresh, including the file check
            // when the warning is visible.
            set { _showSerialPort2 = value; ShowHideControls(); }
        }

        /// <summary>
        /// Changes only the label text. It does not refresh the panel or affect whether the row is
        /// visible.
        /// </summary>
        public string SerialPort1Label
        {
            get { return labelPort1.Text; }
            set { labelPort1.Text = value; }
        }

        public string SerialPort2Label
        {
            get { return labelPort2.Text; }
            set { labelPort2.Text = value; }
        }

        private bool _showNetworkPort = false;
        /// <summary>
        /// Setting this refreshes the panel at once. The port row appears only for Ethernet.
        /// </summary>
        public bool ShowNetworkPort
        {
            get { return _showNetworkPort; }
            set { _showNetworkPort = value; ShowHideControls(); }
        }

        private bool _showRouterOption = false;
        /// <summary>
        /// Setting this refreshes the panel at once. The router checkbox appears only for Ethernet.
        /// </summary>
        public bool ShowRouterOption
        {
            get { return _showRouterOption; }
            set { _showRouterOption = value; ShowHideControls(); }
        }

        private bool _enableEthernetWarning = false;
        /// <summary>
        /// Setting this refreshes the panel at once. The warning appears only while the IP address
        /// row is visible.
        /// </summary>
        public bool EnableEthernetWarning
        {
            get
            {
                return _enableEthernetWarning;
            }
            set
            {
                _enableEthernetWarning = value;
                ShowHideControls();
            }
        }

        /// <summary>
        /// These expose the inner controls so the owner can read and write values directly. This
        /// panel does not hold the settings itself.
        /// </summary>
        public ComboBox ComboBoxConnectionMethod => comboBoxConnectionMethod;
        /// <summary>
        /// Hidden rows keep their contents. Switching from Ethernet to Serial and back leaves the
        /// IP address and port values unchanged.
        /// </summary>
        public TextBox TextBoxIPAddress => textBoxIPAddress;
        public ucComPortSelector SerialPortSelector => serialPortSelector;
        public ucComPortSelector SerialPortSelector2 => serialPortSelector2;
        /// <summary>
        /// The field is declared as the library's up-down control but is returned here under the
        /// NumericUpDown type, so callers get only that API.
        /// </summary>
        public NumericUpDown NumericNetworkPort => numericNetworkPort;
        public CheckBox CheckBoxUseMikroTik => checkBoxUseMikrotik;

        public void SetAvailableConnectionMethods(params ComboBoxItem<ConnectionMethod>[] methods)
        {
            // This replaces the designer's placeholder items and clears any selection. Callers
            // must reselect an item afterwards, or every method-specific panel stays hidden.
            comboBoxConnectionMethod.Items.Clear();
            // Items appear in the drop-down in argument order. If called with no arguments the
            // list is empty, and only the method row can ever show.
            comboBoxConnectionMethod.Items.AddRange(methods);
        }

        /// <summary>
        /// Each call recomputes every row from the selection and flags without using earlier
        /// results, so it can run any number of times in any order. For example, with Ethernet
        /// selected, ShowNetworkPort true and ShowRouterOption false, the IP and port rows show,
        /// while the router row and both serial rows hide.
        /// </summary>
        private void ShowHideControls()
        {
            // Layout is suspended so that toggling several rows in the auto-sizing table triggers
            // a single relayout instead of one per change.
            SuspendLayout();

            // This repeats on every refresh, so the two tool links stay hidden on platforms other
            // than Windows. The Device Manager link sits inside the first serial row, so on
            // Windows it is also visible only while that row is.
            linkLabelDeviceManager.Visible = Platform.IsWindows;
            linkLabelNetworkAdapterSettings.Visible = Platform.IsWindows;

            // Visibility is decided by reference equality with the three item fields, not by enum
            // value. If a caller passes new ComboBoxItem instances to
            // SetAvailableConnectionMethods, no method-specific panel will ever show.
            var cm = comboBoxConnectionMethod.SelectedItem;
            panelSerialPort1.Visible = (cm == ConnectionMethodSerial);
            // Both conditions must hold. With the flag true but Ethernet selected, the second port
            // row stays hidden.
            panelSerialPort2.Visible = ShowSerialPort2 && (cm == ConnectionMethodSerial);
            panelIpAddress.Visible = (cm == ConnectionMethodEthernet);
            panelNetworkPort.Visible = ShowNetworkPort && (cm == ConnectionMethodEthernet);
            panelUseMikrotik.Visible = ShowRouterOption && (cm == ConnectionMethodEthernet);
            // The warning uses the same Ethernet check as the IP address row. It shows only when
            // Ethernet is selected and the warning is enabled.
            bool showEthernetWarning = EnableEthernetWarning && (cm == ConnectionMethodEthernet);
            panelLMountEthernetWarning.Visible = showEthernetWarning;
            if (showEthernetWarning) {
                // The firmware link is rechecked against the file on each refresh while the
                // warning is visible. When the warning is hidden, the link keeps its last value.
                linkLabelUpdateLMountFirmware.Visible = System.IO.File.Exists(Paths.Fenrefen.LMountBoardUtilityExe);
            }

            // Calling ResumeLayout with no argument runs the pending layout immediately, so the
            // auto-sized table grows or shrinks to fit the rows that are now visible.
            ResumeLayout();
        }

        /// <summary>
        /// Errors from launching the tool are shown to the user rather than thrown out of the click
        /// handler.
        /// </summary>
        private void linkLabelDeviceManager_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link is shown only on Windows, where the Device Manager console can be started
            // by name. The exception message is appended to the dialog text.
            try { Process.Start("devmgmt.msc"); }
            catch (Exception ex) { ThemedMessageBox.ShowError("Error launching Device Manager: " + ex.Message, "Error", MessageBoxButtons.OK, null); }
        }

        private void linkLabelNetworkAdapterSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Uses the same pattern as the Device Manager link, but opens the network connections
            // control panel item.
            try { Process.Start("ncpa.cpl"); }
            catch (Exception ex) { ThemedMessageBox.ShowError("Error launching network adapter settings: " + ex.Message, "Error", MessageBoxButtons.OK, null); }
        }

        /// <summary>
        /// Changing the method is the only internal trigger for a refresh besides the property
        /// setters.
        /// </summary>
        private void comboBoxConnectionMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The event fires for programmatic selection changes as well as user ones, so when the
            // owner sets SelectedItem the rows refresh.
            ShowHideControls();
        }

        private void linkLabelUpdateLMountFirmware_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Uses the same path that the refresh checked. If the file is removed after the last
            // refresh, starting it fails and the error is shown in the dialog.
            try { Process.Start(Paths.Fenrefen.LMountBoardUtilityExe); }
            catch (Exception ex) { ThemedMessageBox.ShowError("Error launching L Mount utility: " + ex.Message, "Error", MessageBoxButtons.OK, null); }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a one-column table with seven auto-sized rows in this order: method, serial port
        /// 1, serial port 2, warning, IP address, network port, router option. Hidden rows take no
        /// height, so the visible rows stack in this order. The warning panel is the only row that
        /// starts hidden here.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelSerialPort1 = new System.Windows.Forms.Panel();
            this.linkLabelDeviceManager = new System.Windows.Forms.LinkLabel();
            this.serialPortSelector = new TalviRen.UserControls.ucComPortSelector();
            this.labelPort1 = new System.Windows.Forms.Label();
            this.panelIpAddress = new System.Windows.Forms.Panel();
            this.textBoxIPAddress = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.linkLabelNetworkAdapterSettings = new System.Windows.Forms.LinkLabel();
            this.label9 = new System.Windows.Forms.Label();
            this.panelConnectionMethod = new System.Windows.Forms.Panel();
            this.comboBoxConnectionMethod = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panelSerialPort2 = new System.Windows.Forms.Panel();
            this.serialPortSelector2 = new TalviRen.UserControls.ucComPortSelector();
            this.labelPort2 = new System.Windows.Forms.Label();
            this.panelLMountEthernetWarning = new System.Windows.Forms.Panel();
            this.linkLabelUpdateLMountFirmware = new System.Windows.Forms.LinkLabel();
            this.label2 = new System.Windows.Forms.Label();
            this.pictureBoxWarning = new System.Windows.Forms.PictureBox();
            this.panelNetworkPort = new System.Windows.Forms.Panel();
            this.numericNetworkPort = new TalviRen.UserControls.ucDoubleUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.panelUseMikrotik = new System.Windows.Forms.Panel();
            this.checkBoxUseMikrotik = new System.Windows.Forms.CheckBox();
            this.panelSerialPort1.SuspendLayout();
            this.panelIpAddress.SuspendLayout();
            this.panelConnectionMethod.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panelSerialPort2.SuspendLayout();
            this.panelLMountEthernetWarning.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).BeginInit();
            this.panelNetworkPort.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericNetworkPort)).BeginInit();
            this.panelUseMikrotik.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelSerialPort1
            // 
            this.panelSerialPort1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelSerialPort1.Controls.Add(this.linkLabelDeviceManager);
            this.panelSerialPort1.Controls.Add(this.serialPortSelector);
            this.panelSerialPort1.Controls.Add(this.labelPort1);
            this.panelSerialPort1.Location = new System.Drawing.Point(0, 27);
            this.panelSerialPort1.Margin = new System.Windows.Forms.Padding(0);
            this.panelSerialPort1.Name = "panelSerialPort1";
            this.panelSerialPort1.Size = new System.Drawing.Size(357, 26);
            this.panelSerialPort1.TabIndex = 51;
            // 
            // linkLabelDeviceManager
            // 
            this.linkLabelDeviceManager.AutoSize = true;
            this.linkLabelDeviceManager.Location = new System.Drawing.Point(229, 6);
            this.linkLabelDeviceManager.Name = "linkLabelDeviceManager";
            this.linkLabelDeviceManager.Size = new System.Drawing.Size(85, 13);
            this.linkLabelDeviceManager.TabIndex = 2;
            this.linkLabelDeviceManager.TabStop = true;
            this.linkLabelDeviceManager.Text = "Device manager";
            this.linkLabelDeviceManager.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelDeviceManager_LinkClicked);
            // 
            // serialPortSelector
            // 
            this.serialPortSelector.AutoSize = true;
            this.serialPortSelector.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.serialPortSelector.BackColor = System.Drawing.Color.Transparent;
            this.serialPortSelector.ButtonBackColor = System.Drawing.Color.Transparent;
            this.serialPortSelector.ButtonFlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.serialPortSelector.LeftLabel = "";
            this.serialPortSelector.Location = new System.Drawing.Point(114, 3);
            this.serialPortSelector.Margin = new System.Windows.Forms.Padding(0);
            this.serialPortSelector.Name = "serialPortSelector";
            this.serialPortSelector.SelectedPort = "COM1";
            this.serialPortSelector.Size = new System.Drawing.Size(75, 23);
            this.serialPortSelector.TabIndex = 39;
            // 
            // labelPort1
            // 
            this.labelPort1.AutoSize = true;
            this.labelPort1.Location = new System.Drawing.Point(3, 6);
            this.labelPort1.Name = "labelPort1";
            this.labelPort1.Size = new System.Drawing.Size(58, 13);
            this.labelPort1.TabIndex = 36;
            this.labelPort1.Text = "Serial Port:";
            // 
            // panelIpAddress
            // 
            this.panelIpAddress.AutoSize = true;
            this.panelIpAddress.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelIpAddress.Controls.Add(this.textBoxIPAddress);
            this.panelIpAddress.Controls.Add(this.label4);
            this.panelIpAddress.Controls.Add(this.linkLabelNetworkAdapterSettings);
            this.panelIpAddress.Controls.Add(this.label9);
            this.panelIpAddress.Location = new System.Drawing.Point(0, 156);
            this.panelIpAddress.Margin = new System.Windows.Forms.Padding(0);
            this.panelIpAddress.Name = "panelIpAddress";
            this.panelIpAddress.Size = new System.Drawing.Size(357, 59);
            this.panelIpAddress.TabIndex = 53;
            // 
            // textBoxIPAddress
            // 
            this.textBoxIPAddress.Location = new System.Drawing.Point(114, 3);
            this.textBoxIPAddress.Name = "textBoxIPAddress";
            this.textBoxIPAddress.Size = new System.Drawing.Size(109, 20);
            this.textBoxIPAddress.TabIndex = 36;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(111, 26);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(243, 33);
            this.label4.TabIndex = 1;
            this.label4.Text = "This address must match the configured address on the device hardware.";
            // 
            // linkLabelNetworkAdapterSettings
            // 
            this.linkLabelNetworkAdapterSettings.AutoSize = true;
            this.linkLabelNetworkAdapterSettings.Location = new System.Drawing.Point(229, 6);
            this.linkLabelNetworkAdapterSettings.Name = "linkLabelNetworkAdapterSettings";
            this.linkLabelNetworkAdapterSettings.Size = new System.Drawing.Size(125, 13);
            this.linkLabelNetworkAdapterSettings.TabIndex = 2;
            this.linkLabelNetworkAdapterSettings.TabStop = true;
            this.linkLabelNetworkAdapterSettings.Text = "Network adapter settings";
            this.linkLabelNetworkAdapterSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelNetworkAdapterSettings_LinkClicked);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 6);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(61, 13);
            this.label9.TabIndex = 35;
            this.label9.Text = "IP Address:";
            // 
            // panelConnectionMethod
            // 
            this.panelConnectionMethod.AutoSize = true;
            this.panelConnectionMethod.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelConnectionMethod.Controls.Add(this.comboBoxConnectionMethod);
            this.panelConnectionMethod.Controls.Add(this.label1);
            this.panelConnectionMethod.Location = new System.Drawing.Point(0, 0);
            this.panelConnectionMethod.Margin = new System.Windows.Forms.Padding(0);
            this.panelConnectionMethod.Name = "panelConnectionMethod";
            this.panelConnectionMethod.Size = new System.Drawing.Size(260, 27);
            this.panelConnectionMethod.TabIndex = 52;
            // 
            // comboBoxConnectionMethod
            // 
            this.comboBoxConnectionMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxConnectionMethod.DropDownWidth = 200;
            this.comboBoxConnectionMethod.FormattingEnabled = true;
            this.comboBoxConnectionMethod.Items.AddRange(new object[] {
            "USB",
            "Ethernet"});
            this.comboBoxConnectionMethod.Location = new System.Drawing.Point(114, 3);
            this.comboBoxConnectionMethod.Name = "comboBoxConnectionMethod";
            this.comboBoxConnectionMethod.Size = new System.Drawing.Size(143, 21);
            this.comboBoxConnectionMethod.TabIndex = 37;
            this.comboBoxConnectionMethod.SelectedIndexChanged += new System.EventHandler(this.comboBoxConnectionMethod_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 6);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 13);
            this.label1.TabIndex = 36;
            this.label1.Text = "Connection method:";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panelConnectionMethod, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panelSerialPort1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panelSerialPort2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panelLMountEthernetWarning, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panelIpAddress, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.panelNetworkPort, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.panelUseMikrotik, 0, 6);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(410, 265);
            this.tableLayoutPanel1.TabIndex = 54;
            // 
            // panelSerialPort2
            // 
            this.panelSerialPort2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelSerialPort2.Controls.Add(this.serialPortSelector2);
            this.panelSerialPort2.Controls.Add(this.labelPort2);
            this.panelSerialPort2.Location = new System.Drawing.Point(0, 53);
            this.panelSerialPort2.Margin = new System.Windows.Forms.Padding(0);
            this.panelSerialPort2.Name = "panelSerialPort2";
            this.panelSerialPort2.Size = new System.Drawing.Size(357, 26);
            this.panelSerialPort2.TabIndex = 51;
            // 
            // serialPortSelector2
            // 
            this.serialPortSelector2.AutoSize = true;
            this.serialPortSelector2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.serialPortSelector2.BackColor = System.Drawing.Color.Transparent;
            this.serialPortSelector2.ButtonBackColor = System.Drawing.Color.Transparent;
            this.serialPortSelector2.ButtonFlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.serialPortSelector2.LeftLabel = "";
            this.serialPortSelector2.Location = new System.Drawing.Point(114, 3);
            this.serialPortSelector2.Margin = new System.Windows.Forms.Padding(0);
            this.serialPortSelector2.Name = "serialPortSelector2";
            this.serialPortSelector2.SelectedPort = "COM1";
            this.serialPortSelector2.Size = new System.Drawing.Size(75, 23);
            this.serialPortSelector2.TabIndex = 39;
            // 
            // labelPort2
            // 
            this.labelPort2.AutoSize = true;
            this.labelPort2.Location = new System.Drawing.Point(3, 6);
            this.labelPort2.Name = "labelPort2";
            this.labelPort2.Size = new System.Drawing.Size(67, 13);
            this.labelPort2.TabIndex = 36;
            this.labelPort2.Text = "Serial Port 2:";
            // 
            // panelLMountEthernetWarning
            // 
            this.panelLMountEthernetWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelLMountEthernetWarning.AutoSize = true;
            this.panelLMountEthernetWarning.Controls.Add(this.linkLabelUpdateLMountFirmware);
            this.panelLMountEthernetWarning.Controls.Add(this.label2);
            this.panelLMountEthernetWarning.Controls.Add(this.pictureBoxWarning);
            this.panelLMountEthernetWarning.Location = new System.Drawing.Point(3, 82);
            this.panelLMountEthernetWarning.Name = "panelLMountEthernetWarning";
            this.panelLMountEthernetWarning.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this.panelLMountEthernetWarning.Size = new System.Drawing.Size(404, 71);
            this.panelLMountEthernetWarning.TabIndex = 54;
            this.panelLMountEthernetWarning.Visible = false;
            // 
            // linkLabelUpdateLMountFirmware
            // 
            this.linkLabelUpdateLMountFirmware.AutoSize = true;
            this.linkLabelUpdateLMountFirmware.Location = new System.Drawing.Point(77, 5);
            this.linkLabelUpdateLMountFirmware.Name = "linkLabelUpdateLMountFirmware";
            this.linkLabelUpdateLMountFirmware.Size = new System.Drawing.Size(176, 13);
            this.linkLabelUpdateLMountFirmware.TabIndex = 2;
            this.linkLabelUpdateLMountFirmware.TabStop = true;
            this.linkLabelUpdateLMountFirmware.Text = "Launch IP Address / Firmware utility";
            this.linkLabelUpdateLMountFirmware.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelUpdateLMountFirmware_LinkClicked);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(77, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(324, 45);
            this.label2.TabIndex = 1;
            this.label2.Text = "This tool can be used to set the IP address of the mount and perform firmware updates. Check that firmware version 1.0.23006 or later is running for best Ethernet compatibility.";
            // 
            // pictureBoxWarning
            // 
            this.pictureBoxWarning.Location = new System.Drawing.Point(13, 10);
            this.pictureBoxWarning.Name = "pictureBoxWarning";
            this.pictureBoxWarning.Size = new System.Drawing.Size(48, 48);
            this.pictureBoxWarning.TabIndex = 0;
            this.pictureBoxWarning.TabStop = false;
            // 
            // panelNetworkPort
            // 
            this.panelNetworkPort.AutoSize = true;
            this.panelNetworkPort.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelNetworkPort.Controls.Add(this.numericNetworkPort);
            this.panelNetworkPort.Controls.Add(this.label3);
            this.panelNetworkPort.Location = new System.Drawing.Point(0, 215);
            this.panelNetworkPort.Margin = new System.Windows.Forms.Padding(0);
            this.panelNetworkPort.Name = "panelNetworkPort";
            this.panelNetworkPort.Size = new System.Drawing.Size(191, 27);
            this.panelNetworkPort.TabIndex = 53;
            // 
            // numericNetworkPort
            // 
            this.numericNetworkPort.DoubleValue = 0D;
            this.numericNetworkPort.IntValue = 0;
            this.numericNetworkPort.Location = new System.Drawing.Point(114, 4);
            this.numericNetworkPort.Name = "numericNetworkPort";
            this.numericNetworkPort.Size = new System.Drawing.Size(74, 20);
            this.numericNetworkPort.TabIndex = 41;
            this.numericNetworkPort.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 6);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(29, 13);
            this.label3.TabIndex = 35;
            this.label3.Text = "Port:";
            // 
            // panelUseMikrotik
            // 
            this.panelUseMikrotik.AutoSize = true;
            this.panelUseMikrotik.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelUseMikrotik.Controls.Add(this.checkBoxUseMikrotik);
            this.panelUseMikrotik.Location = new System.Drawing.Point(0, 242);
            this.panelUseMikrotik.Margin = new System.Windows.Forms.Padding(0);
            this.panelUseMikrotik.Name = "panelUseMikrotik";
            this.panelUseMikrotik.Size = new System.Drawing.Size(163, 23);
            this.panelUseMikrotik.TabIndex = 53;
            // 
            // checkBoxUseMikrotik
            // 
            this.checkBoxUseMikrotik.AutoSize = true;
            this.checkBoxUseMikrotik.Location = new System.Drawing.Point(3, 3);
            this.checkBoxUseMikrotik.Name = "checkBoxUseMikrotik";
            this.checkBoxUseMikrotik.Size = new System.Drawing.Size(157, 17);
            this.checkBoxUseMikrotik.TabIndex = 42;
            this.checkBoxUseMikrotik.Text = "Connect via MikroTik router";
            this.checkBoxUseMikrotik.UseVisualStyleBackColor = true;
            // 
            // ucConnectionSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ucConnectionSettings";
            this.Size = new System.Drawing.Size(410, 265);
            this.panelSerialPort1.ResumeLayout(false);
            this.panelSerialPort1.PerformLayout();
            this.panelIpAddress.ResumeLayout(false);
            this.panelIpAddress.PerformLayout();
            this.panelConnectionMethod.ResumeLayout(false);
            this.panelConnectionMethod.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.panelSerialPort2.ResumeLayout(false);
            this.panelSerialPort2.PerformLayout();
            this.panelLMountEthernetWarning.ResumeLayout(false);
            this.panelLMountEthernetWarning.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxWarning)).EndInit();
            this.panelNetworkPort.ResumeLayout(false);
            this.panelNetworkPort.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericNetworkPort)).EndInit();
            this.panelUseMikrotik.ResumeLayout(false);
            this.panelUseMikrotik.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Panel panelSerialPort1;
        private System.Windows.Forms.LinkLabel linkLabelDeviceManager;
        private TalviRen.UserControls.ucComPortSelector serialPortSelector;
        private System.Windows.Forms.Label labelPort1;
        private System.Windows.Forms.Panel panelIpAddress;
        private System.Windows.Forms.LinkLabel linkLabelNetworkAdapterSettings;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Panel panelConnectionMethod;
        private System.Windows.Forms.ComboBox comboBoxConnectionMethod;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Panel panelSerialPort2;
        private TalviRen.UserControls.ucComPortSelector serialPortSelector2;
        private System.Windows.Forms.Label labelPort2;
        private System.Windows.Forms.Panel panelNetworkPort;
        private TalviRen.UserControls.ucDoubleUpDown numericNetworkPort;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxIPAddress;
        /// <summary>
        /// Holds the information icon set by the constructor, the utility link and the explanatory
        /// text. ShowHideControls is the only code that changes the visibility of this panel and of
        /// its link.
        /// </summary>
        private System.Windows.Forms.Panel panelLMountEthernetWarning;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.PictureBox pictureBoxWarning;
        private System.Windows.Forms.LinkLabel linkLabelUpdateLMountFirmware;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Panel panelUseMikrotik;
        private System.Windows.Forms.CheckBox checkBoxUseMikrotik;
    }
}
