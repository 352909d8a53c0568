namespace FENREFEN.GUI.Settings.Panels
{
    partial class AscomCameraSettingsPanel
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
            this.groupPanelCamera = new TalviRen.UserControls.ucGroupPanel();
            this.labelDriverWarning = new System.Windows.Forms.Label();
            this.buttonSettings = new System.Windows.Forms.Button();
            this.comboBoxDrivers = new System.Windows.Forms.ComboBox();
            this.labelOtaName = new System.Windows.Forms.Label();
            this.linkLabelShowAscomChooser = new System.Windows.Forms.LinkLabel();
            this.groupPanelCamera.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupPanelCamera
            // 
            this.groupPanelCamera.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelCamera.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelCamera.CaptionText = "Camera settings";
            this.groupPanelCamera.Controls.Add(this.linkLabelShowAscomChooser);
            this.groupPanelCamera.Controls.Add(this.labelDriverWarning);
            this.groupPanelCamera.Controls.Add(this.buttonSettings);
            this.groupPanelCamera.Controls.Add(this.comboBoxDrivers);
            this.groupPanelCamera.Controls.Add(this.labelOtaName);
            this.groupPanelCamera.IsCollapsible = true;
            this.groupPanelCamera.Location = new System.Drawing.Point(3, 3);
            this.groupPanelCamera.MinimumSize = new System.Drawing.Size(450, 0);
            this.groupPanelCamera.Name = "groupPanelCamera";
            this.groupPanelCamera.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelCamera.Size = new System.Drawing.Size(450, 183);
            this.groupPanelCamera.TabIndex = 45;
            this.groupPanelCamera.Load += new System.EventHandler(this.groupPanelCamera_Load);
            // 
            // labelDriverWarning
            // 
            this.labelDriverWarning.AutoSize = true;
            this.labelDriverWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDriverWarning.Location = new System.Drawing.Point(6, 75);
            this.labelDriverWarning.Name = "labelDriverWarning";
            this.labelDriverWarning.Size = new System.Drawing.Size(229, 13);
            this.labelDriverWarning.TabIndex = 48;
            this.labelDriverWarning.Text = "Please select an ASCOM camera driver";
            // 
            // buttonSettings
            // 
            this.buttonSettings.Location = new System.Drawing.Point(286, 29);
            this.buttonSettings.Name = "buttonSettings";
            this.buttonSettings.Size = new System.Drawing.Size(75, 23);
            this.buttonSettings.TabIndex = 47;
            this.buttonSettings.Text = "Settings...";
            this.buttonSettings.UseVisualStyleBackColor = true;
            this.buttonSettings.Click += new System.EventHandler(this.buttonSettings_Click);
            // 
            // comboBoxDrivers
            // 
            this.comboBoxDrivers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDrivers.FormattingEnabled = true;
            this.comboBoxDrivers.Location = new System.Drawing.Point(83, 31);
            this.comboBoxDrivers.Name = "comboBoxDrivers";
            this.comboBoxDrivers.Size = new System.Drawing.Size(197, 21);
            this.comboBoxDrivers.TabIndex = 46;
            this.comboBoxDrivers.SelectedIndexChanged += new System.EventHandler(this.comboBoxDrivers_SelectedIndexChanged);
            // 
            // labelOtaName
            // 
            this.labelOtaName.AutoSize = true;
            this.labelOtaName.Location = new System.Drawing.Point(3, 34);
            this.labelOtaName.Name = "labelOtaName";
            this.labelOtaName.Size = new System.Drawing.Size(74, 13);
            this.labelOtaName.TabIndex = 34;
            this.labelOtaName.Text = "ASCOM driver";
            // 
            // linkLabelShowAscomChooser
            // 
            this.linkLabelShowAscomChooser.AutoSize = true;
            this.linkLabelShowAscomChooser.Location = new System.Drawing.Point(80, 55);
            this.linkLabelShowAscomChooser.Name = "linkLabelShowAscomChooser";
            this.linkLabelShowAscomChooser.Size = new System.Drawing.Size(208, 13);
            this.linkLabelShowAscomChooser.TabIndex = 49;
            this.linkLabelShowAscomChooser.TabStop = true;
            this.linkLabelShowAscomChooser.Text = "Show ASCOM Chooser (for Alpaca drivers)";
            this.linkLabelShowAscomChooser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelShowAscomChooser_LinkClicked);
            // 
            // AscomCameraSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.groupPanelCamera);
            this.Name = "AscomCameraSettingsPanel";
            this.Size = new System.Drawing.Size(456, 193);
            this.groupPanelCamera.ResumeLayout(false);
            this.groupPanelCamera.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private TalviRen.UserControls.ucGroupPanel groupPanelCamera;
        private System.Windows.Forms.Label labelOtaName;
        private System.Windows.Forms.ComboBox comboBoxDrivers;
        private System.Windows.Forms.Button buttonSettings;
        private System.Windows.Forms.Label labelDriverWarning;
        private System.Windows.Forms.LinkLabel linkLabelShowAscomChooser;
    }
}
