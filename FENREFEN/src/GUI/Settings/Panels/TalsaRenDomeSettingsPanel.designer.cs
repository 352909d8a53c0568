namespace FENREFEN.GUI.Settings.Panels
{
    partial class TalsaRenDomeSettingsPanel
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
            this.labelControllerSettingsPlaceholder = new System.Windows.Forms.Label();
            this.panelControllerSettingsContainer = new System.Windows.Forms.Panel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.buttonShowAdvanced = new System.Windows.Forms.Button();
            this.groupPanelControllerSettings = new TalviRen.UserControls.ucGroupPanel();
            this.ucGroupPanel1 = new TalviRen.UserControls.ucGroupPanel();
            this.checkBoxFollowMount = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableMotors = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoConnectToDome = new System.Windows.Forms.CheckBox();
            this.ucDomeMotionSettings = new ucDomeMotionSettings();
            this.panelControllerSettingsContainer.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupPanelControllerSettings.SuspendLayout();
            this.ucGroupPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelControllerSettingsPlaceholder
            // 
            this.labelControllerSettingsPlaceholder.AutoSize = true;
            this.labelControllerSettingsPlaceholder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labelControllerSettingsPlaceholder.Location = new System.Drawing.Point(3, 3);
            this.labelControllerSettingsPlaceholder.Margin = new System.Windows.Forms.Padding(3, 3, 3, 3);
            this.labelControllerSettingsPlaceholder.Name = "labelControllerSettingsPlaceholder";
            this.labelControllerSettingsPlaceholder.Size = new System.Drawing.Size(172, 28);
            this.labelControllerSettingsPlaceholder.TabIndex = 51;
            this.labelControllerSettingsPlaceholder.Text = "This content will get replaced with \r\nthe shared controller settings";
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
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.buttonShowAdvanced, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.groupPanelControllerSettings, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.ucGroupPanel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.ucDomeMotionSettings, 0, 2);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, -1);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.MinimumSize = new System.Drawing.Size(450, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(482, 382);
            this.tableLayoutPanel1.TabIndex = 51;
            // 
            // buttonShowAdvanced
            // 
            this.buttonShowAdvanced.Location = new System.Drawing.Point(3, 356);
            this.buttonShowAdvanced.Name = "buttonShowAdvanced";
            this.buttonShowAdvanced.Size = new System.Drawing.Size(164, 23);
            this.buttonShowAdvanced.TabIndex = 46;
            this.buttonShowAdvanced.Text = "Show advanced options";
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
            this.groupPanelControllerSettings.CaptionText = "Controller settings";
            this.groupPanelControllerSettings.CaptionUnderlineWidth = 2;
            this.groupPanelControllerSettings.Controls.Add(this.tableLayoutPanel2);
            this.groupPanelControllerSettings.IsCollapsible = true;
            this.groupPanelControllerSettings.Location = new System.Drawing.Point(3, 3);
            this.groupPanelControllerSettings.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this.groupPanelControllerSettings.Name = "groupPanelControllerSettings";
            this.groupPanelControllerSettings.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelControllerSettings.Size = new System.Drawing.Size(476, 66);
            this.groupPanelControllerSettings.TabIndex = 45;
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
            this.ucGroupPanel1.Controls.Add(this.checkBoxFollowMount);
            this.ucGroupPanel1.Controls.Add(this.checkBoxEnableMotors);
            this.ucGroupPanel1.Controls.Add(this.checkBoxAutoConnectToDome);
            this.ucGroupPanel1.IsCollapsible = true;
            this.ucGroupPanel1.Location = new System.Drawing.Point(4, 74);
            this.ucGroupPanel1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.ucGroupPanel1.Name = "ucGroupPanel1";
            this.ucGroupPanel1.Padding = new System.Windows.Forms.Padding(3);
            this.ucGroupPanel1.Size = new System.Drawing.Size(474, 95);
            this.ucGroupPanel1.TabIndex = 44;
            // 
            // checkBoxFollowMount
            // 
            this.checkBoxFollowMount.AutoSize = true;
            this.checkBoxFollowMount.Location = new System.Drawing.Point(6, 72);
            this.checkBoxFollowMount.Name = "checkBoxFollowMount";
            this.checkBoxFollowMount.Size = new System.Drawing.Size(173, 17);
            this.checkBoxFollowMount.TabIndex = 45;
            this.checkBoxFollowMount.Text = "Follow mount when connecting";
            this.checkBoxFollowMount.UseVisualStyleBackColor = true;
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
            // checkBoxAutoConnectToDome
            // 
            this.checkBoxAutoConnectToDome.AutoSize = true;
            this.checkBoxAutoConnectToDome.Location = new System.Drawing.Point(6, 26);
            this.checkBoxAutoConnectToDome.Name = "checkBoxAutoConnectToDome";
            this.checkBoxAutoConnectToDome.Size = new System.Drawing.Size(131, 17);
            this.checkBoxAutoConnectToDome.TabIndex = 44;
            this.checkBoxAutoConnectToDome.Text = "Auto-connect to dome";
            this.checkBoxAutoConnectToDome.UseVisualStyleBackColor = true;
            // 
            // ucDomeMotionSettings
            // 
            this.ucDomeMotionSettings.AutoSize = true;
            this.ucDomeMotionSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ucDomeMotionSettings.BorderColor = System.Drawing.Color.Transparent;
            this.ucDomeMotionSettings.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
            this.ucDomeMotionSettings.CaptionText = "Motion settings";
            this.ucDomeMotionSettings.IsCollapsible = true;
            this.ucDomeMotionSettings.Location = new System.Drawing.Point(3, 177);
            this.ucDomeMotionSettings.Name = "ucDomeMotionSettings";
            this.ucDomeMotionSettings.Padding = new System.Windows.Forms.Padding(3);
            this.ucDomeMotionSettings.Size = new System.Drawing.Size(476, 173);
            this.ucDomeMotionSettings.TabIndex = 47;
            // 
            // TalsaRenDomeSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "TalsaRenDomeSettingsPanel";
            this.Size = new System.Drawing.Size(482, 381);
            this.panelControllerSettingsContainer.ResumeLayout(false);
            this.panelControllerSettingsContainer.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupPanelControllerSettings.ResumeLayout(false);
            this.groupPanelControllerSettings.PerformLayout();
            this.ucGroupPanel1.ResumeLayout(false);
            this.ucGroupPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Control[] _advancedControls;
        private AltaNix.SettingsBinder _binder;
        private TalviRen.Config.SettingsGroup _boundSettings;
        private System.Windows.Forms.Label labelControllerSettingsPlaceholder;
        private System.Windows.Forms.Panel panelControllerSettingsContainer;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private TalviRen.UserControls.ucGroupPanel groupPanelControllerSettings;
        private System.Windows.Forms.Button buttonShowAdvanced;
        private TalviRen.UserControls.ucGroupPanel ucGroupPanel1;
        private System.Windows.Forms.CheckBox checkBoxFollowMount;
        private System.Windows.Forms.CheckBox checkBoxEnableMotors;
        private System.Windows.Forms.CheckBox checkBoxAutoConnectToDome;
        private ucDomeMotionSettings ucDomeMotionSettings;
    }
}
