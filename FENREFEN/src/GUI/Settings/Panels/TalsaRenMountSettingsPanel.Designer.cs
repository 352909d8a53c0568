namespace FENREFEN.GUI.Settings.Panels
{
    partial class TalsaRenMountSettingsPanel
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
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ucExperimental = new TalviRen.UserControls.ucGroupPanel();
            this.checkBoxSendTrajectories = new System.Windows.Forms.CheckBox();
            this.checkBoxUseMultiGoto = new System.Windows.Forms.CheckBox();
            this.groupPanelMountOptions = new TalviRen.UserControls.ucGroupPanel();
            this.numericParkAltitudeDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.numericParkAzimuthDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.label54 = new System.Windows.Forms.Label();
            this.label57 = new System.Windows.Forms.Label();
            this.label58 = new System.Windows.Forms.Label();
            this.label59 = new System.Windows.Forms.Label();
            this.groupPanelControllerSettings = new TalviRen.UserControls.ucGroupPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControllerSettingsContainer = new System.Windows.Forms.Panel();
            this.labelControllerSettingsPlaceholder = new System.Windows.Forms.Label();
            this.ucGroupPanel1 = new TalviRen.UserControls.ucGroupPanel();
            this.checkBoxEnableMotors = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoConnectToMount = new System.Windows.Forms.CheckBox();
            this.buttonShowAdvanced = new System.Windows.Forms.Button();
            this.ucMountMotionSettings = new ucMountMotionSettings();
            this.ucMountLimitSettings = new ucMountLimitSettings();
            this.ucEncoderUnwinderSettings = new ucEncoderUnwinderSettings();
            this.tableLayoutPanel1.SuspendLayout();
            this.ucExperimental.SuspendLayout();
            this.groupPanelMountOptions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericParkAltitudeDegs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericParkAzimuthDegs)).BeginInit();
            this.groupPanelControllerSettings.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.panelControllerSettingsContainer.SuspendLayout();
            this.ucGroupPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.ucExperimental, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelMountOptions, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelControllerSettings, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ucGroupPanel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.buttonShowAdvanced, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.ucMountMotionSettings, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.ucMountLimitSettings, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.ucEncoderUnwinderSettings, 0, 5);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(450, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(463, 1056);
            this.tableLayoutPanel1.TabIndex = 50;
            // 
            // ucExperimental
            // 
            this.ucExperimental.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucExperimental.AutoSize = true;
            this.ucExperimental.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ucExperimental.BorderColor = System.Drawing.Color.Transparent;
            this.ucExperimental.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucExperimental.CaptionText = "EXPERIMENTAL";
            this.ucExperimental.Controls.Add(this.checkBoxUseMultiGoto);
            this.ucExperimental.IsCollapsible = true;
            this.ucExperimental.Location = new System.Drawing.Point(3, 975);
            this.ucExperimental.Name = "ucExperimental";
            this.ucExperimental.Padding = new System.Windows.Forms.Padding(3);
            this.ucExperimental.Size = new System.Drawing.Size(457, 49);
            this.ucExperimental.TabIndex = 53;
            // 
            // checkBoxSendTrajectories
            // 
            this.checkBoxSendTrajectories.AutoSize = true;
            this.checkBoxSendTrajectories.Location = new System.Drawing.Point(9, 79);
            this.checkBoxSendTrajectories.Name = "checkBoxSendTrajectories";
            this.checkBoxSendTrajectories.Size = new System.Drawing.Size(183, 17);
            this.checkBoxSendTrajectories.TabIndex = 44;
            this.checkBoxSendTrajectories.Text = "Evaluate trajectories on controller";
            this.checkBoxSendTrajectories.UseVisualStyleBackColor = true;
            // 
            // checkBoxUseMultiGoto
            // 
            this.checkBoxUseMultiGoto.AutoSize = true;
            this.checkBoxUseMultiGoto.Location = new System.Drawing.Point(6, 26);
            this.checkBoxUseMultiGoto.Name = "checkBoxUseMultiGoto";
            this.checkBoxUseMultiGoto.Size = new System.Drawing.Size(149, 17);
            this.checkBoxUseMultiGoto.TabIndex = 44;
            this.checkBoxUseMultiGoto.Text = "Use multi-goto for tracking";
            this.checkBoxUseMultiGoto.UseVisualStyleBackColor = true;
            // 
            // groupPanelMountOptions
            // 
            this.groupPanelMountOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.groupPanelMountOptions.AutoSize = true;
            this.groupPanelMountOptions.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelMountOptions.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelMountOptions.CaptionText = "Mount options";
            this.groupPanelMountOptions.Controls.Add(this.checkBoxSendTrajectories);
            this.groupPanelMountOptions.Controls.Add(this.numericParkAltitudeDegs);
            this.groupPanelMountOptions.Controls.Add(this.numericParkAzimuthDegs);
            this.groupPanelMountOptions.Controls.Add(this.label54);
            this.groupPanelMountOptions.Controls.Add(this.label57);
            this.groupPanelMountOptions.Controls.Add(this.label58);
            this.groupPanelMountOptions.Controls.Add(this.label59);
            this.groupPanelMountOptions.IsCollapsible = true;
            this.groupPanelMountOptions.Location = new System.Drawing.Point(3, 72);
            this.groupPanelMountOptions.Name = "groupPanelMountOptions";
            this.groupPanelMountOptions.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelMountOptions.Size = new System.Drawing.Size(457, 102);
            this.groupPanelMountOptions.TabIndex = 52;
            // 
            // numericParkAltitudeDegs
            // 
            this.numericParkAltitudeDegs.DecimalPlaces = 3;
            this.numericParkAltitudeDegs.DoubleValue = 0D;
            this.numericParkAltitudeDegs.IntValue = 0;
            this.numericParkAltitudeDegs.Location = new System.Drawing.Point(98, 53);
            this.numericParkAltitudeDegs.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.numericParkAltitudeDegs.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
            this.numericParkAltitudeDegs.Name = "numericParkAltitudeDegs";
            this.numericParkAltitudeDegs.Size = new System.Drawing.Size(79, 20);
            this.numericParkAltitudeDegs.TabIndex = 6;
            this.numericParkAltitudeDegs.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // numericParkAzimuthDegs
            // 
            this.numericParkAzimuthDegs.DecimalPlaces = 3;
            this.numericParkAzimuthDegs.DoubleValue = 0D;
            this.numericParkAzimuthDegs.IntValue = 0;
            this.numericParkAzimuthDegs.Location = new System.Drawing.Point(98, 27);
            this.numericParkAzimuthDegs.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericParkAzimuthDegs.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.numericParkAzimuthDegs.Name = "numericParkAzimuthDegs";
            this.numericParkAzimuthDegs.Size = new System.Drawing.Size(79, 20);
            this.numericParkAzimuthDegs.TabIndex = 3;
            this.numericParkAzimuthDegs.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label54
            // 
            this.label54.AutoSize = true;
            this.label54.Location = new System.Drawing.Point(6, 55);
            this.label54.Name = "label54";
            this.label54.Size = new System.Drawing.Size(69, 13);
            this.label54.TabIndex = 7;
            this.label54.Text = "Park altitude:";
            // 
            // label57
            // 
            this.label57.AutoSize = true;
            this.label57.Location = new System.Drawing.Point(179, 55);
            this.label57.Name = "label57";
            this.label57.Size = new System.Drawing.Size(45, 13);
            this.label57.TabIndex = 8;
            this.label57.Text = "degrees";
            // 
            // label58
            // 
            this.label58.AutoSize = true;
            this.label58.Location = new System.Drawing.Point(6, 29);
            this.label58.Name = "label58";
            this.label58.Size = new System.Drawing.Size(71, 13);
            this.label58.TabIndex = 4;
            this.label58.Text = "Park azimuth:";
            // 
            // label59
            // 
            this.label59.AutoSize = true;
            this.label59.Location = new System.Drawing.Point(179, 29);
            this.label59.Name = "label59";
            this.label59.Size = new System.Drawing.Size(45, 13);
            this.label59.TabIndex = 5;
            this.label59.Text = "degrees";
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
            this.groupPanelControllerSettings.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.groupPanelControllerSettings.Name = "groupPanelControllerSettings";
            this.groupPanelControllerSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelControllerSettings.Size = new System.Drawing.Size(457, 66);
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
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(356, 40);
            this.tableLayoutPanel2.TabIndex = 52;
            // 
            // panelControllerSettingsContainer
            // 
            this.panelControllerSettingsContainer.AutoSize = true;
            this.panelControllerSettingsContainer.Controls.Add(this.labelControllerSettingsPlaceholder);
            this.panelControllerSettingsContainer.Location = new System.Drawing.Point(3, 3);
            this.panelControllerSettingsContainer.MinimumSize = new System.Drawing.Size(350, 20);
            this.panelControllerSettingsContainer.Name = "panelControllerSettingsContainer";
            this.panelControllerSettingsContainer.Size = new System.Drawing.Size(350, 34);
            this.panelControllerSettingsContainer.TabIndex = 53;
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
            // ucGroupPanel1
            // 
            this.ucGroupPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucGroupPanel1.AutoSize = true;
            this.ucGroupPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ucGroupPanel1.BorderColor = System.Drawing.Color.Transparent;
            this.ucGroupPanel1.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucGroupPanel1.CaptionText = "Startup";
            this.ucGroupPanel1.Controls.Add(this.checkBoxEnableMotors);
            this.ucGroupPanel1.Controls.Add(this.checkBoxAutoConnectToMount);
            this.ucGroupPanel1.IsCollapsible = true;
            this.ucGroupPanel1.Location = new System.Drawing.Point(3, 180);
            this.ucGroupPanel1.Name = "ucGroupPanel1";
            this.ucGroupPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.ucGroupPanel1.Size = new System.Drawing.Size(457, 72);
            this.ucGroupPanel1.TabIndex = 44;
            // 
            // checkBoxEnableMotors
            // 
            this.checkBoxEnableMotors.AutoSize = true;
            this.checkBoxEnableMotors.Location = new System.Drawing.Point(6, 49);
            this.checkBoxEnableMotors.Name = "checkBoxEnableMotors";
            this.checkBoxEnableMotors.Size = new System.Drawing.Size(178, 17);
            this.checkBoxEnableMotors.TabIndex = 44;
            this.checkBoxEnableMotors.Text = "Enable motors when connecting";
            this.checkBoxEnableMotors.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoConnectToMount
            // 
            this.checkBoxAutoConnectToMount.AutoSize = true;
            this.checkBoxAutoConnectToMount.Location = new System.Drawing.Point(6, 26);
            this.checkBoxAutoConnectToMount.Name = "checkBoxAutoConnectToMount";
            this.checkBoxAutoConnectToMount.Size = new System.Drawing.Size(134, 17);
            this.checkBoxAutoConnectToMount.TabIndex = 44;
            this.checkBoxAutoConnectToMount.Text = "Auto-connect to mount";
            this.checkBoxAutoConnectToMount.UseVisualStyleBackColor = true;
            // 
            // buttonShowAdvanced
            // 
            this.buttonShowAdvanced.Location = new System.Drawing.Point(3, 1030);
            this.buttonShowAdvanced.Name = "buttonShowAdvanced";
            this.buttonShowAdvanced.Size = new System.Drawing.Size(164, 23);
            this.buttonShowAdvanced.TabIndex = 46;
            this.buttonShowAdvanced.Text = "Show advanced options";
            this.buttonShowAdvanced.UseVisualStyleBackColor = true;
            this.buttonShowAdvanced.Click += new System.EventHandler(this.buttonShowAdvanced_Click);
            // 
            // ucMountMotionSettings
            // 
            this.ucMountMotionSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucMountMotionSettings.AutoSize = true;
            this.ucMountMotionSettings.BorderColor = System.Drawing.Color.Transparent;
            this.ucMountMotionSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.ucMountMotionSettings.CaptionText = "Motion settings";
            this.ucMountMotionSettings.IsCollapsible = true;
            this.ucMountMotionSettings.Location = new System.Drawing.Point(3, 258);
            this.ucMountMotionSettings.Name = "ucMountMotionSettings";
            this.ucMountMotionSettings.Padding = new System.Windows.Forms.Padding(3);
            this.ucMountMotionSettings.Size = new System.Drawing.Size(457, 232);
            this.ucMountMotionSettings.TabIndex = 48;
            // 
            // ucMountLimitSettings
            // 
            this.ucMountLimitSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucMountLimitSettings.AutoSize = true;
            this.ucMountLimitSettings.BorderColor = System.Drawing.Color.Transparent;
            this.ucMountLimitSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.ucMountLimitSettings.CaptionText = "Axis limits";
            this.ucMountLimitSettings.IsCollapsible = true;
            this.ucMountLimitSettings.Location = new System.Drawing.Point(3, 496);
            this.ucMountLimitSettings.Name = "ucMountLimitSettings";
            this.ucMountLimitSettings.Padding = new System.Windows.Forms.Padding(3);
            this.ucMountLimitSettings.Size = new System.Drawing.Size(457, 181);
            this.ucMountLimitSettings.TabIndex = 49;
            // 
            // ucEncoderUnwinderSettings
            // 
            this.ucEncoderUnwinderSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ucEncoderUnwinderSettings.AutoSize = true;
            this.ucEncoderUnwinderSettings.BorderColor = System.Drawing.Color.Transparent;
            this.ucEncoderUnwinderSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ucEncoderUnwinderSettings.CaptionText = "Azimuth encoder initialization parameters";
            this.ucEncoderUnwinderSettings.IsCollapsible = true;
            this.ucEncoderUnwinderSettings.Location = new System.Drawing.Point(3, 683);
            this.ucEncoderUnwinderSettings.Name = "ucEncoderUnwinderSettings";
            this.ucEncoderUnwinderSettings.Padding = new System.Windows.Forms.Padding(3);
            this.ucEncoderUnwinderSettings.Size = new System.Drawing.Size(457, 286);
            this.ucEncoderUnwinderSettings.TabIndex = 50;
            // 
            // TalsaRenMountSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TalsaRenMountSettingsPanel";
            this.Size = new System.Drawing.Size(463, 1056);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ucExperimental.ResumeLayout(false);
            this.ucExperimental.PerformLayout();
            this.groupPanelMountOptions.ResumeLayout(false);
            this.groupPanelMountOptions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericParkAltitudeDegs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericParkAzimuthDegs)).EndInit();
            this.groupPanelControllerSettings.ResumeLayout(false);
            this.groupPanelControllerSettings.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.panelControllerSettingsContainer.ResumeLayout(false);
            this.panelControllerSettingsContainer.PerformLayout();
            this.ucGroupPanel1.ResumeLayout(false);
            this.ucGroupPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private TalviRen.UserControls.ucGroupPanel groupPanelControllerSettings;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private TalviRen.UserControls.ucGroupPanel ucGroupPanel1;
        private System.Windows.Forms.CheckBox checkBoxEnableMotors;
        private System.Windows.Forms.CheckBox checkBoxAutoConnectToMount;
        private System.Windows.Forms.Button buttonShowAdvanced;
        private System.Windows.Forms.Panel panelControllerSettingsContainer;
        private System.Windows.Forms.Label labelControllerSettingsPlaceholder;
        private ucMountMotionSettings ucMountMotionSettings;
        private ucMountLimitSettings ucMountLimitSettings;
        private ucEncoderUnwinderSettings ucEncoderUnwinderSettings;
        private TalviRen.UserControls.ucGroupPanel groupPanelMountOptions;
        private TalviRen.UserControls.ucDoubleUpDown numericParkAltitudeDegs;
        private TalviRen.UserControls.ucDoubleUpDown numericParkAzimuthDegs;
        private System.Windows.Forms.Label label54;
        private System.Windows.Forms.Label label57;
        private System.Windows.Forms.Label label58;
        private System.Windows.Forms.Label label59;
        private TalviRen.UserControls.ucGroupPanel ucExperimental;
        private System.Windows.Forms.CheckBox checkBoxSendTrajectories;
        private System.Windows.Forms.CheckBox checkBoxUseMultiGoto;
    }
}
