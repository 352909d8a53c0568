namespace FENREFEN.GUI.Settings.Panels
{
    partial class SolvavoRotatorSettingsPanel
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
            this.groupPanelHomingSettings = new TalviRen.UserControls.ucGroupPanel();
            this.linkLabelRestoreDefault2 = new System.Windows.Forms.LinkLabel();
            this.checkBoxHomingMoveToFinalTarget = new System.Windows.Forms.CheckBox();
            this.numericHomingVelocityDegsPerSec = new TalviRen.UserControls.ucDoubleUpDown();
            this.label23 = new System.Windows.Forms.Label();
            this.numericHomingFinalTargetDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.label22 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.groupPanelStartup = new TalviRen.UserControls.ucGroupPanel();
            this.checkBoxAutoConnect = new System.Windows.Forms.CheckBox();
            this.buttonShowAdvanced = new System.Windows.Forms.Button();
            this.groupPanelControllerSettings = new TalviRen.UserControls.ucGroupPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControllerSettingsContainer = new System.Windows.Forms.Panel();
            this.labelControllerSettingsPlaceholder = new System.Windows.Forms.Label();
            this.ucSingleAxisSettings = new global::FENREFEN.GUI.Settings.Panels.ucSingleAxisSettings();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupPanelStartup.SuspendLayout();
            this.groupPanelControllerSettings.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panelControllerSettingsContainer.SuspendLayout();
            this.groupPanelHomingSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingVelocityDegsPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingFinalTargetDegs)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.Controls.Add(this.groupPanelHomingSettings, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelStartup, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.buttonShowAdvanced, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelControllerSettings, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ucSingleAxisSettings, 0, 3);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(450, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 6;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(450, 425);
            this.tableLayoutPanel1.TabIndex = 0;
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
            this.groupPanelHomingSettings.Controls.Add(this.numericHomingVelocityDegsPerSec);
            this.groupPanelHomingSettings.Controls.Add(this.label23);
            this.groupPanelHomingSettings.Controls.Add(this.numericHomingFinalTargetDegs);
            this.groupPanelHomingSettings.Controls.Add(this.label22);
            this.groupPanelHomingSettings.Controls.Add(this.label11);
            this.groupPanelHomingSettings.Controls.Add(this.label13);
            this.groupPanelHomingSettings.IsCollapsible = true;
            this.groupPanelHomingSettings.Location = new System.Drawing.Point(3, 282);
            this.groupPanelHomingSettings.Name = "groupPanelHomingSettings";
            this.groupPanelHomingSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelHomingSettings.Size = new System.Drawing.Size(444, 111);
            this.groupPanelHomingSettings.TabIndex = 50;
            // 
            // linkLabelRestoreDefault2
            // 
            this.linkLabelRestoreDefault2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.linkLabelRestoreDefault2.AutoSize = true;
            this.linkLabelRestoreDefault2.Location = new System.Drawing.Point(354, 23);
            this.linkLabelRestoreDefault2.Name = "linkLabelRestoreDefault2";
            this.linkLabelRestoreDefault2.Size = new System.Drawing.Size(84, 13);
            this.linkLabelRestoreDefault2.TabIndex = 46;
            this.linkLabelRestoreDefault2.TabStop = true;
            this.linkLabelRestoreDefault2.Text = "Restore defaults";
            this.linkLabelRestoreDefault2.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults2_LinkClicked);
            // 
            // checkBoxHomingMoveToFinalTarget
            // 
            this.checkBoxHomingMoveToFinalTarget.AutoSize = true;
            this.checkBoxHomingMoveToFinalTarget.Location = new System.Drawing.Point(6, 59);
            this.checkBoxHomingMoveToFinalTarget.Name = "checkBoxHomingMoveToFinalTarget";
            this.checkBoxHomingMoveToFinalTarget.Size = new System.Drawing.Size(156, 17);
            this.checkBoxHomingMoveToFinalTarget.TabIndex = 44;
            this.checkBoxHomingMoveToFinalTarget.Text = "Move to target after homing";
            this.checkBoxHomingMoveToFinalTarget.UseVisualStyleBackColor = true;
            // 
            // numericHomingVelocityDegsPerSec
            // 
            this.numericHomingVelocityDegsPerSec.DecimalPlaces = 2;
            this.numericHomingVelocityDegsPerSec.DoubleValue = 0D;
            this.numericHomingVelocityDegsPerSec.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.numericHomingVelocityDegsPerSec.IntValue = 0;
            this.numericHomingVelocityDegsPerSec.Location = new System.Drawing.Point(108, 26);
            this.numericHomingVelocityDegsPerSec.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericHomingVelocityDegsPerSec.Name = "numericHomingVelocityDegsPerSec";
            this.numericHomingVelocityDegsPerSec.Size = new System.Drawing.Size(79, 20);
            this.numericHomingVelocityDegsPerSec.TabIndex = 41;
            this.numericHomingVelocityDegsPerSec.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label23
            // 
            this.label23.AutoSize = true;
            this.label23.Location = new System.Drawing.Point(193, 84);
            this.label23.Name = "label23";
            this.label23.Size = new System.Drawing.Size(45, 13);
            this.label23.TabIndex = 31;
            this.label23.Text = "degrees";
            // 
            // numericHomingFinalTargetDegs
            // 
            this.numericHomingFinalTargetDegs.DecimalPlaces = 2;
            this.numericHomingFinalTargetDegs.DoubleValue = 0D;
            this.numericHomingFinalTargetDegs.IntValue = 0;
            this.numericHomingFinalTargetDegs.Location = new System.Drawing.Point(108, 82);
            this.numericHomingFinalTargetDegs.Maximum = new decimal(new int[] {
            360,
            0,
            0,
            0});
            this.numericHomingFinalTargetDegs.Minimum = new decimal(new int[] {
            360,
            0,
            0,
            -2147483648});
            this.numericHomingFinalTargetDegs.Name = "numericHomingFinalTargetDegs";
            this.numericHomingFinalTargetDegs.Size = new System.Drawing.Size(79, 20);
            this.numericHomingFinalTargetDegs.TabIndex = 43;
            this.numericHomingFinalTargetDegs.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(61, 84);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(41, 13);
            this.label22.TabIndex = 30;
            this.label22.Text = "Target:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(193, 28);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(67, 13);
            this.label11.TabIndex = 33;
            this.label11.Text = "degrees/sec";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(3, 28);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(85, 13);
            this.label13.TabIndex = 34;
            this.label13.Text = "Homing velocity:";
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
            this.groupPanelStartup.Controls.Add(this.checkBoxAutoConnect);
            this.groupPanelStartup.IsCollapsible = true;
            this.groupPanelStartup.Location = new System.Drawing.Point(3, 91);
            this.groupPanelStartup.Name = "groupPanelStartup";
            this.groupPanelStartup.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelStartup.Size = new System.Drawing.Size(444, 49);
            this.groupPanelStartup.TabIndex = 48;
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
            this.buttonShowAdvanced.Location = new System.Drawing.Point(3, 399);
            this.buttonShowAdvanced.Name = "buttonShowAdvanced";
            this.buttonShowAdvanced.Size = new System.Drawing.Size(146, 23);
            this.buttonShowAdvanced.TabIndex = 47;
            this.buttonShowAdvanced.Text = "Show advanced settings";
            this.buttonShowAdvanced.UseVisualStyleBackColor = true;
            this.buttonShowAdvanced.Click += new System.EventHandler(this.buttonShowAdvanced_Click);
            // 
            // groupPanelControllerSettings
            // 
            this.groupPanelControllerSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelControllerSettings.AutoSize = true;
            this.groupPanelControllerSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.groupPanelControllerSettings.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelControllerSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelControllerSettings.CaptionText = "Controller settings (SOLVAVO)";
            this.groupPanelControllerSettings.CaptionUnderlineWidth = 2;
            this.groupPanelControllerSettings.Controls.Add(this.tableLayoutPanel2);
            this.groupPanelControllerSettings.IsCollapsible = true;
            this.groupPanelControllerSettings.Location = new System.Drawing.Point(3, 3);
            this.groupPanelControllerSettings.MinimumSize = new System.Drawing.Size(387, 0);
            this.groupPanelControllerSettings.Name = "groupPanelControllerSettings";
            this.groupPanelControllerSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelControllerSettings.Size = new System.Drawing.Size(444, 82);
            this.groupPanelControllerSettings.TabIndex = 0;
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
            this.tableLayoutPanel2.Size = new System.Drawing.Size(206, 56);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // panelControllerSettingsContainer
            // 
            this.panelControllerSettingsContainer.AutoSize = true;
            this.panelControllerSettingsContainer.Controls.Add(this.labelControllerSettingsPlaceholder);
            this.panelControllerSettingsContainer.Location = new System.Drawing.Point(3, 3);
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
            // ucSingleAxisSettings
            // 
            this.ucSingleAxisSettings.AutoSize = true;
            this.ucSingleAxisSettings.BorderColor = System.Drawing.Color.Transparent;
            this.ucSingleAxisSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucSingleAxisSettings.CaptionText = "Axis settings";
            this.ucSingleAxisSettings.IsCollapsible = true;
            this.ucSingleAxisSettings.LabelColumnWidth = 125F;
            this.ucSingleAxisSettings.Location = new System.Drawing.Point(3, 146);
            this.ucSingleAxisSettings.Name = "ucSingleAxisSettings";
            this.ucSingleAxisSettings.Padding = new System.Windows.Forms.Padding(3);
            this.ucSingleAxisSettings.ShowAcceleration = false;
            this.ucSingleAxisSettings.ShowScaleFactor = true;
            this.ucSingleAxisSettings.Size = new System.Drawing.Size(444, 130);
            this.ucSingleAxisSettings.TabIndex = 49;
            this.ucSingleAxisSettings.UseFocuserUnits = false;
            // 
            // SolvavoRotatorSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "SolvavoRotatorSettingsPanel";
            this.Size = new System.Drawing.Size(450, 425);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupPanelStartup.ResumeLayout(false);
            this.groupPanelStartup.PerformLayout();
            this.groupPanelControllerSettings.ResumeLayout(false);
            this.groupPanelControllerSettings.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panelControllerSettingsContainer.ResumeLayout(false);
            this.panelControllerSettingsContainer.PerformLayout();
            this.groupPanelHomingSettings.ResumeLayout(false);
            this.groupPanelHomingSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingVelocityDegsPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHomingFinalTargetDegs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private TalviRen.UserControls.ucGroupPanel groupPanelControllerSettings;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Panel panelControllerSettingsContainer;
        private System.Windows.Forms.Label labelControllerSettingsPlaceholder;
        private System.Windows.Forms.Button buttonShowAdvanced;
        private TalviRen.UserControls.ucGroupPanel groupPanelStartup;
        private System.Windows.Forms.CheckBox checkBoxAutoConnect;
        private ucSingleAxisSettings ucSingleAxisSettings;
        private TalviRen.UserControls.ucGroupPanel groupPanelHomingSettings;
        private System.Windows.Forms.LinkLabel linkLabelRestoreDefault2;
        private System.Windows.Forms.CheckBox checkBoxHomingMoveToFinalTarget;
        private TalviRen.UserControls.ucDoubleUpDown numericHomingVelocityDegsPerSec;
        private System.Windows.Forms.Label label23;
        private TalviRen.UserControls.ucDoubleUpDown numericHomingFinalTargetDegs;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label13;
    }
}
