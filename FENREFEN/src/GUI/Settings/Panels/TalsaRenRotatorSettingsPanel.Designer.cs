namespace FENREFEN.GUI.Settings.Panels
{
    partial class TalsaRenRotatorSettingsPanel
    {
        private System.ComponentModel.IContainer components = null;
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Component Designer generated code
        
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonShowAdvanced = new System.Windows.Forms.Button();
            this.ucGroupPanel1 = new TalviRen.UserControls.ucGroupPanel();
            this.checkBoxAutoEnableMotors = new System.Windows.Forms.CheckBox();
            this.groupPanelControllerSettings = new TalviRen.UserControls.ucGroupPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControllerSettingsContainer = new System.Windows.Forms.Panel();
            this.labelControllerSettingsPlaceholder = new System.Windows.Forms.Label();
            this.groupPanelEncoderInitSettings = new TalviRen.UserControls.ucGroupPanel();
            this.linkLabelRestoreDefaults2 = new System.Windows.Forms.LinkLabel();
            this.checkBoxUnwinderUseCwSensor = new System.Windows.Forms.CheckBox();
            this.checkBoxUnwinderUseCcwSensor = new System.Windows.Forms.CheckBox();
            this.numericUnwinderMinPosDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.numericUnwinderMaxPosDegsIfCcwHigh = new TalviRen.UserControls.ucDoubleUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.numericUnwinderMaxPosDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.label20 = new System.Windows.Forms.Label();
            this.numericUnwinderMaxPosDegsIfCwLow = new TalviRen.UserControls.ucDoubleUpDown();
            this.label18 = new System.Windows.Forms.Label();
            this.numericUnwinderMinPosDegsIfCwHigh = new TalviRen.UserControls.ucDoubleUpDown();
            this.label16 = new System.Windows.Forms.Label();
            this.numericUnwinderMinPosDegsIfCcwLow = new TalviRen.UserControls.ucDoubleUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.ucSingleAxisSettings = new ucSingleAxisSettings();
            this.tableLayoutPanel1.SuspendLayout();
            this.ucGroupPanel1.SuspendLayout();
            this.groupPanelControllerSettings.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panelControllerSettingsContainer.SuspendLayout();
            this.groupPanelEncoderInitSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegsIfCcwHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegsIfCwLow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegsIfCwHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegsIfCcwLow)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.buttonShowAdvanced, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.ucGroupPanel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelControllerSettings, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelEncoderInitSettings, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.ucSingleAxisSettings, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(450, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(450, 552);
            this.tableLayoutPanel1.TabIndex = 51;
            // 
            // buttonShowAdvanced
            // 
            this.buttonShowAdvanced.Location = new System.Drawing.Point(3, 526);
            this.buttonShowAdvanced.Name = "buttonShowAdvanced";
            this.buttonShowAdvanced.Size = new System.Drawing.Size(164, 23);
            this.buttonShowAdvanced.TabIndex = 47;
            this.buttonShowAdvanced.Text = "Show advanced options";
            this.buttonShowAdvanced.UseVisualStyleBackColor = true;
            this.buttonShowAdvanced.Click += new System.EventHandler(this.buttonShowAdvanced_Click);
            // 
            // ucGroupPanel1
            // 
            this.ucGroupPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ucGroupPanel1.AutoSize = true;
            this.ucGroupPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ucGroupPanel1.BorderColor = System.Drawing.Color.Transparent;
            this.ucGroupPanel1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucGroupPanel1.CaptionText = "Startup";
            this.ucGroupPanel1.Controls.Add(this.checkBoxAutoEnableMotors);
            this.ucGroupPanel1.IsCollapsible = true;
            this.ucGroupPanel1.Location = new System.Drawing.Point(3, 91);
            this.ucGroupPanel1.MinimumSize = new System.Drawing.Size(387, 0);
            this.ucGroupPanel1.Name = "ucGroupPanel1";
            this.ucGroupPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.ucGroupPanel1.Size = new System.Drawing.Size(444, 51);
            this.ucGroupPanel1.TabIndex = 46;
            // 
            // checkBoxAutoEnableMotors
            // 
            this.checkBoxAutoEnableMotors.AutoSize = true;
            this.checkBoxAutoEnableMotors.Location = new System.Drawing.Point(6, 28);
            this.checkBoxAutoEnableMotors.Name = "checkBoxAutoEnableMotors";
            this.checkBoxAutoEnableMotors.Size = new System.Drawing.Size(173, 17);
            this.checkBoxAutoEnableMotors.TabIndex = 44;
            this.checkBoxAutoEnableMotors.Text = "Enable motor when connecting";
            this.checkBoxAutoEnableMotors.UseVisualStyleBackColor = true;
            // 
            // groupPanelControllerSettings
            // 
            this.groupPanelControllerSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelControllerSettings.AutoSize = true;
            this.groupPanelControllerSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelControllerSettings.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelControllerSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelControllerSettings.CaptionText = "Controller settings";
            this.groupPanelControllerSettings.CaptionUnderlineWidth = 2;
            this.groupPanelControllerSettings.Controls.Add(this.tableLayoutPanel2);
            this.groupPanelControllerSettings.IsCollapsible = true;
            this.groupPanelControllerSettings.Location = new System.Drawing.Point(3, 3);
            this.groupPanelControllerSettings.MinimumSize = new System.Drawing.Size(387, 0);
            this.groupPanelControllerSettings.Name = "groupPanelControllerSettings";
            this.groupPanelControllerSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelControllerSettings.Size = new System.Drawing.Size(444, 82);
            this.groupPanelControllerSettings.TabIndex = 45;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.panelControllerSettingsContainer, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 23);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 1;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(206, 56);
            this.tableLayoutPanel2.TabIndex = 52;
            // 
            // panelControllerSettingsContainer
            // 
            this.panelControllerSettingsContainer.AutoSize = true;
            this.panelControllerSettingsContainer.Controls.Add(this.labelControllerSettingsPlaceholder);
            this.panelControllerSettingsContainer.Location = new System.Drawing.Point(3, 3);
            this.panelControllerSettingsContainer.MinimumSize = new System.Drawing.Size(200, 50);
            this.panelControllerSettingsContainer.Name = "panelControllerSettingsContainer";
            this.panelControllerSettingsContainer.Size = new System.Drawing.Size(200, 50);
            this.panelControllerSettingsContainer.TabIndex = 54;
            // 
            // labelControllerSettingsPlaceholder
            // 
            this.labelControllerSettingsPlaceholder.AutoSize = true;
            this.labelControllerSettingsPlaceholder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelControllerSettingsPlaceholder.Location = new System.Drawing.Point(3, 3);
            this.labelControllerSettingsPlaceholder.Margin = new System.Windows.Forms.Padding(3);
            this.labelControllerSettingsPlaceholder.Name = "labelControllerSettingsPlaceholder";
            this.labelControllerSettingsPlaceholder.Size = new System.Drawing.Size(172, 28);
            this.labelControllerSettingsPlaceholder.TabIndex = 51;
            this.labelControllerSettingsPlaceholder.Text = "This content will get replaced with \r\nthe shared controller settings";
            // 
            // groupPanelEncoderInitSettings
            // 
            this.groupPanelEncoderInitSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelEncoderInitSettings.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelEncoderInitSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelEncoderInitSettings.CaptionText = "Encoder initialization settings";
            this.groupPanelEncoderInitSettings.Controls.Add(this.linkLabelRestoreDefaults2);
            this.groupPanelEncoderInitSettings.Controls.Add(this.checkBoxUnwinderUseCwSensor);
            this.groupPanelEncoderInitSettings.Controls.Add(this.checkBoxUnwinderUseCcwSensor);
            this.groupPanelEncoderInitSettings.Controls.Add(this.numericUnwinderMinPosDegs);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label4);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label5);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label15);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label21);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label19);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label17);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label6);
            this.groupPanelEncoderInitSettings.Controls.Add(this.numericUnwinderMaxPosDegsIfCcwHigh);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label14);
            this.groupPanelEncoderInitSettings.Controls.Add(this.numericUnwinderMaxPosDegs);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label20);
            this.groupPanelEncoderInitSettings.Controls.Add(this.numericUnwinderMaxPosDegsIfCwLow);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label18);
            this.groupPanelEncoderInitSettings.Controls.Add(this.numericUnwinderMinPosDegsIfCwHigh);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label16);
            this.groupPanelEncoderInitSettings.Controls.Add(this.numericUnwinderMinPosDegsIfCcwLow);
            this.groupPanelEncoderInitSettings.Controls.Add(this.label8);
            this.groupPanelEncoderInitSettings.IsCollapsible = true;
            this.groupPanelEncoderInitSettings.Location = new System.Drawing.Point(3, 284);
            this.groupPanelEncoderInitSettings.Name = "groupPanelEncoderInitSettings";
            this.groupPanelEncoderInitSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelEncoderInitSettings.Size = new System.Drawing.Size(444, 236);
            this.groupPanelEncoderInitSettings.TabIndex = 44;
            // 
            // linkLabelRestoreDefaults2
            // 
            this.linkLabelRestoreDefaults2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelRestoreDefaults2.AutoSize = true;
            this.linkLabelRestoreDefaults2.Location = new System.Drawing.Point(354, 23);
            this.linkLabelRestoreDefaults2.Name = "linkLabelRestoreDefaults2";
            this.linkLabelRestoreDefaults2.Size = new System.Drawing.Size(84, 13);
            this.linkLabelRestoreDefaults2.TabIndex = 46;
            this.linkLabelRestoreDefaults2.TabStop = true;
            this.linkLabelRestoreDefaults2.Text = "Restore defaults";
            this.linkLabelRestoreDefaults2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            // 
            // checkBoxUnwinderUseCwSensor
            // 
            this.checkBoxUnwinderUseCwSensor.AutoSize = true;
            this.checkBoxUnwinderUseCwSensor.Location = new System.Drawing.Point(164, 207);
            this.checkBoxUnwinderUseCwSensor.Name = "checkBoxUnwinderUseCwSensor";
            this.checkBoxUnwinderUseCwSensor.Size = new System.Drawing.Size(102, 17);
            this.checkBoxUnwinderUseCwSensor.TabIndex = 64;
            this.checkBoxUnwinderUseCwSensor.Text = "Use CW Sensor";
            this.checkBoxUnwinderUseCwSensor.UseVisualStyleBackColor = true;
            // 
            // checkBoxUnwinderUseCcwSensor
            // 
            this.checkBoxUnwinderUseCcwSensor.AutoSize = true;
            this.checkBoxUnwinderUseCcwSensor.Location = new System.Drawing.Point(164, 184);
            this.checkBoxUnwinderUseCcwSensor.Name = "checkBoxUnwinderUseCcwSensor";
            this.checkBoxUnwinderUseCcwSensor.Size = new System.Drawing.Size(109, 17);
            this.checkBoxUnwinderUseCcwSensor.TabIndex = 63;
            this.checkBoxUnwinderUseCcwSensor.Text = "Use CCW Sensor";
            this.checkBoxUnwinderUseCcwSensor.UseVisualStyleBackColor = true;
            // 
            // numericUnwinderMinPosDegs
            // 
            this.numericUnwinderMinPosDegs.DoubleValue = 0D;
            this.numericUnwinderMinPosDegs.IntValue = 0;
            this.numericUnwinderMinPosDegs.Location = new System.Drawing.Point(164, 28);
            this.numericUnwinderMinPosDegs.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericUnwinderMinPosDegs.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericUnwinderMinPosDegs.Name = "numericUnwinderMinPosDegs";
            this.numericUnwinderMinPosDegs.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMinPosDegs.TabIndex = 57;
            this.numericUnwinderMinPosDegs.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 30);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(111, 13);
            this.label4.TabIndex = 56;
            this.label4.Text = "Minimim valid position:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(249, 30);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(45, 13);
            this.label5.TabIndex = 55;
            this.label5.Text = "degrees";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(249, 82);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(45, 13);
            this.label15.TabIndex = 53;
            this.label15.Text = "degrees";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(249, 160);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(45, 13);
            this.label21.TabIndex = 54;
            this.label21.Text = "degrees";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(249, 134);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(45, 13);
            this.label19.TabIndex = 51;
            this.label19.Text = "degrees";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(249, 108);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(45, 13);
            this.label17.TabIndex = 50;
            this.label17.Text = "degrees";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(249, 56);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(45, 13);
            this.label6.TabIndex = 52;
            this.label6.Text = "degrees";
            // 
            // numericUnwinderMaxPosDegsIfCcwHigh
            // 
            this.numericUnwinderMaxPosDegsIfCcwHigh.DoubleValue = 0D;
            this.numericUnwinderMaxPosDegsIfCcwHigh.IntValue = 0;
            this.numericUnwinderMaxPosDegsIfCcwHigh.Location = new System.Drawing.Point(164, 80);
            this.numericUnwinderMaxPosDegsIfCcwHigh.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericUnwinderMaxPosDegsIfCcwHigh.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericUnwinderMaxPosDegsIfCcwHigh.Name = "numericUnwinderMaxPosDegsIfCcwHigh";
            this.numericUnwinderMaxPosDegsIfCcwHigh.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMaxPosDegsIfCcwHigh.TabIndex = 59;
            this.numericUnwinderMaxPosDegsIfCcwHigh.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(3, 82);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(154, 13);
            this.label14.TabIndex = 49;
            this.label14.Text = "Maximum position if CCW High:";
            // 
            // numericUnwinderMaxPosDegs
            // 
            this.numericUnwinderMaxPosDegs.DoubleValue = 0D;
            this.numericUnwinderMaxPosDegs.IntValue = 0;
            this.numericUnwinderMaxPosDegs.Location = new System.Drawing.Point(164, 158);
            this.numericUnwinderMaxPosDegs.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericUnwinderMaxPosDegs.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericUnwinderMaxPosDegs.Name = "numericUnwinderMaxPosDegs";
            this.numericUnwinderMaxPosDegs.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMaxPosDegs.TabIndex = 60;
            this.numericUnwinderMaxPosDegs.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(3, 160);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(118, 13);
            this.label20.TabIndex = 48;
            this.label20.Text = "Maximum valid position:";
            // 
            // numericUnwinderMaxPosDegsIfCwLow
            // 
            this.numericUnwinderMaxPosDegsIfCwLow.DoubleValue = 0D;
            this.numericUnwinderMaxPosDegsIfCwLow.IntValue = 0;
            this.numericUnwinderMaxPosDegsIfCwLow.Location = new System.Drawing.Point(164, 132);
            this.numericUnwinderMaxPosDegsIfCwLow.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericUnwinderMaxPosDegsIfCwLow.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericUnwinderMaxPosDegsIfCwLow.Name = "numericUnwinderMaxPosDegsIfCwLow";
            this.numericUnwinderMaxPosDegsIfCwLow.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMaxPosDegsIfCwLow.TabIndex = 61;
            this.numericUnwinderMaxPosDegsIfCwLow.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(3, 134);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(145, 13);
            this.label18.TabIndex = 47;
            this.label18.Text = "Maximum position if CW Low:";
            // 
            // numericUnwinderMinPosDegsIfCwHigh
            // 
            this.numericUnwinderMinPosDegsIfCwHigh.DoubleValue = 0D;
            this.numericUnwinderMinPosDegsIfCwHigh.IntValue = 0;
            this.numericUnwinderMinPosDegsIfCwHigh.Location = new System.Drawing.Point(164, 106);
            this.numericUnwinderMinPosDegsIfCwHigh.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericUnwinderMinPosDegsIfCwHigh.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericUnwinderMinPosDegsIfCwHigh.Name = "numericUnwinderMinPosDegsIfCwHigh";
            this.numericUnwinderMinPosDegsIfCwHigh.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMinPosDegsIfCwHigh.TabIndex = 62;
            this.numericUnwinderMinPosDegsIfCwHigh.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(3, 108);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(144, 13);
            this.label16.TabIndex = 46;
            this.label16.Text = "Minimum position if CW High:";
            // 
            // numericUnwinderMinPosDegsIfCcwLow
            // 
            this.numericUnwinderMinPosDegsIfCcwLow.DoubleValue = 0D;
            this.numericUnwinderMinPosDegsIfCcwLow.IntValue = 0;
            this.numericUnwinderMinPosDegsIfCcwLow.Location = new System.Drawing.Point(164, 54);
            this.numericUnwinderMinPosDegsIfCcwLow.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericUnwinderMinPosDegsIfCcwLow.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericUnwinderMinPosDegsIfCcwLow.Name = "numericUnwinderMinPosDegsIfCcwLow";
            this.numericUnwinderMinPosDegsIfCcwLow.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMinPosDegsIfCcwLow.TabIndex = 58;
            this.numericUnwinderMinPosDegsIfCcwLow.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 56);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(149, 13);
            this.label8.TabIndex = 45;
            this.label8.Text = "Minimum position if CCW Low:";
            // 
            // ucSingleAxisSettings
            // 
            this.ucSingleAxisSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ucSingleAxisSettings.AutoSize = true;
            this.ucSingleAxisSettings.BorderColor = System.Drawing.Color.Transparent;
            this.ucSingleAxisSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucSingleAxisSettings.CaptionText = "Axis settings";
            this.ucSingleAxisSettings.IsCollapsible = true;
            this.ucSingleAxisSettings.LabelColumnWidth = 125F;
            this.ucSingleAxisSettings.Location = new System.Drawing.Point(3, 148);
            this.ucSingleAxisSettings.Name = "ucSingleAxisSettings";
            this.ucSingleAxisSettings.Padding = new System.Windows.Forms.Padding(3);
            this.ucSingleAxisSettings.ShowAcceleration = true;
            this.ucSingleAxisSettings.ShowScaleFactor = false;
            this.ucSingleAxisSettings.Size = new System.Drawing.Size(444, 130);
            this.ucSingleAxisSettings.TabIndex = 48;
            this.ucSingleAxisSettings.UseFocuserUnits = false;
            // 
            // TalsaRenRotatorSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TalsaRenRotatorSettingsPanel";
            this.Size = new System.Drawing.Size(450, 552);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ucGroupPanel1.ResumeLayout(false);
            this.ucGroupPanel1.PerformLayout();
            this.groupPanelControllerSettings.ResumeLayout(false);
            this.groupPanelControllerSettings.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panelControllerSettingsContainer.ResumeLayout(false);
            this.panelControllerSettingsContainer.PerformLayout();
            this.groupPanelEncoderInitSettings.ResumeLayout(false);
            this.groupPanelEncoderInitSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegsIfCcwHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegsIfCwLow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegsIfCwHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegsIfCcwLow)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TalviRen.UserControls.ucGroupPanel groupPanelControllerSettings;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private TalviRen.UserControls.ucGroupPanel groupPanelEncoderInitSettings;
        private System.Windows.Forms.Panel panelControllerSettingsContainer;
        private System.Windows.Forms.Label labelControllerSettingsPlaceholder;
        private TalviRen.UserControls.ucGroupPanel ucGroupPanel1;
        private System.Windows.Forms.CheckBox checkBoxAutoEnableMotors;
        private System.Windows.Forms.CheckBox checkBoxUnwinderUseCwSensor;
        private System.Windows.Forms.CheckBox checkBoxUnwinderUseCcwSensor;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMinPosDegs;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label6;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMaxPosDegsIfCcwHigh;
        private System.Windows.Forms.Label label14;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMaxPosDegs;
        private System.Windows.Forms.Label label20;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMaxPosDegsIfCwLow;
        private System.Windows.Forms.Label label18;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMinPosDegsIfCwHigh;
        private System.Windows.Forms.Label label16;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMinPosDegsIfCcwLow;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button buttonShowAdvanced;
        private System.Windows.Forms.LinkLabel linkLabelRestoreDefaults2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ucSingleAxisSettings ucSingleAxisSettings;

        #endregion
    }
}
