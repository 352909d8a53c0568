using TalviRen.UserControls;

namespace FENREFEN.GUI.Settings.Panels
{
    partial class SolvavoFocuserSettingsPanel
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private ucGroupPanel groupPanelControllerSettings;
        private ucGroupPanel groupPanelHomingSettings;
        private System.Windows.Forms.CheckBox checkBoxHomingMoveToFinalTarget;
        private System.Windows.Forms.Label label23;
        private ucDoubleUpDown numericHomingFinalTargetMicrons;
        private System.Windows.Forms.Label label22;
        private System.Windows.Forms.Label labelControllerSettingsPlaceholder;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Panel panelControllerSettingsContainer;
        private System.Windows.Forms.Button buttonShowAdvanced;
        private System.Windows.Forms.LinkLabel linkLabelRestoreDefault2;
        private ucGroupPanel groupPanelStartup;
        private System.Windows.Forms.CheckBox checkBoxAutoConnect;
        private ucGroupPanel groupPanelBacklashSettings;
        private System.Windows.Forms.RadioButton radioFinalApproachPositive;
        private System.Windows.Forms.RadioButton radioFinalApproachNegative;
        private System.Windows.Forms.CheckBox checkBoxEnableBacklashCompensation;
        private System.Windows.Forms.LinkLabel linkLabel1;
        private ucDoubleUpDown numericBacklashOvershootMicrons;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label24;
        private ucDoubleUpDown numericHomingVelocityMicronsPerSec;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label11;
        private ucSingleAxisSettings ucSingleAxisSettings;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            groupPanelStartup = new ucGroupPanel();
            checkBoxAutoConnect = new System.Windows.Forms.CheckBox();
            groupPanelControllerSettings = new ucGroupPanel();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            panelControllerSettingsContainer = new System.Windows.Forms.Panel();
            labelControllerSettingsPlaceholder = new System.Windows.Forms.Label();
            groupPanelHomingSettings = new ucGroupPanel();
            linkLabelRestoreDefault2 = new System.Windows.Forms.LinkLabel();
            checkBoxHomingMoveToFinalTarget = new System.Windows.Forms.CheckBox();
            numericHomingVelocityMicronsPerSec = new ucDoubleUpDown();
            label23 = new System.Windows.Forms.Label();
            numericHomingFinalTargetMicrons = new ucDoubleUpDown();
            label22 = new System.Windows.Forms.Label();
            label11 = new System.Windows.Forms.Label();
            label13 = new System.Windows.Forms.Label();
            buttonShowAdvanced = new System.Windows.Forms.Button();
            groupPanelBacklashSettings = new ucGroupPanel();
            radioFinalApproachPositive = new System.Windows.Forms.RadioButton();
            radioFinalApproachNegative = new System.Windows.Forms.RadioButton();
            checkBoxEnableBacklashCompensation = new System.Windows.Forms.CheckBox();
            linkLabel1 = new System.Windows.Forms.LinkLabel();
            numericBacklashOvershootMicrons = new ucDoubleUpDown();
            label1 = new System.Windows.Forms.Label();
            label7 = new System.Windows.Forms.Label();
            label24 = new System.Windows.Forms.Label();
            ucSingleAxisSettings = new ucSingleAxisSettings();
            tableLayoutPanel1.SuspendLayout();
            groupPanelStartup.SuspendLayout();
            groupPanelControllerSettings.SuspendLayout();
            tableLayoutPanel3.SuspendLayout();
            panelControllerSettingsContainer.SuspendLayout();
            groupPanelHomingSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericHomingVelocityMicronsPerSec).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericHomingFinalTargetMicrons).BeginInit();
            groupPanelBacklashSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericBacklashOvershootMicrons).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoSize = true;
            tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            tableLayoutPanel1.Controls.Add(groupPanelStartup, 0, 1);
            tableLayoutPanel1.Controls.Add(groupPanelControllerSettings, 0, 0);
            tableLayoutPanel1.Controls.Add(groupPanelHomingSettings, 0, 4);
            tableLayoutPanel1.Controls.Add(buttonShowAdvanced, 0, 5);
            tableLayoutPanel1.Controls.Add(groupPanelBacklashSettings, 0, 3);
            tableLayoutPanel1.Controls.Add(ucSingleAxisSettings, 0, 2);
            tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel1.MinimumSize = new System.Drawing.Size(450, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 6;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel1.Size = new System.Drawing.Size(450, 542);
            tableLayoutPanel1.TabIndex = 50;
            // 
            // groupPanelStartup
            // 
            groupPanelStartup.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupPanelStartup.AutoSize = true;
            groupPanelStartup.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            groupPanelStartup.BorderColor = System.Drawing.Color.Transparent;
            groupPanelStartup.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            groupPanelStartup.CaptionText = "Startup";
            groupPanelStartup.Controls.Add(checkBoxAutoConnect);
            groupPanelStartup.IsCollapsible = true;
            groupPanelStartup.Location = new System.Drawing.Point(3, 91);
            groupPanelStartup.Name = "groupPanelStartup";
            groupPanelStartup.Padding = new System.Windows.Forms.Padding(3);
            groupPanelStartup.Size = new System.Drawing.Size(444, 49);
            groupPanelStartup.TabIndex = 47;
            // 
            // checkBoxAutoConnect
            // 
            checkBoxAutoConnect.AutoSize = true;
            checkBoxAutoConnect.Location = new System.Drawing.Point(6, 26);
            checkBoxAutoConnect.Name = "checkBoxAutoConnect";
            checkBoxAutoConnect.Size = new System.Drawing.Size(140, 17);
            checkBoxAutoConnect.TabIndex = 44;
            checkBoxAutoConnect.Text = "Auto-connect to focuser";
            checkBoxAutoConnect.UseVisualStyleBackColor = true;
            // 
            // groupPanelControllerSettings
            // 
            groupPanelControllerSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupPanelControllerSettings.AutoSize = true;
            groupPanelControllerSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            groupPanelControllerSettings.BorderColor = System.Drawing.Color.Transparent;
            groupPanelControllerSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            groupPanelControllerSettings.CaptionText = "Controller settings (SOLVAVO)";
            groupPanelControllerSettings.CaptionUnderlineWidth = 2;
            groupPanelControllerSettings.Controls.Add(tableLayoutPanel3);
            groupPanelControllerSettings.IsCollapsible = true;
            groupPanelControllerSettings.Location = new System.Drawing.Point(3, 3);
            groupPanelControllerSettings.MinimumSize = new System.Drawing.Size(387, 0);
            groupPanelControllerSettings.Name = "groupPanelControllerSettings";
            groupPanelControllerSettings.Padding = new System.Windows.Forms.Padding(3);
            groupPanelControllerSettings.Size = new System.Drawing.Size(444, 82);
            groupPanelControllerSettings.TabIndex = 45;
            // 
            // tableLayoutPanel3
            // 
            tableLayoutPanel3.AutoSize = true;
            tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel3.ColumnCount = 1;
            tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel3.Controls.Add(panelControllerSettingsContainer, 0, 0);
            tableLayoutPanel3.Location = new System.Drawing.Point(0, 23);
            tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            tableLayoutPanel3.RowCount = 1;
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle());
            tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            tableLayoutPanel3.Size = new System.Drawing.Size(206, 56);
            tableLayoutPanel3.TabIndex = 53;
            // 
            // panelControllerSettingsContainer
            // 
            panelControllerSettingsContainer.AutoSize = true;
            panelControllerSettingsContainer.Controls.Add(labelControllerSettingsPlaceholder);
            panelControllerSettingsContainer.Location = new System.Drawing.Point(3, 3);
            panelControllerSettingsContainer.MinimumSize = new System.Drawing.Size(200, 50);
            panelControllerSettingsContainer.Name = "panelControllerSettingsContainer";
            panelControllerSettingsContainer.Size = new System.Drawing.Size(200, 50);
            panelControllerSettingsContainer.TabIndex = 20;
            // 
            // labelControllerSettingsPlaceholder
            // 
            labelControllerSettingsPlaceholder.AutoSize = true;
            labelControllerSettingsPlaceholder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            labelControllerSettingsPlaceholder.Location = new System.Drawing.Point(3, 3);
            labelControllerSettingsPlaceholder.Margin = new System.Windows.Forms.Padding(3);
            labelControllerSettingsPlaceholder.Name = "labelControllerSettingsPlaceholder";
            labelControllerSettingsPlaceholder.Size = new System.Drawing.Size(172, 28);
            labelControllerSettingsPlaceholder.TabIndex = 51;
            labelControllerSettingsPlaceholder.Text = "This content will get replaced with \r\nthe shared controller settings";
            // 
            // groupPanelHomingSettings
            // 
            groupPanelHomingSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupPanelHomingSettings.BorderColor = System.Drawing.Color.Transparent;
            groupPanelHomingSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            groupPanelHomingSettings.CaptionText = "Homing settings";
            groupPanelHomingSettings.Controls.Add(linkLabelRestoreDefault2);
            groupPanelHomingSettings.Controls.Add(checkBoxHomingMoveToFinalTarget);
            groupPanelHomingSettings.Controls.Add(numericHomingVelocityMicronsPerSec);
            groupPanelHomingSettings.Controls.Add(label23);
            groupPanelHomingSettings.Controls.Add(numericHomingFinalTargetMicrons);
            groupPanelHomingSettings.Controls.Add(label22);
            groupPanelHomingSettings.Controls.Add(label11);
            groupPanelHomingSettings.Controls.Add(label13);
            groupPanelHomingSettings.IsCollapsible = true;
            groupPanelHomingSettings.Location = new System.Drawing.Point(3, 399);
            groupPanelHomingSettings.Name = "groupPanelHomingSettings";
            groupPanelHomingSettings.Padding = new System.Windows.Forms.Padding(3);
            groupPanelHomingSettings.Size = new System.Drawing.Size(444, 111);
            groupPanelHomingSettings.TabIndex = 44;
            // 
            // linkLabelRestoreDefault2
            // 
            linkLabelRestoreDefault2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            linkLabelRestoreDefault2.AutoSize = true;
            linkLabelRestoreDefault2.Location = new System.Drawing.Point(354, 23);
            linkLabelRestoreDefault2.Name = "linkLabelRestoreDefault2";
            linkLabelRestoreDefault2.Size = new System.Drawing.Size(84, 13);
            linkLabelRestoreDefault2.TabIndex = 46;
            linkLabelRestoreDefault2.TabStop = true;
            linkLabelRestoreDefault2.Text = "Restore defaults";
            linkLabelRestoreDefault2.LinkClicked += linkLabelRestoreDefaults_LinkClicked;
            // 
            // checkBoxHomingMoveToFinalTarget
            // 
            checkBoxHomingMoveToFinalTarget.AutoSize = true;
            checkBoxHomingMoveToFinalTarget.Location = new System.Drawing.Point(6, 59);
            checkBoxHomingMoveToFinalTarget.Name = "checkBoxHomingMoveToFinalTarget";
            checkBoxHomingMoveToFinalTarget.Size = new System.Drawing.Size(156, 17);
            checkBoxHomingMoveToFinalTarget.TabIndex = 44;
            checkBoxHomingMoveToFinalTarget.Text = "Move to target after homing";
            checkBoxHomingMoveToFinalTarget.UseVisualStyleBackColor = true;
            checkBoxHomingMoveToFinalTarget.CheckedChanged += checkBoxHomingMoveToFinalTarget_CheckedChanged;
            // 
            // numericHomingVelocityMicronsPerSec
            // 
            numericHomingVelocityMicronsPerSec.DoubleValue = 0D;
            numericHomingVelocityMicronsPerSec.IntValue = 0;
            numericHomingVelocityMicronsPerSec.Location = new System.Drawing.Point(108, 26);
            numericHomingVelocityMicronsPerSec.Maximum = new decimal(new int[] { 100000, 0, 0, 0 });
            numericHomingVelocityMicronsPerSec.Name = "numericHomingVelocityMicronsPerSec";
            numericHomingVelocityMicronsPerSec.Size = new System.Drawing.Size(79, 20);
            numericHomingVelocityMicronsPerSec.TabIndex = 41;
            numericHomingVelocityMicronsPerSec.Value = new decimal(new int[] { 0, 0, 0, 0 });
            // 
            // label23
            // 
            label23.AutoSize = true;
            label23.Location = new System.Drawing.Point(193, 84);
            label23.Name = "label23";
            label23.Size = new System.Drawing.Size(43, 13);
            label23.TabIndex = 31;
            label23.Text = "microns";
            // 
            // numericHomingFinalTargetMicrons
            // 
            numericHomingFinalTargetMicrons.DoubleValue = 0D;
            numericHomingFinalTargetMicrons.IntValue = 0;
            numericHomingFinalTargetMicrons.Location = new System.Drawing.Point(108, 82);
            numericHomingFinalTargetMicrons.Maximum = new decimal(new int[] { 1661992960, 1808227885, 5, 0 });
            numericHomingFinalTargetMicrons.Minimum = new decimal(new int[] { 1661992960, 1808227885, 5, int.MinValue });
            numericHomingFinalTargetMicrons.Name = "numericHomingFinalTargetMicrons";
            numericHomingFinalTargetMicrons.Size = new System.Drawing.Size(79, 20);
            numericHomingFinalTargetMicrons.TabIndex = 43;
            numericHomingFinalTargetMicrons.Value = new decimal(new int[] { 0, 0, 0, 0 });
            // 
            // label22
            // 
            label22.AutoSize = true;
            label22.Location = new System.Drawing.Point(61, 84);
            label22.Name = "label22";
            label22.Size = new System.Drawing.Size(41, 13);
            label22.TabIndex = 30;
            label22.Text = "Target:";
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(193, 28);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(65, 13);
            label11.TabIndex = 33;
            label11.Text = "microns/sec";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new System.Drawing.Point(3, 28);
            label13.Name = "label13";
            label13.Size = new System.Drawing.Size(85, 13);
            label13.TabIndex = 34;
            label13.Text = "Homing velocity:";
            // 
            // buttonShowAdvanced
            // 
            buttonShowAdvanced.Location = new System.Drawing.Point(3, 516);
            buttonShowAdvanced.Name = "buttonShowAdvanced";
            buttonShowAdvanced.Size = new System.Drawing.Size(146, 23);
            buttonShowAdvanced.TabIndex = 46;
            buttonShowAdvanced.Text = "Show advanced settings";
            buttonShowAdvanced.UseVisualStyleBackColor = true;
            buttonShowAdvanced.Click += buttonShowAdvanced_Click;
            // 
            // groupPanelBacklashSettings
            // 
            groupPanelBacklashSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupPanelBacklashSettings.BorderColor = System.Drawing.Color.Transparent;
            groupPanelBacklashSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            groupPanelBacklashSettings.CaptionText = "Backlash";
            groupPanelBacklashSettings.Controls.Add(radioFinalApproachPositive);
            groupPanelBacklashSettings.Controls.Add(radioFinalApproachNegative);
            groupPanelBacklashSettings.Controls.Add(checkBoxEnableBacklashCompensation);
            groupPanelBacklashSettings.Controls.Add(linkLabel1);
            groupPanelBacklashSettings.Controls.Add(numericBacklashOvershootMicrons);
            groupPanelBacklashSettings.Controls.Add(label1);
            groupPanelBacklashSettings.Controls.Add(label7);
            groupPanelBacklashSettings.Controls.Add(label24);
            groupPanelBacklashSettings.IsCollapsible = true;
            groupPanelBacklashSettings.Location = new System.Drawing.Point(3, 282);
            groupPanelBacklashSettings.Name = "groupPanelBacklashSettings";
            groupPanelBacklashSettings.Padding = new System.Windows.Forms.Padding(3);
            groupPanelBacklashSettings.Size = new System.Drawing.Size(444, 111);
            groupPanelBacklashSettings.TabIndex = 44;
            // 
            // radioFinalApproachPositive
            // 
            radioFinalApproachPositive.AutoSize = true;
            radioFinalApproachPositive.Location = new System.Drawing.Point(284, 52);
            radioFinalApproachPositive.Name = "radioFinalApproachPositive";
            radioFinalApproachPositive.Size = new System.Drawing.Size(62, 17);
            radioFinalApproachPositive.TabIndex = 49;
            radioFinalApproachPositive.TabStop = true;
            radioFinalApproachPositive.Text = "Positive";
            radioFinalApproachPositive.UseVisualStyleBackColor = true;
            // 
            // radioFinalApproachNegative
            // 
            radioFinalApproachNegative.AutoSize = true;
            radioFinalApproachNegative.Location = new System.Drawing.Point(134, 52);
            radioFinalApproachNegative.Name = "radioFinalApproachNegative";
            radioFinalApproachNegative.Size = new System.Drawing.Size(144, 17);
            radioFinalApproachNegative.TabIndex = 48;
            radioFinalApproachNegative.TabStop = true;
            radioFinalApproachNegative.Text = "Negative (recommended)";
            radioFinalApproachNegative.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableBacklashCompensation
            // 
            checkBoxEnableBacklashCompensation.AutoSize = true;
            checkBoxEnableBacklashCompensation.Location = new System.Drawing.Point(6, 26);
            checkBoxEnableBacklashCompensation.Name = "checkBoxEnableBacklashCompensation";
            checkBoxEnableBacklashCompensation.Size = new System.Drawing.Size(174, 17);
            checkBoxEnableBacklashCompensation.TabIndex = 47;
            checkBoxEnableBacklashCompensation.Text = "Enable backlash compensation";
            checkBoxEnableBacklashCompensation.UseVisualStyleBackColor = true;
            // 
            // linkLabel1
            // 
            linkLabel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            linkLabel1.AutoSize = true;
            linkLabel1.Location = new System.Drawing.Point(354, 23);
            linkLabel1.Name = "linkLabel1";
            linkLabel1.Size = new System.Drawing.Size(84, 13);
            linkLabel1.TabIndex = 46;
            linkLabel1.TabStop = true;
            linkLabel1.Text = "Restore defaults";
            linkLabel1.LinkClicked += linkLabelRestoreDefaults_LinkClicked;
            // 
            // numericBacklashOvershootMicrons
            // 
            numericBacklashOvershootMicrons.DoubleValue = 0D;
            numericBacklashOvershootMicrons.IntValue = 0;
            numericBacklashOvershootMicrons.Location = new System.Drawing.Point(108, 78);
            numericBacklashOvershootMicrons.Maximum = new decimal(new int[] { 1661992960, 1808227885, 5, 0 });
            numericBacklashOvershootMicrons.Name = "numericBacklashOvershootMicrons";
            numericBacklashOvershootMicrons.Size = new System.Drawing.Size(79, 20);
            numericBacklashOvershootMicrons.TabIndex = 41;
            numericBacklashOvershootMicrons.Value = new decimal(new int[] { 0, 0, 0, 0 });
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 80);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(102, 13);
            label1.TabIndex = 34;
            label1.Text = "Overshoot distance:";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(193, 80);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(43, 13);
            label7.TabIndex = 33;
            label7.Text = "microns";
            // 
            // label24
            // 
            label24.AutoSize = true;
            label24.Location = new System.Drawing.Point(3, 54);
            label24.Name = "label24";
            label24.Size = new System.Drawing.Size(123, 13);
            label24.TabIndex = 30;
            label24.Text = "Final approach direction:";
            // 
            // ucSingleAxisSettings
            // 
            ucSingleAxisSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            ucSingleAxisSettings.AutoSize = true;
            ucSingleAxisSettings.BorderColor = System.Drawing.Color.Transparent;
            ucSingleAxisSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            ucSingleAxisSettings.CaptionText = "Axis settings";
            ucSingleAxisSettings.IsCollapsible = true;
            ucSingleAxisSettings.LabelColumnWidth = 125F;
            ucSingleAxisSettings.Location = new System.Drawing.Point(3, 146);
            ucSingleAxisSettings.Name = "ucSingleAxisSettings1";
            ucSingleAxisSettings.Padding = new System.Windows.Forms.Padding(3);
            ucSingleAxisSettings.ShowAcceleration = false;
            ucSingleAxisSettings.ShowScaleFactor = true;
            ucSingleAxisSettings.Size = new System.Drawing.Size(444, 130);
            ucSingleAxisSettings.TabIndex = 48;
            ucSingleAxisSettings.UseFocuserUnits = true;
            // 
            // SolvavoFocuserSettingsPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            Controls.Add(tableLayoutPanel1);
            Name = "SolvavoFocuserSettingsPanel";
            Size = new System.Drawing.Size(450, 542);
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            groupPanelStartup.ResumeLayout(false);
            groupPanelStartup.PerformLayout();
            groupPanelControllerSettings.ResumeLayout(false);
            groupPanelControllerSettings.PerformLayout();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel3.PerformLayout();
            panelControllerSettingsContainer.ResumeLayout(false);
            panelControllerSettingsContainer.PerformLayout();
            groupPanelHomingSettings.ResumeLayout(false);
            groupPanelHomingSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericHomingVelocityMicronsPerSec).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericHomingFinalTargetMicrons).EndInit();
            groupPanelBacklashSettings.ResumeLayout(false);
            groupPanelBacklashSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericBacklashOvershootMicrons).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
