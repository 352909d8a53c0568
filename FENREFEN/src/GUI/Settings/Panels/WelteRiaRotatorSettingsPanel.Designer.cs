namespace FENREFEN.GUI.Settings.Panels
{
    partial class WelteRiaRotatorSettingsPanel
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
            this.groupPanelMotorPower = new TalviRen.UserControls.ucGroupPanel();
            this.checkBoxMotorOffWhenStopped = new System.Windows.Forms.CheckBox();
            this.linkLabel2 = new System.Windows.Forms.LinkLabel();
            this.numericMotorOffMaxPositionErrorCounts = new TalviRen.UserControls.ucDoubleUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.groupPanelStartup = new TalviRen.UserControls.ucGroupPanel();
            this.checkBoxEnableMotors = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoConnect = new System.Windows.Forms.CheckBox();
            this.buttonShowAdvanced = new System.Windows.Forms.Button();
            this.groupPanelControllerSettings = new TalviRen.UserControls.ucGroupPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControllerSettingsContainer = new System.Windows.Forms.Panel();
            this.labelControllerSettingsPlaceholder = new System.Windows.Forms.Label();
            this.labelControllerNotes = new System.Windows.Forms.Label();
            this.panelControllerSelection = new System.Windows.Forms.Panel();
            this.comboBoxSelectedController = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupPanelHomingSettings = new TalviRen.UserControls.ucGroupPanel();
            this.linkLabelRestoreDefaults2 = new System.Windows.Forms.LinkLabel();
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
            this.groupPanelDeviceAddress = new TalviRen.UserControls.ucGroupPanel();
            this.comboBoxWelteRiaAddress = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.ucSingleAxisSettings = new FENREFEN.GUI.Settings.Panels.ucSingleAxisSettings();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupPanelMotorPower.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMotorOffMaxPositionErrorCounts)).BeginInit();
            this.groupPanelStartup.SuspendLayout();
            this.groupPanelControllerSettings.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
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
            this.groupPanelDeviceAddress.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.groupPanelMotorPower, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelStartup, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.buttonShowAdvanced, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelControllerSettings, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelHomingSettings, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelDeviceAddress, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ucSingleAxisSettings, 0, 3);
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
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(450, 816);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // groupPanelMotorPower
            // 
            this.groupPanelMotorPower.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.groupPanelMotorPower.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelMotorPower.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelMotorPower.CaptionText = "Motor power";
            this.groupPanelMotorPower.Controls.Add(this.checkBoxMotorOffWhenStopped);
            this.groupPanelMotorPower.Controls.Add(this.linkLabel2);
            this.groupPanelMotorPower.Controls.Add(this.numericMotorOffMaxPositionErrorCounts);
            this.groupPanelMotorPower.Controls.Add(this.label2);
            this.groupPanelMotorPower.Controls.Add(this.label3);
            this.groupPanelMotorPower.IsCollapsible = true;
            this.groupPanelMotorPower.Location = new System.Drawing.Point(3, 465);
            this.groupPanelMotorPower.Name = "groupPanelMotorPower";
            this.groupPanelMotorPower.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelMotorPower.Size = new System.Drawing.Size(444, 77);
            this.groupPanelMotorPower.TabIndex = 50;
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
            this.linkLabel2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults2_LinkClicked);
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
            // groupPanelStartup
            // 
            this.groupPanelStartup.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.groupPanelStartup.AutoSize = true;
            this.groupPanelStartup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelStartup.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelStartup.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelStartup.CaptionText = "Startup";
            this.groupPanelStartup.Controls.Add(this.checkBoxEnableMotors);
            this.groupPanelStartup.Controls.Add(this.checkBoxAutoConnect);
            this.groupPanelStartup.IsCollapsible = true;
            this.groupPanelStartup.Location = new System.Drawing.Point(3, 225);
            this.groupPanelStartup.Name = "groupPanelStartup";
            this.groupPanelStartup.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelStartup.Size = new System.Drawing.Size(444, 72);
            this.groupPanelStartup.TabIndex = 48;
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
            this.checkBoxAutoConnect.Size = new System.Drawing.Size(135, 17);
            this.checkBoxAutoConnect.TabIndex = 44;
            this.checkBoxAutoConnect.Text = "Auto-connect to rotator";
            this.checkBoxAutoConnect.UseVisualStyleBackColor = true;
            // 
            // buttonShowAdvanced
            // 
            this.buttonShowAdvanced.Location = new System.Drawing.Point(3, 790);
            this.buttonShowAdvanced.Name = "buttonShowAdvanced";
            this.buttonShowAdvanced.Size = new System.Drawing.Size(146, 23);
            this.buttonShowAdvanced.TabIndex = 47;
            this.buttonShowAdvanced.Text = "Show advanced settings";
            this.buttonShowAdvanced.UseVisualStyleBackColor = true;
            this.buttonShowAdvanced.Click += new System.EventHandler(this.buttonShowAdvanced_Click);
            // 
            // groupPanelControllerSettings
            // 
            this.groupPanelControllerSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.groupPanelControllerSettings.AutoSize = true;
            this.groupPanelControllerSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelControllerSettings.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelControllerSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelControllerSettings.CaptionText = "Controller settings (WelteRia)";
            this.groupPanelControllerSettings.CaptionUnderlineWidth = 2;
            this.groupPanelControllerSettings.Controls.Add(this.tableLayoutPanel2);
            this.groupPanelControllerSettings.IsCollapsible = true;
            this.groupPanelControllerSettings.Location = new System.Drawing.Point(3, 3);
            this.groupPanelControllerSettings.MinimumSize = new System.Drawing.Size(387, 0);
            this.groupPanelControllerSettings.Name = "groupPanelControllerSettings";
            this.groupPanelControllerSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelControllerSettings.Size = new System.Drawing.Size(444, 138);
            this.groupPanelControllerSettings.TabIndex = 0;
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoSize = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.panelControllerSettingsContainer, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.labelControllerNotes, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.panelControllerSelection, 0, 0);
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 23);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 3;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel2.Size = new System.Drawing.Size(333, 112);
            this.tableLayoutPanel2.TabIndex = 0;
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
            this.labelControllerSettingsPlaceholder.TabIndex = 0;
            this.labelControllerSettingsPlaceholder.Text = "This content will get replaced with \r\nthe shared controller settings";
            // 
            // labelControllerNotes
            // 
            this.labelControllerNotes.AutoSize = true;
            this.labelControllerNotes.Location = new System.Drawing.Point(3, 40);
            this.labelControllerNotes.Margin = new System.Windows.Forms.Padding(3);
            this.labelControllerNotes.Name = "labelControllerNotes";
            this.labelControllerNotes.Size = new System.Drawing.Size(164, 13);
            this.labelControllerNotes.TabIndex = 10;
            this.labelControllerNotes.Text = "Shared with: Series 5 Focuser #1";
            // 
            // panelControllerSelection
            // 
            this.panelControllerSelection.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelControllerSelection.Controls.Add(this.comboBoxSelectedController);
            this.panelControllerSelection.Controls.Add(this.label1);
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
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 8);
            this.label1.Margin = new System.Windows.Forms.Padding(3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Controller:";
            // 
            // groupPanelHomingSettings
            // 
            this.groupPanelHomingSettings.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.groupPanelHomingSettings.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelHomingSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelHomingSettings.CaptionText = "Homing settings";
            this.groupPanelHomingSettings.Controls.Add(this.linkLabelRestoreDefaults2);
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
            this.groupPanelHomingSettings.Location = new System.Drawing.Point(3, 548);
            this.groupPanelHomingSettings.Name = "groupPanelHomingSettings";
            this.groupPanelHomingSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelHomingSettings.Size = new System.Drawing.Size(444, 236);
            this.groupPanelHomingSettings.TabIndex = 20;
            // 
            // linkLabelRestoreDefaults2
            // 
            this.linkLabelRestoreDefaults2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelRestoreDefaults2.AutoSize = true;
            this.linkLabelRestoreDefaults2.Location = new System.Drawing.Point(354, 23);
            this.linkLabelRestoreDefaults2.Name = "linkLabelRestoreDefaults2";
            this.linkLabelRestoreDefaults2.Size = new System.Drawing.Size(84, 13);
            this.linkLabelRestoreDefaults2.TabIndex = 81;
            this.linkLabelRestoreDefaults2.TabStop = true;
            this.linkLabelRestoreDefaults2.Text = "Restore defaults";
            this.linkLabelRestoreDefaults2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults2_LinkClicked);
            // 
            // checkBoxHomingMoveToFinalTarget
            // 
            this.checkBoxHomingMoveToFinalTarget.AutoSize = true;
            this.checkBoxHomingMoveToFinalTarget.Location = new System.Drawing.Point(6, 186);
            this.checkBoxHomingMoveToFinalTarget.Name = "checkBoxHomingMoveToFinalTarget";
            this.checkBoxHomingMoveToFinalTarget.Size = new System.Drawing.Size(156, 17);
            this.checkBoxHomingMoveToFinalTarget.TabIndex = 180;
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
            this.numericHomingSearchVelocity.TabIndex = 10;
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
            this.label4.TabIndex = 0;
            this.label4.Text = "Initial search velocity:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(225, 28);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(67, 13);
            this.label5.TabIndex = 20;
            this.label5.Text = "degrees/sec";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(225, 80);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(45, 13);
            this.label15.TabIndex = 80;
            this.label15.Text = "degrees";
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(225, 211);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(45, 13);
            this.label23.TabIndex = 210;
            this.label23.Text = "degrees";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(225, 158);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(45, 13);
            this.label21.TabIndex = 170;
            this.label21.Text = "degrees";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(225, 132);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(45, 13);
            this.label19.TabIndex = 140;
            this.label19.Text = "degrees";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(225, 106);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(45, 13);
            this.label17.TabIndex = 110;
            this.label17.Text = "degrees";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(225, 54);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(45, 13);
            this.label6.TabIndex = 50;
            this.label6.Text = "degrees";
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
            this.numericHomingPositiveSearchDistance.TabIndex = 70;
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
            this.label14.TabIndex = 60;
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
            this.numericHomingFinalTarget.TabIndex = 200;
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
            this.label22.TabIndex = 190;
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
            this.numericHomingPositivePositionLimit.TabIndex = 160;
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
            this.label20.TabIndex = 150;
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
            this.numericHomingNegativePositionLimit.TabIndex = 130;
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
            this.label18.TabIndex = 120;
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
            this.numericHomingHomePosition.TabIndex = 100;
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
            this.label16.TabIndex = 90;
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
            this.numericHomingNegativeSearchDistance.TabIndex = 40;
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
            // groupPanelDeviceAddress
            // 
            this.groupPanelDeviceAddress.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this.groupPanelDeviceAddress.AutoSize = true;
            this.groupPanelDeviceAddress.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelDeviceAddress.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelDeviceAddress.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelDeviceAddress.CaptionText = "Device address";
            this.groupPanelDeviceAddress.Controls.Add(this.comboBoxWelteRiaAddress);
            this.groupPanelDeviceAddress.Controls.Add(this.label7);
            this.groupPanelDeviceAddress.IsCollapsible = true;
            this.groupPanelDeviceAddress.Location = new System.Drawing.Point(3, 147);
            this.groupPanelDeviceAddress.Name = "groupPanelDeviceAddress";
            this.groupPanelDeviceAddress.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelDeviceAddress.Size = new System.Drawing.Size(444, 72);
            this.groupPanelDeviceAddress.TabIndex = 48;
            // 
            // comboBoxWelteRiaAddress
            // 
            this.comboBoxWelteRiaAddress.FormattingEnabled = true;
            this.comboBoxWelteRiaAddress.Location = new System.Drawing.Point(6, 26);
            this.comboBoxWelteRiaAddress.Name = "comboBoxWelteRiaAddress";
            this.comboBoxWelteRiaAddress.Size = new System.Drawing.Size(135, 21);
            this.comboBoxWelteRiaAddress.TabIndex = 0;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 53);
            this.label7.Margin = new System.Windows.Forms.Padding(3);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(408, 13);
            this.label7.TabIndex = 10;
            this.label7.Text = "Selects which rotator to control if multiple rotators are plugged into the same co" +
    "ntroller";
            // 
            // ucSingleAxisSettings
            // 
            this.ucSingleAxisSettings.AutoSize = true;
            this.ucSingleAxisSettings.BorderColor = System.Drawing.Color.Transparent;
            this.ucSingleAxisSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucSingleAxisSettings.CaptionText = "Axis settings";
            this.ucSingleAxisSettings.IsCollapsible = true;
            this.ucSingleAxisSettings.LabelColumnWidth = 125F;
            this.ucSingleAxisSettings.Location = new System.Drawing.Point(3, 303);
            this.ucSingleAxisSettings.Name = "ucSingleAxisSettings";
            this.ucSingleAxisSettings.Padding = new System.Windows.Forms.Padding(3);
            this.ucSingleAxisSettings.ShowAcceleration = true;
            this.ucSingleAxisSettings.ShowScaleFactor = true;
            this.ucSingleAxisSettings.Size = new System.Drawing.Size(444, 156);
            this.ucSingleAxisSettings.TabIndex = 49;
            this.ucSingleAxisSettings.UseFocuserUnits = false;
            // 
            // WelteRiaRotatorSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "WelteRiaRotatorSettingsPanel";
            this.Size = new System.Drawing.Size(450, 816);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupPanelMotorPower.ResumeLayout(false);
            this.groupPanelMotorPower.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMotorOffMaxPositionErrorCounts)).EndInit();
            this.groupPanelStartup.ResumeLayout(false);
            this.groupPanelStartup.PerformLayout();
            this.groupPanelControllerSettings.ResumeLayout(false);
            this.groupPanelControllerSettings.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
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
            this.groupPanelDeviceAddress.ResumeLayout(false);
            this.groupPanelDeviceAddress.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private TalviRen.UserControls.ucGroupPanel groupPanelControllerSettings;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label labelControllerNotes;
        private System.Windows.Forms.Panel panelControllerSelection;
        private System.Windows.Forms.ComboBox comboBoxSelectedController;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonShowAdvanced;
        private System.Windows.Forms.Panel panelControllerSettingsContainer;
        private System.Windows.Forms.Label labelControllerSettingsPlaceholder;
        private ucSingleAxisSettings ucSingleAxisSettings;
        private TalviRen.UserControls.ucGroupPanel groupPanelMotorPower;
        private System.Windows.Forms.CheckBox checkBoxMotorOffWhenStopped;
        private System.Windows.Forms.LinkLabel linkLabel2;
        private TalviRen.UserControls.ucDoubleUpDown numericMotorOffMaxPositionErrorCounts;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private TalviRen.UserControls.ucGroupPanel groupPanelStartup;
        private System.Windows.Forms.CheckBox checkBoxAutoConnect;
        private TalviRen.UserControls.ucGroupPanel groupPanelDeviceAddress;
        private System.Windows.Forms.ComboBox comboBoxWelteRiaAddress;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox checkBoxEnableMotors;
        private TalviRen.UserControls.ucGroupPanel groupPanelHomingSettings;
        private System.Windows.Forms.LinkLabel linkLabelRestoreDefaults2;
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
    }
}
