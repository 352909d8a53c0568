namespace FENREFEN.GUI.Settings.Panels
{
    partial class WelteRiaFocuserSettingsPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupPanelStartup = new TalviRen.UserControls.ucGroupPanel();
            this.checkBoxEnableMotors = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoConnect = new System.Windows.Forms.CheckBox();
            this.groupPanelControllerSettings = new TalviRen.UserControls.ucGroupPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControllerSettingsContainer = new System.Windows.Forms.Panel();
            this.labelControllerSettingsPlaceholder = new System.Windows.Forms.Label();
            this.checkBoxIgnoreFocuser = new System.Windows.Forms.CheckBox();
            this.labelControllerSharedWith = new System.Windows.Forms.Label();
            this.panelControllerSelection = new System.Windows.Forms.Panel();
            this.comboBoxSelectedController = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupPanelHomingSettings = new TalviRen.UserControls.ucGroupPanel();
            this.linkLabelRestoreDefault2 = new System.Windows.Forms.LinkLabel();
            this.checkBoxHomingMoveToFinalTarget = new System.Windows.Forms.CheckBox();
            this.numericHomingSearchVelocity = new TalviRen.UserControls.ucDoubleUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label23 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.numericHomingPositiveSearchDistance = new TalviRen.UserControls.ucDoubleUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.numericHomingFinalTarget = new TalviRen.UserControls.ucDoubleUpDown();
            this.label22 = new System.Windows.Forms.Label();
            this.numericHomingPositivePositionLimit = new TalviRen.UserControls.ucDoubleUpDown();
            this.label20 = new System.Windows.Forms.Label();
            this.numericHomingNegativePositionLimit = new TalviRen.UserControls.ucDoubleUpDown();
            this.label18 = new System.Windows.Forms.Label();
            this.numericHomingHomePosition = new TalviRen.UserControls.ucDoubleUpDown();
            this.label16 = new System.Windows.Forms.Label();
            this.numericHomingNegativeSearchDistance = new TalviRen.UserControls.ucDoubleUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.buttonShowAdvanced = new System.Windows.Forms.Button();
            this.groupPanelBacklashSettings = new TalviRen.UserControls.ucGroupPanel();
            this.radioFinalApproachPositive = new System.Windows.Forms.RadioButton();
            this.radioFinalApproachNegative = new System.Windows.Forms.RadioButton();
            this.checkBoxEnableBacklashCompensation = new System.Windows.Forms.CheckBox();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.numericBacklashOvershootMicrons = new TalviRen.UserControls.ucDoubleUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label24 = new System.Windows.Forms.Label();
            this.ucSingleAxisSettings = new FENREFEN.GUI.Settings.Panels.ucSingleAxisSettings();
            this.groupPanelMotorPower = new TalviRen.UserControls.ucGroupPanel();
            this.checkBoxMotorOffWhenStopped = new System.Windows.Forms.CheckBox();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.numericMotorOffMaxPositionErrorCounts = new TalviRen.UserControls.ucDoubleUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupPanelStartup.SuspendLayout();
            this.groupPanelControllerSettings.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.panelControllerSettingsContainer.SuspendLayout();
            this.panelControllerSelection.SuspendLayout();
            this.groupPanelHomingSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingSearchVelocity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingPositiveSearchDistance)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingFinalTarget)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingPositivePositionLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingNegativePositionLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingHomePosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingNegativeSearchDistance)).BeginInit();
            this.groupPanelBacklashSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericBacklashOvershootMicrons)).BeginInit();
            this.groupPanelMotorPower.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMotorOffMaxPositionErrorCounts)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.groupPanelStartup, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelControllerSettings, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelHomingSettings, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.buttonShowAdvanced, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelBacklashSettings, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.ucSingleAxisSettings, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelMotorPower, 0, 4);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(450, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(450, 878);
            this.tableLayoutPanel1.TabIndex = 50;
            // 
            // groupPanelStartup
            // 
            this.groupPanelStartup.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelStartup.AutoSize = true;
            this.groupPanelStartup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelStartup.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelStartup.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelStartup.CaptionText = "Startup";
            this.groupPanelStartup.Controls.Add(this.checkBoxEnableMotors);
            this.groupPanelStartup.Controls.Add(this.checkBoxAutoConnect);
            this.groupPanelStartup.IsCollapsible = true;
            this.groupPanelStartup.Location = new System.Drawing.Point(3, 170);
            this.groupPanelStartup.Name = "groupPanelStartup";
            this.groupPanelStartup.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelStartup.Size = new System.Drawing.Size(444, 72);
            this.groupPanelStartup.TabIndex = 47;
            // 
            // checkBoxEnableMotors
            // 
            this.checkBoxEnableMotors.AutoSize = true;
            this.checkBoxEnableMotors.Location = new System.Drawing.Point(6, 49);
            this.checkBoxEnableMotors.Name = "checkBoxEnableMotors";
            this.checkBoxEnableMotors.Size = new System.Drawing.Size(173, 17);
            this.checkBoxEnableMotors.TabIndex = 44;
            this.checkBoxEnableMotors.Text = "Enable motor when connecting";
            this.checkBoxEnableMotors.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoConnect
            // 
            this.checkBoxAutoConnect.AutoSize = true;
            this.checkBoxAutoConnect.Location = new System.Drawing.Point(6, 26);
            this.checkBoxAutoConnect.Name = "checkBoxAutoConnect";
            this.checkBoxAutoConnect.Size = new System.Drawing.Size(140, 17);
            this.checkBoxAutoConnect.TabIndex = 44;
            this.checkBoxAutoConnect.Text = "Auto-connect to focuser";
            this.checkBoxAutoConnect.UseVisualStyleBackColor = true;
            // 
            // groupPanelControllerSettings
            // 
            this.groupPanelControllerSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelControllerSettings.AutoSize = true;
            this.groupPanelControllerSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelControllerSettings.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelControllerSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelControllerSettings.CaptionText = "Controller settings (WelteRia)";
            this.groupPanelControllerSettings.CaptionUnderlineWidth = 2;
            this.groupPanelControllerSettings.Controls.Add(this.tableLayoutPanel3);
            this.groupPanelControllerSettings.IsCollapsible = true;
            this.groupPanelControllerSettings.Location = new System.Drawing.Point(3, 3);
            this.groupPanelControllerSettings.MinimumSize = new System.Drawing.Size(387, 0);
            this.groupPanelControllerSettings.Name = "groupPanelControllerSettings";
            this.groupPanelControllerSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelControllerSettings.Size = new System.Drawing.Size(444, 161);
            this.groupPanelControllerSettings.TabIndex = 45;
            // 
            // tableLayoutPanel3
            // 
            this.tableLayoutPanel3.AutoSize = true;
            this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel3.ColumnCount = 1;
            this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel3.Controls.Add(this.panelControllerSettingsContainer, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.checkBoxIgnoreFocuser, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.labelControllerSharedWith, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.panelControllerSelection, 0, 0);
            this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 23);
            this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            this.tableLayoutPanel3.RowCount = 4;
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel3.Size = new System.Drawing.Size(333, 135);
            this.tableLayoutPanel3.TabIndex = 53;
            // 
            // panelControllerSettingsContainer
            // 
            this.panelControllerSettingsContainer.AutoSize = true;
            this.panelControllerSettingsContainer.Controls.Add(this.labelControllerSettingsPlaceholder);
            this.panelControllerSettingsContainer.Location = new System.Drawing.Point(3, 59);
            this.panelControllerSettingsContainer.MinimumSize = new System.Drawing.Size(200, 50);
            this.panelControllerSettingsContainer.Name = "panelControllerSettingsContainer";
            this.panelControllerSettingsContainer.Size = new System.Drawing.Size(200, 50);
            this.panelControllerSettingsContainer.TabIndex = 20;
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
            // checkBoxIgnoreFocuser
            // 
            this.checkBoxIgnoreFocuser.AutoSize = true;
            this.checkBoxIgnoreFocuser.Location = new System.Drawing.Point(3, 115);
            this.checkBoxIgnoreFocuser.Name = "checkBoxIgnoreFocuser";
            this.checkBoxIgnoreFocuser.Size = new System.Drawing.Size(283, 17);
            this.checkBoxIgnoreFocuser.TabIndex = 44;
            this.checkBoxIgnoreFocuser.Text = "Ignore focuser (use temerature, fans, and heaters only)";
            this.checkBoxIgnoreFocuser.UseVisualStyleBackColor = true;
            // 
            // labelControllerSharedWith
            // 
            this.labelControllerSharedWith.AutoSize = true;
            this.labelControllerSharedWith.Location = new System.Drawing.Point(3, 40);
            this.labelControllerSharedWith.Margin = new System.Windows.Forms.Padding(3);
            this.labelControllerSharedWith.Name = "labelControllerSharedWith";
            this.labelControllerSharedWith.Size = new System.Drawing.Size(161, 13);
            this.labelControllerSharedWith.TabIndex = 10;
            this.labelControllerSharedWith.Text = "Shared with: Series 5 Rotator #1";
            // 
            // panelControllerSelection
            // 
            this.panelControllerSelection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelControllerSelection.Controls.Add(this.comboBoxSelectedController);
            this.panelControllerSelection.Controls.Add(this.label9);
            this.panelControllerSelection.Location = new System.Drawing.Point(3, 3);
            this.panelControllerSelection.Name = "panelControllerSelection";
            this.panelControllerSelection.Size = new System.Drawing.Size(327, 31);
            this.panelControllerSelection.TabIndex = 0;
            // 
            // comboBoxSelectedController
            // 
            this.comboBoxSelectedController.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSelectedController.FormattingEnabled = true;
            this.comboBoxSelectedController.Location = new System.Drawing.Point(63, 5);
            this.comboBoxSelectedController.Name = "comboBoxSelectedController";
            this.comboBoxSelectedController.Size = new System.Drawing.Size(246, 21);
            this.comboBoxSelectedController.TabIndex = 10;
            this.comboBoxSelectedController.SelectedIndexChanged += new System.EventHandler(this.comboBoxSelectedController_SelectedIndexChanged);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(3, 8);
            this.label9.Margin = new System.Windows.Forms.Padding(3);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(54, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Controller:";
            // 
            // groupPanelHomingSettings
            // 
            this.groupPanelHomingSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelHomingSettings.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelHomingSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelHomingSettings.CaptionText = "Homing settings";
            this.groupPanelHomingSettings.Controls.Add(this.linkLabelRestoreDefault2);
            this.groupPanelHomingSettings.Controls.Add(this.checkBoxHomingMoveToFinalTarget);
            this.groupPanelHomingSettings.Controls.Add(this.numericHomingSearchVelocity);
            this.groupPanelHomingSettings.Controls.Add(this.label4);
            this.groupPanelHomingSettings.Controls.Add(this.label5);
            this.groupPanelHomingSettings.Controls.Add(this.label15);
            this.groupPanelHomingSettings.Controls.Add(this.label23);
            this.groupPanelHomingSettings.Controls.Add(this.label21);
            this.groupPanelHomingSettings.Controls.Add(this.label19);
            this.groupPanelHomingSettings.Controls.Add(this.label17);
            this.groupPanelHomingSettings.Controls.Add(this.label6);
            this.groupPanelHomingSettings.Controls.Add(this.numericHomingPositiveSearchDistance);
            this.groupPanelHomingSettings.Controls.Add(this.label14);
            this.groupPanelHomingSettings.Controls.Add(this.numericHomingFinalTarget);
            this.groupPanelHomingSettings.Controls.Add(this.label22);
            this.groupPanelHomingSettings.Controls.Add(this.numericHomingPositivePositionLimit);
            this.groupPanelHomingSettings.Controls.Add(this.label20);
            this.groupPanelHomingSettings.Controls.Add(this.numericHomingNegativePositionLimit);
            this.groupPanelHomingSettings.Controls.Add(this.label18);
            this.groupPanelHomingSettings.Controls.Add(this.numericHomingHomePosition);
            this.groupPanelHomingSettings.Controls.Add(this.label16);
            this.groupPanelHomingSettings.Controls.Add(this.numericHomingNegativeSearchDistance);
            this.groupPanelHomingSettings.Controls.Add(this.label8);
            this.groupPanelHomingSettings.IsCollapsible = true;
            this.groupPanelHomingSettings.Location = new System.Drawing.Point(3, 610);
            this.groupPanelHomingSettings.Name = "groupPanelHomingSettings";
            this.groupPanelHomingSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelHomingSettings.Size = new System.Drawing.Size(444, 236);
            this.groupPanelHomingSettings.TabIndex = 44;
            // 
            // linkLabelRestoreDefault2
            // 
            this.linkLabelRestoreDefault2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelRestoreDefault2.AutoSize = true;
            this.linkLabelRestoreDefault2.Location = new System.Drawing.Point(354, 23);
            this.linkLabelRestoreDefault2.Name = "linkLabelRestoreDefault2";
            this.linkLabelRestoreDefault2.Size = new System.Drawing.Size(84, 13);
            this.linkLabelRestoreDefault2.TabIndex = 46;
            this.linkLabelRestoreDefault2.TabStop = true;
            this.linkLabelRestoreDefault2.Text = "Restore defaults";
            this.linkLabelRestoreDefault2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            // 
            // checkBoxHomingMoveToFinalTarget
            // 
            this.checkBoxHomingMoveToFinalTarget.AutoSize = true;
            this.checkBoxHomingMoveToFinalTarget.Location = new System.Drawing.Point(6, 186);
            this.checkBoxHomingMoveToFinalTarget.Name = "checkBoxHomingMoveToFinalTarget";
            this.checkBoxHomingMoveToFinalTarget.Size = new System.Drawing.Size(156, 17);
            this.checkBoxHomingMoveToFinalTarget.TabIndex = 44;
            this.checkBoxHomingMoveToFinalTarget.Text = "Move to target after homing";
            this.checkBoxHomingMoveToFinalTarget.UseVisualStyleBackColor = true;
            // 
            // numericHomingSearchVelocity
            // 
            this.numericHomingSearchVelocity.DoubleValue = 0D;
            this.numericHomingSearchVelocity.IntValue = 0;
            this.numericHomingSearchVelocity.Location = new System.Drawing.Point(140, 26);
            this.numericHomingSearchVelocity.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericHomingSearchVelocity.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericHomingSearchVelocity.Name = "numericHomingSearchVelocity";
            this.numericHomingSearchVelocity.Size = new System.Drawing.Size(79, 20);
            this.numericHomingSearchVelocity.TabIndex = 41;
            this.numericHomingSearchVelocity.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 28);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(108, 13);
            this.label4.TabIndex = 34;
            this.label4.Text = "Initial search velocity:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(225, 28);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(65, 13);
            this.label5.TabIndex = 33;
            this.label5.Text = "microns/sec";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(225, 80);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(43, 13);
            this.label15.TabIndex = 31;
            this.label15.Text = "microns";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(225, 211);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(43, 13);
            this.label23.TabIndex = 31;
            this.label23.Text = "microns";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(225, 158);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(43, 13);
            this.label21.TabIndex = 31;
            this.label21.Text = "microns";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(225, 132);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(43, 13);
            this.label19.TabIndex = 31;
            this.label19.Text = "microns";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(225, 106);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(43, 13);
            this.label17.TabIndex = 31;
            this.label17.Text = "microns";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(225, 54);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(43, 13);
            this.label6.TabIndex = 31;
            this.label6.Text = "microns";
            // 
            // numericHomingPositiveSearchDistance
            // 
            this.numericHomingPositiveSearchDistance.DoubleValue = 0D;
            this.numericHomingPositiveSearchDistance.IntValue = 0;
            this.numericHomingPositiveSearchDistance.Location = new System.Drawing.Point(140, 78);
            this.numericHomingPositiveSearchDistance.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericHomingPositiveSearchDistance.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericHomingPositiveSearchDistance.Name = "numericHomingPositiveSearchDistance";
            this.numericHomingPositiveSearchDistance.Size = new System.Drawing.Size(79, 20);
            this.numericHomingPositiveSearchDistance.TabIndex = 43;
            this.numericHomingPositiveSearchDistance.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(3, 80);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(125, 13);
            this.label14.TabIndex = 30;
            this.label14.Text = "Positive search distance:";
            // 
            // numericHomingFinalTarget
            // 
            this.numericHomingFinalTarget.DoubleValue = 0D;
            this.numericHomingFinalTarget.IntValue = 0;
            this.numericHomingFinalTarget.Location = new System.Drawing.Point(140, 209);
            this.numericHomingFinalTarget.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericHomingFinalTarget.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericHomingFinalTarget.Name = "numericHomingFinalTarget";
            this.numericHomingFinalTarget.Size = new System.Drawing.Size(79, 20);
            this.numericHomingFinalTarget.TabIndex = 43;
            this.numericHomingFinalTarget.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(23, 211);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(41, 13);
            this.label22.TabIndex = 30;
            this.label22.Text = "Target:";
            // 
            // numericHomingPositivePositionLimit
            // 
            this.numericHomingPositivePositionLimit.DoubleValue = 0D;
            this.numericHomingPositivePositionLimit.IntValue = 0;
            this.numericHomingPositivePositionLimit.Location = new System.Drawing.Point(140, 156);
            this.numericHomingPositivePositionLimit.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericHomingPositivePositionLimit.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericHomingPositivePositionLimit.Name = "numericHomingPositivePositionLimit";
            this.numericHomingPositivePositionLimit.Size = new System.Drawing.Size(79, 20);
            this.numericHomingPositivePositionLimit.TabIndex = 43;
            this.numericHomingPositivePositionLimit.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(3, 158);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(106, 13);
            this.label20.TabIndex = 30;
            this.label20.Text = "Positive position limit:";
            // 
            // numericHomingNegativePositionLimit
            // 
            this.numericHomingNegativePositionLimit.DoubleValue = 0D;
            this.numericHomingNegativePositionLimit.IntValue = 0;
            this.numericHomingNegativePositionLimit.Location = new System.Drawing.Point(140, 130);
            this.numericHomingNegativePositionLimit.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericHomingNegativePositionLimit.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericHomingNegativePositionLimit.Name = "numericHomingNegativePositionLimit";
            this.numericHomingNegativePositionLimit.Size = new System.Drawing.Size(79, 20);
            this.numericHomingNegativePositionLimit.TabIndex = 43;
            this.numericHomingNegativePositionLimit.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(3, 132);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(112, 13);
            this.label18.TabIndex = 30;
            this.label18.Text = "Negative position limit:";
            // 
            // numericHomingHomePosition
            // 
            this.numericHomingHomePosition.DoubleValue = 0D;
            this.numericHomingHomePosition.IntValue = 0;
            this.numericHomingHomePosition.Location = new System.Drawing.Point(140, 104);
            this.numericHomingHomePosition.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericHomingHomePosition.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericHomingHomePosition.Name = "numericHomingHomePosition";
            this.numericHomingHomePosition.Size = new System.Drawing.Size(79, 20);
            this.numericHomingHomePosition.TabIndex = 43;
            this.numericHomingHomePosition.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(3, 106);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(77, 13);
            this.label16.TabIndex = 30;
            this.label16.Text = "Home position:";
            // 
            // numericHomingNegativeSearchDistance
            // 
            this.numericHomingNegativeSearchDistance.DoubleValue = 0D;
            this.numericHomingNegativeSearchDistance.IntValue = 0;
            this.numericHomingNegativeSearchDistance.Location = new System.Drawing.Point(140, 52);
            this.numericHomingNegativeSearchDistance.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericHomingNegativeSearchDistance.Minimum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            -2147483648});
            this.numericHomingNegativeSearchDistance.Name = "numericHomingNegativeSearchDistance";
            this.numericHomingNegativeSearchDistance.Size = new System.Drawing.Size(79, 20);
            this.numericHomingNegativeSearchDistance.TabIndex = 43;
            this.numericHomingNegativeSearchDistance.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 54);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(131, 13);
            this.label8.TabIndex = 30;
            this.label8.Text = "Negative search distance:";
            // 
            // buttonShowAdvanced
            // 
            this.buttonShowAdvanced.Location = new System.Drawing.Point(3, 852);
            this.buttonShowAdvanced.Name = "buttonShowAdvanced";
            this.buttonShowAdvanced.Size = new System.Drawing.Size(146, 23);
            this.buttonShowAdvanced.TabIndex = 46;
            this.buttonShowAdvanced.Text = "Show advanced settings";
            this.buttonShowAdvanced.UseVisualStyleBackColor = true;
            this.buttonShowAdvanced.Click += new System.EventHandler(this.buttonShowAdvanced_Click);
            // 
            // groupPanelBacklashSettings
            // 
            this.groupPanelBacklashSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelBacklashSettings.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelBacklashSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelBacklashSettings.CaptionText = "Backlash";
            this.groupPanelBacklashSettings.Controls.Add(this.radioFinalApproachPositive);
            this.groupPanelBacklashSettings.Controls.Add(this.radioFinalApproachNegative);
            this.groupPanelBacklashSettings.Controls.Add(this.checkBoxEnableBacklashCompensation);
            this.groupPanelBacklashSettings.Controls.Add(this.linkLabel1);
            this.groupPanelBacklashSettings.Controls.Add(this.numericBacklashOvershootMicrons);
            this.groupPanelBacklashSettings.Controls.Add(this.label1);
            this.groupPanelBacklashSettings.Controls.Add(this.label7);
            this.groupPanelBacklashSettings.Controls.Add(this.label24);
            this.groupPanelBacklashSettings.IsCollapsible = true;
            this.groupPanelBacklashSettings.Location = new System.Drawing.Point(3, 410);
            this.groupPanelBacklashSettings.Name = "groupPanelBacklashSettings";
            this.groupPanelBacklashSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelBacklashSettings.Size = new System.Drawing.Size(444, 111);
            this.groupPanelBacklashSettings.TabIndex = 44;
            // 
            // radioFinalApproachPositive
            // 
            this.radioFinalApproachPositive.AutoSize = true;
            this.radioFinalApproachPositive.Location = new System.Drawing.Point(284, 52);
            this.radioFinalApproachPositive.Name = "radioFinalApproachPositive";
            this.radioFinalApproachPositive.Size = new System.Drawing.Size(62, 17);
            this.radioFinalApproachPositive.TabIndex = 49;
            this.radioFinalApproachPositive.TabStop = true;
            this.radioFinalApproachPositive.Text = "Positive";
            this.radioFinalApproachPositive.UseVisualStyleBackColor = true;
            // 
            // radioFinalApproachNegative
            // 
            this.radioFinalApproachNegative.AutoSize = true;
            this.radioFinalApproachNegative.Location = new System.Drawing.Point(134, 52);
            this.radioFinalApproachNegative.Name = "radioFinalApproachNegative";
            this.radioFinalApproachNegative.Size = new System.Drawing.Size(144, 17);
            this.radioFinalApproachNegative.TabIndex = 48;
            this.radioFinalApproachNegative.TabStop = true;
            this.radioFinalApproachNegative.Text = "Negative (recommended)";
            this.radioFinalApproachNegative.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableBacklashCompensation
            // 
            this.checkBoxEnableBacklashCompensation.AutoSize = true;
            this.checkBoxEnableBacklashCompensation.Location = new System.Drawing.Point(6, 26);
            this.checkBoxEnableBacklashCompensation.Name = "checkBoxEnableBacklashCompensation";
            this.checkBoxEnableBacklashCompensation.Size = new System.Drawing.Size(174, 17);
            this.checkBoxEnableBacklashCompensation.TabIndex = 47;
            this.checkBoxEnableBacklashCompensation.Text = "Enable backlash compensation";
            this.checkBoxEnableBacklashCompensation.UseVisualStyleBackColor = true;
            // 
            // linkLabel1
            // 
            this.linkLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel1.AutoSize = true;
            this.linkLabel1.Location = new System.Drawing.Point(354, 23);
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.Size = new System.Drawing.Size(84, 13);
            this.linkLabel1.TabIndex = 46;
            this.linkLabel1.TabStop = true;
            this.linkLabel1.Text = "Restore defaults";
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            // 
            // numericBacklashOvershootMicrons
            // 
            this.numericBacklashOvershootMicrons.DoubleValue = 0D;
            this.numericBacklashOvershootMicrons.IntValue = 0;
            this.numericBacklashOvershootMicrons.Location = new System.Drawing.Point(108, 78);
            this.numericBacklashOvershootMicrons.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericBacklashOvershootMicrons.Name = "numericBacklashOvershootMicrons";
            this.numericBacklashOvershootMicrons.Size = new System.Drawing.Size(79, 20);
            this.numericBacklashOvershootMicrons.TabIndex = 41;
            this.numericBacklashOvershootMicrons.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 80);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(102, 13);
            this.label1.TabIndex = 34;
            this.label1.Text = "Overshoot distance:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(193, 80);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(43, 13);
            this.label7.TabIndex = 33;
            this.label7.Text = "microns";
            // 
            // label24
            // 
            this.label24.AutoSize = true;
            this.label24.Location = new System.Drawing.Point(3, 54);
            this.label24.Name = "label24";
            this.label24.Size = new System.Drawing.Size(123, 13);
            this.label24.TabIndex = 30;
            this.label24.Text = "Final approach direction:";
            // 
            // ucSingleAxisSettings
            // 
            this.ucSingleAxisSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucSingleAxisSettings.AutoSize = true;
            this.ucSingleAxisSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ucSingleAxisSettings.BorderColor = System.Drawing.Color.Transparent;
            this.ucSingleAxisSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucSingleAxisSettings.CaptionText = "Axis settings";
            this.ucSingleAxisSettings.IsCollapsible = true;
            this.ucSingleAxisSettings.LabelColumnWidth = 134F;
            this.ucSingleAxisSettings.Location = new System.Drawing.Point(3, 248);
            this.ucSingleAxisSettings.Name = "ucSingleAxisSettings";
            this.ucSingleAxisSettings.Padding = new System.Windows.Forms.Padding(3);
            this.ucSingleAxisSettings.ShowScaleFactor = true;
            this.ucSingleAxisSettings.Size = new System.Drawing.Size(444, 156);
            this.ucSingleAxisSettings.TabIndex = 48;
            this.ucSingleAxisSettings.UseFocuserUnits = true;
            // 
            // groupPanelMotorPower
            // 
            this.groupPanelMotorPower.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelMotorPower.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelMotorPower.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelMotorPower.CaptionText = "Motor power";
            this.groupPanelMotorPower.Controls.Add(this.checkBoxMotorOffWhenStopped);
            this.groupPanelMotorPower.Controls.Add(this.linkLabel2);
            this.groupPanelMotorPower.Controls.Add(this.numericMotorOffMaxPositionErrorCounts);
            this.groupPanelMotorPower.Controls.Add(this.label2);
            this.groupPanelMotorPower.Controls.Add(this.label3);
            this.groupPanelMotorPower.IsCollapsible = true;
            this.groupPanelMotorPower.Location = new System.Drawing.Point(3, 527);
            this.groupPanelMotorPower.Name = "groupPanelMotorPower";
            this.groupPanelMotorPower.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelMotorPower.Size = new System.Drawing.Size(444, 77);
            this.groupPanelMotorPower.TabIndex = 44;
            // 
            // checkBoxMotorOffWhenStopped
            // 
            this.checkBoxMotorOffWhenStopped.AutoSize = true;
            this.checkBoxMotorOffWhenStopped.Location = new System.Drawing.Point(6, 26);
            this.checkBoxMotorOffWhenStopped.Name = "checkBoxMotorOffWhenStopped";
            this.checkBoxMotorOffWhenStopped.Size = new System.Drawing.Size(170, 17);
            this.checkBoxMotorOffWhenStopped.TabIndex = 47;
            this.checkBoxMotorOffWhenStopped.Text = "Power off motor when stopped";
            this.checkBoxMotorOffWhenStopped.UseVisualStyleBackColor = true;
            // 
            // linkLabel2
            // 
            this.linkLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabel2.AutoSize = true;
            this.linkLabel2.Location = new System.Drawing.Point(354, 23);
            this.linkLabel2.Name = "linkLabel2";
            this.linkLabel2.Size = new System.Drawing.Size(84, 13);
            this.linkLabel2.TabIndex = 46;
            this.linkLabel2.TabStop = true;
            this.linkLabel2.Text = "Restore defaults";
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            // 
            // numericMotorOffMaxPositionErrorCounts
            // 
            this.numericMotorOffMaxPositionErrorCounts.DoubleValue = 0D;
            this.numericMotorOffMaxPositionErrorCounts.IntValue = 0;
            this.numericMotorOffMaxPositionErrorCounts.Location = new System.Drawing.Point(108, 52);
            this.numericMotorOffMaxPositionErrorCounts.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericMotorOffMaxPositionErrorCounts.Name = "numericMotorOffMaxPositionErrorCounts";
            this.numericMotorOffMaxPositionErrorCounts.Size = new System.Drawing.Size(79, 20);
            this.numericMotorOffMaxPositionErrorCounts.TabIndex = 41;
            this.numericMotorOffMaxPositionErrorCounts.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(93, 13);
            this.label2.TabIndex = 34;
            this.label2.Text = "Position threshold:";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(193, 54);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(81, 13);
            this.label3.TabIndex = 33;
            this.label3.Text = "encoder counts";
            // 
            // WelteRiaFocuserSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "WelteRiaFocuserSettingsPanel";
            this.Size = new System.Drawing.Size(450, 878);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupPanelStartup.ResumeLayout(false);
            this.groupPanelStartup.PerformLayout();
            this.groupPanelControllerSettings.ResumeLayout(false);
            this.groupPanelControllerSettings.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.panelControllerSettingsContainer.ResumeLayout(false);
            this.panelControllerSettingsContainer.PerformLayout();
            this.panelControllerSelection.ResumeLayout(false);
            this.panelControllerSelection.PerformLayout();
            this.groupPanelHomingSettings.ResumeLayout(false);
            this.groupPanelHomingSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingSearchVelocity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingPositiveSearchDistance)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingFinalTarget)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingPositivePositionLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingNegativePositionLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingHomePosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingNegativeSearchDistance)).EndInit();
            this.groupPanelBacklashSettings.ResumeLayout(false);
            this.groupPanelBacklashSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericBacklashOvershootMicrons)).EndInit();
            this.groupPanelMotorPower.ResumeLayout(false);
            this.groupPanelMotorPower.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMotorOffMaxPositionErrorCounts)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private TalviRen.UserControls.ucGroupPanel groupPanelControllerSettings;
        private TalviRen.UserControls.ucGroupPanel groupPanelHomingSettings;
        private System.Windows.Forms.CheckBox checkBoxHomingMoveToFinalTarget;
        private TalviRen.UserControls.ucDoubleUpDown numericHomingSearchVelocity;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label23;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label6;
        private TalviRen.UserControls.ucDoubleUpDown numericHomingPositiveSearchDistance;
        private System.Windows.Forms.Label label14;
        private TalviRen.UserControls.ucDoubleUpDown numericHomingFinalTarget;
        private System.Windows.Forms.Label label22;
        private TalviRen.UserControls.ucDoubleUpDown numericHomingPositivePositionLimit;
        private System.Windows.Forms.Label label20;
        private TalviRen.UserControls.ucDoubleUpDown numericHomingNegativePositionLimit;
        private System.Windows.Forms.Label label18;
        private TalviRen.UserControls.ucDoubleUpDown numericHomingHomePosition;
        private System.Windows.Forms.Label label16;
        private TalviRen.UserControls.ucDoubleUpDown numericHomingNegativeSearchDistance;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label labelControllerSettingsPlaceholder;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Panel panelControllerSettingsContainer;
        private System.Windows.Forms.Label labelControllerSharedWith;
        private System.Windows.Forms.Panel panelControllerSelection;
        private System.Windows.Forms.ComboBox comboBoxSelectedController;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Button buttonShowAdvanced;
        private System.Windows.Forms.LinkLabel linkLabelRestoreDefault2;
        private TalviRen.UserControls.ucGroupPanel groupPanelStartup;
        private System.Windows.Forms.CheckBox checkBoxEnableMotors;
        private System.Windows.Forms.CheckBox checkBoxAutoConnect;
        private TalviRen.UserControls.ucGroupPanel groupPanelBacklashSettings;
        private System.Windows.Forms.RadioButton radioFinalApproachPositive;
        private System.Windows.Forms.RadioButton radioFinalApproachNegative;
        private System.Windows.Forms.CheckBox checkBoxEnableBacklashCompensation;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private TalviRen.UserControls.ucDoubleUpDown numericBacklashOvershootMicrons;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label24;
        private ucSingleAxisSettings ucSingleAxisSettings;
        private System.Windows.Forms.CheckBox checkBoxIgnoreFocuser;
        private TalviRen.UserControls.ucGroupPanel groupPanelMotorPower;
        private System.Windows.Forms.CheckBox checkBoxMotorOffWhenStopped;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private TalviRen.UserControls.ucDoubleUpDown numericMotorOffMaxPositionErrorCounts;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
    }
}
