namespace FENREFEN.GUI.Settings.Panels
{
	partial class SimulatedMountSettingsPanel
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tableLayoutVerticalStack = new System.Windows.Forms.TableLayoutPanel();
			this.groupPanelMotionSettings = new TalviRen.UserControls.ucGroupPanel();
			this.linkLabelRestoreDefaults2 = new System.Windows.Forms.LinkLabel();
			this.numericVelDegsPerSec = new TalviRen.UserControls.ucDoubleUpDown();
			this.numericApproachTimeConstant = new TalviRen.UserControls.ucDoubleUpDown();
			this.label2 = new System.Windows.Forms.Label();
			this.numericAccelDegsPerSecSqr = new TalviRen.UserControls.ucDoubleUpDown();
			this.label11 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.label10 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.ucGroupPanel1 = new TalviRen.UserControls.ucGroupPanel();
			this.checkBoxEnableMotors = new System.Windows.Forms.CheckBox();
			this.checkBoxAutoConnectToMount = new System.Windows.Forms.CheckBox();
			this.buttonShowAdvanced = new System.Windows.Forms.Button();
			this.ucGroupPanel2 = new TalviRen.UserControls.ucGroupPanel();
			this.panelMountGeometryContainer = new System.Windows.Forms.Panel();
			this.comboBoxMountGeometry = new System.Windows.Forms.ComboBox();
			this.numericParkAltitudeDegs = new TalviRen.UserControls.ucDoubleUpDown();
			this.numericParkAzimuthDegs = new TalviRen.UserControls.ucDoubleUpDown();
			this.label30 = new System.Windows.Forms.Label();
			this.label23 = new System.Windows.Forms.Label();
			this.label29 = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.label28 = new System.Windows.Forms.Label();
			this.groupPanelAxisLimits = new TalviRen.UserControls.ucGroupPanel();
			this.linkLabelRestoreDefaults1 = new System.Windows.Forms.LinkLabel();
			this.numericAxis1NegativeLimit = new TalviRen.UserControls.ucDoubleUpDown();
			this.numericAxis1PositiveLimit = new TalviRen.UserControls.ucDoubleUpDown();
			this.numericAxis0NegativeLimit = new TalviRen.UserControls.ucDoubleUpDown();
			this.label36 = new System.Windows.Forms.Label();
			this.numericAxis0PositiveLimit = new TalviRen.UserControls.ucDoubleUpDown();
			this.label32 = new System.Windows.Forms.Label();
			this.label35 = new System.Windows.Forms.Label();
			this.labelAxis1Limits = new System.Windows.Forms.Label();
			this.label39 = new System.Windows.Forms.Label();
			this.label34 = new System.Windows.Forms.Label();
			this.labelAxis0Limits = new System.Windows.Forms.Label();
			this.label31 = new System.Windows.Forms.Label();
			this.label41 = new System.Windows.Forms.Label();
			this.label43 = new System.Windows.Forms.Label();
			this.labelPolarAltitude = new System.Windows.Forms.Label();
			this.numericCustomPolarAltitudeDegs = new TalviRen.UserControls.ucDoubleUpDown();
			this.tableLayoutVerticalStack.SuspendLayout();
			this.groupPanelMotionSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericVelDegsPerSec)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericApproachTimeConstant)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAccelDegsPerSecSqr)).BeginInit();
			this.ucGroupPanel1.SuspendLayout();
			this.ucGroupPanel2.SuspendLayout();
			this.panelMountGeometryContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericParkAltitudeDegs)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericParkAzimuthDegs)).BeginInit();
			this.groupPanelAxisLimits.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericAxis1NegativeLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAxis1PositiveLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAxis0NegativeLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAxis0PositiveLimit)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericCustomPolarAltitudeDegs)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutVerticalStack
			// 
			this.tableLayoutVerticalStack.AutoSize = true;
			this.tableLayoutVerticalStack.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutVerticalStack.ColumnCount = 1;
			this.tableLayoutVerticalStack.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutVerticalStack.Controls.Add(this.groupPanelMotionSettings, 0, 2);
			this.tableLayoutVerticalStack.Controls.Add(this.ucGroupPanel1, 0, 1);
			this.tableLayoutVerticalStack.Controls.Add(this.buttonShowAdvanced, 0, 4);
			this.tableLayoutVerticalStack.Controls.Add(this.ucGroupPanel2, 0, 0);
			this.tableLayoutVerticalStack.Controls.Add(this.groupPanelAxisLimits, 0, 3);
			this.tableLayoutVerticalStack.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutVerticalStack.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutVerticalStack.MinimumSize = new System.Drawing.Size(450, 0);
			this.tableLayoutVerticalStack.Name = "tableLayoutVerticalStack";
			this.tableLayoutVerticalStack.RowCount = 5;
			this.tableLayoutVerticalStack.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutVerticalStack.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutVerticalStack.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutVerticalStack.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutVerticalStack.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutVerticalStack.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutVerticalStack.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutVerticalStack.Size = new System.Drawing.Size(450, 543);
			this.tableLayoutVerticalStack.TabIndex = 50;
			// 
			// groupPanelMotionSettings
			// 
			this.groupPanelMotionSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupPanelMotionSettings.BorderColor = System.Drawing.Color.Transparent;
			this.groupPanelMotionSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupPanelMotionSettings.CaptionText = "Motion settings";
			this.groupPanelMotionSettings.Controls.Add(this.linkLabelRestoreDefaults2);
			this.groupPanelMotionSettings.Controls.Add(this.numericVelDegsPerSec);
			this.groupPanelMotionSettings.Controls.Add(this.numericApproachTimeConstant);
			this.groupPanelMotionSettings.Controls.Add(this.label2);
			this.groupPanelMotionSettings.Controls.Add(this.numericAccelDegsPerSecSqr);
			this.groupPanelMotionSettings.Controls.Add(this.label11);
			this.groupPanelMotionSettings.Controls.Add(this.label1);
			this.groupPanelMotionSettings.Controls.Add(this.label10);
			this.groupPanelMotionSettings.Controls.Add(this.label13);
			this.groupPanelMotionSettings.Controls.Add(this.label12);
			this.groupPanelMotionSettings.IsCollapsible = true;
			this.groupPanelMotionSettings.Location = new System.Drawing.Point(3, 205);
			this.groupPanelMotionSettings.Name = "groupPanelMotionSettings";
			this.groupPanelMotionSettings.Padding = new System.Windows.Forms.Padding(3);
			this.groupPanelMotionSettings.Size = new System.Drawing.Size(444, 110);
			this.groupPanelMotionSettings.TabIndex = 44;
			// 
			// linkLabelRestoreDefaults2
			// 
			this.linkLabelRestoreDefaults2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabelRestoreDefaults2.AutoSize = true;
			this.linkLabelRestoreDefaults2.Location = new System.Drawing.Point(339, 23);
			this.linkLabelRestoreDefaults2.Name = "linkLabelRestoreDefaults2";
			this.linkLabelRestoreDefaults2.Size = new System.Drawing.Size(84, 13);
			this.linkLabelRestoreDefaults2.TabIndex = 47;
			this.linkLabelRestoreDefaults2.TabStop = true;
			this.linkLabelRestoreDefaults2.Text = "Restore defaults";
			this.linkLabelRestoreDefaults2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults2_LinkClicked);
			// 
			// numericVelDegsPerSec
			// 
			this.numericVelDegsPerSec.DecimalPlaces = 1;
			this.numericVelDegsPerSec.DoubleValue = 0D;
			this.numericVelDegsPerSec.IntValue = 0;
			this.numericVelDegsPerSec.Location = new System.Drawing.Point(108, 30);
			this.numericVelDegsPerSec.Maximum = new decimal(new int[] { 1661992960, 1808227885, 5, 0 });
			this.numericVelDegsPerSec.Name = "numericVelDegsPerSec";
			this.numericVelDegsPerSec.Size = new System.Drawing.Size(79, 20);
			this.numericVelDegsPerSec.TabIndex = 41;
			this.numericVelDegsPerSec.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// numericApproachTimeConstant
			// 
			this.numericApproachTimeConstant.DecimalPlaces = 2;
			this.numericApproachTimeConstant.DoubleValue = 0D;
			this.numericApproachTimeConstant.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
			this.numericApproachTimeConstant.IntValue = 0;
			this.numericApproachTimeConstant.Location = new System.Drawing.Point(108, 82);
			this.numericApproachTimeConstant.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.numericApproachTimeConstant.Name = "numericApproachTimeConstant";
			this.numericApproachTimeConstant.Size = new System.Drawing.Size(79, 20);
			this.numericApproachTimeConstant.TabIndex = 43;
			this.numericApproachTimeConstant.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(3, 84);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 13);
			this.label2.TabIndex = 30;
			this.label2.Text = "Approach constant:";
			// 
			// numericAccelDegsPerSecSqr
			// 
			this.numericAccelDegsPerSecSqr.DecimalPlaces = 1;
			this.numericAccelDegsPerSecSqr.DoubleValue = 0D;
			this.numericAccelDegsPerSecSqr.IntValue = 0;
			this.numericAccelDegsPerSecSqr.Location = new System.Drawing.Point(108, 56);
			this.numericAccelDegsPerSecSqr.Maximum = new decimal(new int[] { 1661992960, 1808227885, 5, 0 });
			this.numericAccelDegsPerSecSqr.Name = "numericAccelDegsPerSecSqr";
			this.numericAccelDegsPerSecSqr.Size = new System.Drawing.Size(79, 20);
			this.numericAccelDegsPerSecSqr.TabIndex = 43;
			this.numericAccelDegsPerSecSqr.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(3, 58);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(69, 13);
			this.label11.TabIndex = 30;
			this.label11.Text = "Acceleration:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(193, 84);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(47, 13);
			this.label1.TabIndex = 31;
			this.label1.Text = "seconds";
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(3, 32);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(69, 13);
			this.label10.TabIndex = 34;
			this.label10.Text = "Max velocity:";
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(193, 58);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(70, 13);
			this.label13.TabIndex = 31;
			this.label13.Text = "degrees/sec²";
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(193, 32);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(67, 13);
			this.label12.TabIndex = 33;
			this.label12.Text = "degrees/sec";
			// 
			// ucGroupPanel1
			// 
			this.ucGroupPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ucGroupPanel1.AutoSize = true;
			this.ucGroupPanel1.BorderColor = System.Drawing.Color.Transparent;
			this.ucGroupPanel1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ucGroupPanel1.CaptionText = "Startup";
			this.ucGroupPanel1.Controls.Add(this.checkBoxEnableMotors);
			this.ucGroupPanel1.Controls.Add(this.checkBoxAutoConnectToMount);
			this.ucGroupPanel1.IsCollapsible = true;
			this.ucGroupPanel1.Location = new System.Drawing.Point(3, 127);
			this.ucGroupPanel1.Name = "ucGroupPanel1";
			this.ucGroupPanel1.Padding = new System.Windows.Forms.Padding(3);
			this.ucGroupPanel1.Size = new System.Drawing.Size(444, 72);
			this.ucGroupPanel1.TabIndex = 44;
			// 
			// checkBoxEnableMotors
			// 
			this.checkBoxEnableMotors.AutoSize = true;
			this.checkBoxEnableMotors.Location = new System.Drawing.Point(6, 49);
			this.checkBoxEnableMotors.Name = "checkBoxEnableMotors";
			this.checkBoxEnableMotors.Size = new System.Drawing.Size(173, 17);
			this.checkBoxEnableMotors.TabIndex = 10;
			this.checkBoxEnableMotors.Text = "Enable motors after connecting";
			this.checkBoxEnableMotors.UseVisualStyleBackColor = true;
			// 
			// checkBoxAutoConnectToMount
			// 
			this.checkBoxAutoConnectToMount.AutoSize = true;
			this.checkBoxAutoConnectToMount.Location = new System.Drawing.Point(6, 26);
			this.checkBoxAutoConnectToMount.Name = "checkBoxAutoConnectToMount";
			this.checkBoxAutoConnectToMount.Size = new System.Drawing.Size(134, 17);
			this.checkBoxAutoConnectToMount.TabIndex = 0;
			this.checkBoxAutoConnectToMount.Text = "Auto-connect to mount";
			this.checkBoxAutoConnectToMount.UseVisualStyleBackColor = true;
			// 
			// buttonShowAdvanced
			// 
			this.buttonShowAdvanced.Location = new System.Drawing.Point(3, 517);
			this.buttonShowAdvanced.Name = "buttonShowAdvanced";
			this.buttonShowAdvanced.Size = new System.Drawing.Size(164, 23);
			this.buttonShowAdvanced.TabIndex = 46;
			this.buttonShowAdvanced.Text = "Show advanced options";
			this.buttonShowAdvanced.UseVisualStyleBackColor = true;
			this.buttonShowAdvanced.Click += new System.EventHandler(this.buttonShowAdvanced_Click);
			// 
			// ucGroupPanel2
			// 
			this.ucGroupPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.ucGroupPanel2.AutoSize = true;
			this.ucGroupPanel2.BorderColor = System.Drawing.Color.Transparent;
			this.ucGroupPanel2.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ucGroupPanel2.CaptionText = "Mount options";
			this.ucGroupPanel2.Controls.Add(this.panelMountGeometryContainer);
			this.ucGroupPanel2.Controls.Add(this.numericParkAltitudeDegs);
			this.ucGroupPanel2.Controls.Add(this.numericCustomPolarAltitudeDegs);
			this.ucGroupPanel2.Controls.Add(this.numericParkAzimuthDegs);
			this.ucGroupPanel2.Controls.Add(this.label30);
			this.ucGroupPanel2.Controls.Add(this.label23);
			this.ucGroupPanel2.Controls.Add(this.label29);
			this.ucGroupPanel2.Controls.Add(this.labelPolarAltitude);
			this.ucGroupPanel2.Controls.Add(this.label26);
			this.ucGroupPanel2.Controls.Add(this.label28);
			this.ucGroupPanel2.IsCollapsible = true;
			this.ucGroupPanel2.Location = new System.Drawing.Point(3, 3);
			this.ucGroupPanel2.Name = "ucGroupPanel2";
			this.ucGroupPanel2.Padding = new System.Windows.Forms.Padding(3);
			this.ucGroupPanel2.Size = new System.Drawing.Size(444, 118);
			this.ucGroupPanel2.TabIndex = 44;
			// 
			// panelMountGeometryContainer
			// 
			this.panelMountGeometryContainer.AutoSize = true;
			this.panelMountGeometryContainer.Controls.Add(this.comboBoxMountGeometry);
			this.panelMountGeometryContainer.Location = new System.Drawing.Point(98, 31);
			this.panelMountGeometryContainer.Name = "panelMountGeometryContainer";
			this.panelMountGeometryContainer.Size = new System.Drawing.Size(163, 24);
			this.panelMountGeometryContainer.TabIndex = 11;
			// 
			// comboBoxMountGeometry
			// 
			this.comboBoxMountGeometry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxMountGeometry.FormattingEnabled = true;
			this.comboBoxMountGeometry.Items.AddRange(new object[] {
			"Alt-Az",
			"Equatorial (on wedge)",
			"Alt-Alt (advanced)"});
			this.comboBoxMountGeometry.Location = new System.Drawing.Point(0, 0);
			this.comboBoxMountGeometry.Name = "comboBoxMountGeometry";
			this.comboBoxMountGeometry.Size = new System.Drawing.Size(150, 21);
			this.comboBoxMountGeometry.TabIndex = 1;
			this.comboBoxMountGeometry.SelectedIndexChanged += new System.EventHandler(this.comboBoxMountGeometry_SelectedIndexChanged);
			// 
			// numericParkAltitudeDegs
			// 
			this.numericParkAltitudeDegs.DecimalPlaces = 3;
			this.numericParkAltitudeDegs.DoubleValue = 0D;
			this.numericParkAltitudeDegs.IntValue = 0;
			this.numericParkAltitudeDegs.Location = new System.Drawing.Point(98, 92);
			this.numericParkAltitudeDegs.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.numericParkAltitudeDegs.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
			this.numericParkAltitudeDegs.Name = "numericParkAltitudeDegs";
			this.numericParkAltitudeDegs.Size = new System.Drawing.Size(79, 20);
			this.numericParkAltitudeDegs.TabIndex = 6;
			this.numericParkAltitudeDegs.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// numericParkAzimuthDegs
			// 
			this.numericParkAzimuthDegs.DecimalPlaces = 3;
			this.numericParkAzimuthDegs.DoubleValue = 0D;
			this.numericParkAzimuthDegs.IntValue = 0;
			this.numericParkAzimuthDegs.Location = new System.Drawing.Point(98, 66);
			this.numericParkAzimuthDegs.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.numericParkAzimuthDegs.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
			this.numericParkAzimuthDegs.Name = "numericParkAzimuthDegs";
			this.numericParkAzimuthDegs.Size = new System.Drawing.Size(79, 20);
			this.numericParkAzimuthDegs.TabIndex = 3;
			this.numericParkAzimuthDegs.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// label30
			// 
			this.label30.AutoSize = true;
			this.label30.Location = new System.Drawing.Point(6, 94);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(69, 13);
			this.label30.TabIndex = 7;
			this.label30.Text = "Park altitude:";
			// 
			// label23
			// 
			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(6, 34);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(86, 13);
			this.label23.TabIndex = 2;
			this.label23.Text = "Mount geometry:";
			// 
			// label29
			// 
			this.label29.AutoSize = true;
			this.label29.Location = new System.Drawing.Point(179, 94);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(45, 13);
			this.label29.TabIndex = 8;
			this.label29.Text = "degrees";
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(6, 68);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(71, 13);
			this.label26.TabIndex = 4;
			this.label26.Text = "Park azimuth:";
			// 
			// label28
			// 
			this.label28.AutoSize = true;
			this.label28.Location = new System.Drawing.Point(179, 68);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(45, 13);
			this.label28.TabIndex = 5;
			this.label28.Text = "degrees";
			// 
			// groupPanelAxisLimits
			// 
			this.groupPanelAxisLimits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.groupPanelAxisLimits.BorderColor = System.Drawing.Color.Transparent;
			this.groupPanelAxisLimits.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.groupPanelAxisLimits.CaptionText = "Axis limits";
			this.groupPanelAxisLimits.Controls.Add(this.linkLabelRestoreDefaults1);
			this.groupPanelAxisLimits.Controls.Add(this.numericAxis1NegativeLimit);
			this.groupPanelAxisLimits.Controls.Add(this.numericAxis1PositiveLimit);
			this.groupPanelAxisLimits.Controls.Add(this.numericAxis0NegativeLimit);
			this.groupPanelAxisLimits.Controls.Add(this.label36);
			this.groupPanelAxisLimits.Controls.Add(this.numericAxis0PositiveLimit);
			this.groupPanelAxisLimits.Controls.Add(this.label32);
			this.groupPanelAxisLimits.Controls.Add(this.label35);
			this.groupPanelAxisLimits.Controls.Add(this.labelAxis1Limits);
			this.groupPanelAxisLimits.Controls.Add(this.label39);
			this.groupPanelAxisLimits.Controls.Add(this.label34);
			this.groupPanelAxisLimits.Controls.Add(this.labelAxis0Limits);
			this.groupPanelAxisLimits.Controls.Add(this.label31);
			this.groupPanelAxisLimits.Controls.Add(this.label41);
			this.groupPanelAxisLimits.Controls.Add(this.label43);
			this.groupPanelAxisLimits.IsCollapsible = true;
			this.groupPanelAxisLimits.Location = new System.Drawing.Point(3, 321);
			this.groupPanelAxisLimits.Name = "groupPanelAxisLimits";
			this.groupPanelAxisLimits.Padding = new System.Windows.Forms.Padding(3);
			this.groupPanelAxisLimits.Size = new System.Drawing.Size(444, 190);
			this.groupPanelAxisLimits.TabIndex = 0;
			// 
			// linkLabelRestoreDefaults1
			// 
			this.linkLabelRestoreDefaults1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabelRestoreDefaults1.AutoSize = true;
			this.linkLabelRestoreDefaults1.Location = new System.Drawing.Point(339, 23);
			this.linkLabelRestoreDefaults1.Name = "linkLabelRestoreDefaults1";
			this.linkLabelRestoreDefaults1.Size = new System.Drawing.Size(84, 13);
			this.linkLabelRestoreDefaults1.TabIndex = 47;
			this.linkLabelRestoreDefaults1.TabStop = true;
			this.linkLabelRestoreDefaults1.Text = "Restore defaults";
			this.linkLabelRestoreDefaults1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults1_LinkClicked);
			// 
			// numericAxis1NegativeLimit
			// 
			this.numericAxis1NegativeLimit.DecimalPlaces = 2;
			this.numericAxis1NegativeLimit.DoubleValue = 0D;
			this.numericAxis1NegativeLimit.IntValue = 0;
			this.numericAxis1NegativeLimit.Location = new System.Drawing.Point(108, 130);
			this.numericAxis1NegativeLimit.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.numericAxis1NegativeLimit.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
			this.numericAxis1NegativeLimit.Name = "numericAxis1NegativeLimit";
			this.numericAxis1NegativeLimit.Size = new System.Drawing.Size(79, 20);
			this.numericAxis1NegativeLimit.TabIndex = 41;
			this.numericAxis1NegativeLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// numericAxis1PositiveLimit
			// 
			this.numericAxis1PositiveLimit.DecimalPlaces = 2;
			this.numericAxis1PositiveLimit.DoubleValue = 0D;
			this.numericAxis1PositiveLimit.IntValue = 0;
			this.numericAxis1PositiveLimit.Location = new System.Drawing.Point(108, 156);
			this.numericAxis1PositiveLimit.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.numericAxis1PositiveLimit.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
			this.numericAxis1PositiveLimit.Name = "numericAxis1PositiveLimit";
			this.numericAxis1PositiveLimit.Size = new System.Drawing.Size(79, 20);
			this.numericAxis1PositiveLimit.TabIndex = 43;
			this.numericAxis1PositiveLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// numericAxis0NegativeLimit
			// 
			this.numericAxis0NegativeLimit.DecimalPlaces = 2;
			this.numericAxis0NegativeLimit.DoubleValue = 0D;
			this.numericAxis0NegativeLimit.IntValue = 0;
			this.numericAxis0NegativeLimit.Location = new System.Drawing.Point(108, 44);
			this.numericAxis0NegativeLimit.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.numericAxis0NegativeLimit.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
			this.numericAxis0NegativeLimit.Name = "numericAxis0NegativeLimit";
			this.numericAxis0NegativeLimit.Size = new System.Drawing.Size(79, 20);
			this.numericAxis0NegativeLimit.TabIndex = 41;
			this.numericAxis0NegativeLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// label36
			// 
			this.label36.AutoSize = true;
			this.label36.Location = new System.Drawing.Point(3, 158);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(93, 13);
			this.label36.TabIndex = 30;
			this.label36.Text = "Maximum position:";
			// 
			// numericAxis0PositiveLimit
			// 
			this.numericAxis0PositiveLimit.DecimalPlaces = 2;
			this.numericAxis0PositiveLimit.DoubleValue = 0D;
			this.numericAxis0PositiveLimit.IntValue = 0;
			this.numericAxis0PositiveLimit.Location = new System.Drawing.Point(108, 70);
			this.numericAxis0PositiveLimit.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			this.numericAxis0PositiveLimit.Minimum = new decimal(new int[] { 1000, 0, 0, -2147483648 });
			this.numericAxis0PositiveLimit.Name = "numericAxis0PositiveLimit";
			this.numericAxis0PositiveLimit.Size = new System.Drawing.Size(79, 20);
			this.numericAxis0PositiveLimit.TabIndex = 43;
			this.numericAxis0PositiveLimit.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// label32
			// 
			this.label32.AutoSize = true;
			this.label32.Location = new System.Drawing.Point(3, 72);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(93, 13);
			this.label32.TabIndex = 30;
			this.label32.Text = "Maximum position:";
			// 
			// label35
			// 
			this.label35.AutoSize = true;
			this.label35.Location = new System.Drawing.Point(3, 132);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(90, 13);
			this.label35.TabIndex = 34;
			this.label35.Text = "Minimum position:";
			// 
			// labelAxis1Limits
			// 
			this.labelAxis1Limits.AutoSize = true;
			this.labelAxis1Limits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelAxis1Limits.Location = new System.Drawing.Point(3, 111);
			this.labelAxis1Limits.Name = "labelAxis1Limits";
			this.labelAxis1Limits.Size = new System.Drawing.Size(113, 13);
			this.labelAxis1Limits.TabIndex = 34;
			this.labelAxis1Limits.Text = "Altitude / Dec axis";
			// 
			// label39
			// 
			this.label39.AutoSize = true;
			this.label39.Location = new System.Drawing.Point(3, 46);
			this.label39.Name = "label39";
			this.label39.Size = new System.Drawing.Size(90, 13);
			this.label39.TabIndex = 34;
			this.label39.Text = "Minimum position:";
			// 
			// label34
			// 
			this.label34.AutoSize = true;
			this.label34.Location = new System.Drawing.Point(193, 158);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(45, 13);
			this.label34.TabIndex = 31;
			this.label34.Text = "degrees";
			// 
			// labelAxis0Limits
			// 
			this.labelAxis0Limits.AutoSize = true;
			this.labelAxis0Limits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelAxis0Limits.Location = new System.Drawing.Point(3, 25);
			this.labelAxis0Limits.Name = "labelAxis0Limits";
			this.labelAxis0Limits.Size = new System.Drawing.Size(108, 13);
			this.labelAxis0Limits.TabIndex = 34;
			this.labelAxis0Limits.Text = "Azimuth / RA axis";
			// 
			// label31
			// 
			this.label31.AutoSize = true;
			this.label31.Location = new System.Drawing.Point(193, 132);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(45, 13);
			this.label31.TabIndex = 33;
			this.label31.Text = "degrees";
			// 
			// label41
			// 
			this.label41.AutoSize = true;
			this.label41.Location = new System.Drawing.Point(193, 72);
			this.label41.Name = "label41";
			this.label41.Size = new System.Drawing.Size(45, 13);
			this.label41.TabIndex = 31;
			this.label41.Text = "degrees";
			// 
			// label43
			// 
			this.label43.AutoSize = true;
			this.label43.Location = new System.Drawing.Point(193, 46);
			this.label43.Name = "label43";
			this.label43.Size = new System.Drawing.Size(45, 13);
			this.label43.TabIndex = 33;
			this.label43.Text = "degrees";
			// 
			// labelPolarAltitude
			// 
			this.labelPolarAltitude.AutoSize = true;
			this.labelPolarAltitude.Location = new System.Drawing.Point(271, 26);
			this.labelPolarAltitude.Name = "labelPolarAltitude";
			this.labelPolarAltitude.Size = new System.Drawing.Size(140, 13);
			this.labelPolarAltitude.TabIndex = 4;
			this.labelPolarAltitude.Text = "Custom polar altitude (degs):";
			// 
			// numericCustomPolarAltitudeDegs
			// 
			this.numericCustomPolarAltitudeDegs.DecimalPlaces = 3;
			this.numericCustomPolarAltitudeDegs.DoubleValue = 0D;
			this.numericCustomPolarAltitudeDegs.IntValue = 0;
			this.numericCustomPolarAltitudeDegs.Location = new System.Drawing.Point(274, 42);
			this.numericCustomPolarAltitudeDegs.Maximum = new decimal(new int[] { 360, 0, 0, 0 });
			this.numericCustomPolarAltitudeDegs.Minimum = new decimal(new int[] { 360, 0, 0, -2147483648 });
			this.numericCustomPolarAltitudeDegs.Name = "numericCustomPolarAltitudeDegs";
			this.numericCustomPolarAltitudeDegs.Size = new System.Drawing.Size(79, 20);
			this.numericCustomPolarAltitudeDegs.TabIndex = 3;
			this.numericCustomPolarAltitudeDegs.Value = new decimal(new int[] { 0, 0, 0, 0 });
			// 
			// SimulatedMountSettingsPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tableLayoutVerticalStack);
			this.Name = "SimulatedMountSettingsPanel";
			this.Size = new System.Drawing.Size(450, 543);
			this.tableLayoutVerticalStack.ResumeLayout(false);
			this.tableLayoutVerticalStack.PerformLayout();
			this.groupPanelMotionSettings.ResumeLayout(false);
			this.groupPanelMotionSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericVelDegsPerSec)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericApproachTimeConstant)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAccelDegsPerSecSqr)).EndInit();
			this.ucGroupPanel1.ResumeLayout(false);
			this.ucGroupPanel1.PerformLayout();
			this.ucGroupPanel2.ResumeLayout(false);
			this.ucGroupPanel2.PerformLayout();
			this.panelMountGeometryContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.numericParkAltitudeDegs)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericParkAzimuthDegs)).EndInit();
			this.groupPanelAxisLimits.ResumeLayout(false);
			this.groupPanelAxisLimits.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericAxis1NegativeLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAxis1PositiveLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAxis0NegativeLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericAxis0PositiveLimit)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericCustomPolarAltitudeDegs)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TableLayoutPanel tableLayoutVerticalStack;
		private TalviRen.UserControls.ucGroupPanel ucGroupPanel1;
		private System.Windows.Forms.CheckBox checkBoxEnableMotors;
		private System.Windows.Forms.CheckBox checkBoxAutoConnectToMount;
		private System.Windows.Forms.Button buttonShowAdvanced;
		private TalviRen.UserControls.ucGroupPanel ucGroupPanel2;
		private System.Windows.Forms.ComboBox comboBoxMountGeometry;
		private TalviRen.UserControls.ucDoubleUpDown numericParkAltitudeDegs;
		private TalviRen.UserControls.ucDoubleUpDown numericParkAzimuthDegs;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Label label28;
		private TalviRen.UserControls.ucGroupPanel groupPanelAxisLimits;
		private TalviRen.UserControls.ucDoubleUpDown numericAxis1NegativeLimit;
		private TalviRen.UserControls.ucDoubleUpDown numericAxis1PositiveLimit;
		private TalviRen.UserControls.ucDoubleUpDown numericAxis0NegativeLimit;
		private System.Windows.Forms.Label label36;
		private TalviRen.UserControls.ucDoubleUpDown numericAxis0PositiveLimit;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.Label labelAxis1Limits;
		private System.Windows.Forms.Label label39;
		private System.Windows.Forms.Label label34;
		private System.Windows.Forms.Label labelAxis0Limits;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.Label label41;
		private System.Windows.Forms.Label label43;
		private TalviRen.UserControls.ucGroupPanel groupPanelMotionSettings;
		private TalviRen.UserControls.ucDoubleUpDown numericVelDegsPerSec;
		private TalviRen.UserControls.ucDoubleUpDown numericApproachTimeConstant;
		private System.Windows.Forms.Label label2;
		private TalviRen.UserControls.ucDoubleUpDown numericAccelDegsPerSecSqr;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.LinkLabel linkLabelRestoreDefaults2;
		private System.Windows.Forms.LinkLabel linkLabelRestoreDefaults1;
		private System.Windows.Forms.Panel panelMountGeometryContainer;
		private TalviRen.UserControls.ucDoubleUpDown numericCustomPolarAltitudeDegs;
		private System.Windows.Forms.Label labelPolarAltitude;
	}
}
