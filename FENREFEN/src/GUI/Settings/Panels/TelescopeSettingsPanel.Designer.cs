namespace FENREFEN.GUI.Settings.Panels
{
    partial class TelescopeSettingsPanel
    {
        ///<summary> Required designer variable.</summary>
        private System.ComponentModel.IContainer components = null;

        ///<summary> Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        ///<summary> Required method for Designer support - do not modify
        /// the contents of this method with the code editor.</summary>
        private void InitializeComponent()
        {
            this.groupPanelOptics = new TalviRen.UserControls.ucGroupPanel();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.labelOtaName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.linkLabelRestoreDefaults = new System.Windows.Forms.LinkLabel();
            this.labelCentralObstructionInches = new System.Windows.Forms.Label();
            this.checkBoxUseFocalReducer = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numericFocalReducerRatio = new TalviRen.UserControls.ucDoubleUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.labelEffectiveFocalLengthName = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.labelDiameterInches = new System.Windows.Forms.Label();
            this.labelXReduction = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.numericFocalLengthMM = new TalviRen.UserControls.ucDoubleUpDown();
            this.numericCentralObstructionMM = new TalviRen.UserControls.ucDoubleUpDown();
            this.label10 = new System.Windows.Forms.Label();
            this.labelEffectiveFRatio = new System.Windows.Forms.Label();
            this.numericDiameterMM = new TalviRen.UserControls.ucDoubleUpDown();
            this.labelEffectiveFocalLength = new System.Windows.Forms.Label();
            this.groupPanelOptics.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericFocalReducerRatio)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericFocalLengthMM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericCentralObstructionMM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDiameterMM)).BeginInit();
            this.SuspendLayout();
            // 
            // groupPanelOptics
            // 
            this.groupPanelOptics.AutoSize = true;
            this.groupPanelOptics.BorderColor = System.Drawing.Color.Transparent;
            this.groupPanelOptics.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.groupPanelOptics.CaptionText = "Optics";
            this.groupPanelOptics.Controls.Add(this.textBoxName);
            this.groupPanelOptics.Controls.Add(this.labelEffectiveFocalLength);
            this.groupPanelOptics.Controls.Add(this.labelEffectiveFocalLengthName);
            this.groupPanelOptics.Controls.Add(this.labelOtaName);
            this.groupPanelOptics.Controls.Add(this.label1);
            this.groupPanelOptics.Controls.Add(this.label11);
            this.groupPanelOptics.Controls.Add(this.linkLabelRestoreDefaults);
            this.groupPanelOptics.Controls.Add(this.labelCentralObstructionInches);
            this.groupPanelOptics.Controls.Add(this.checkBoxUseFocalReducer);
            this.groupPanelOptics.Controls.Add(this.label2);
            this.groupPanelOptics.Controls.Add(this.numericFocalReducerRatio);
            this.groupPanelOptics.Controls.Add(this.label4);
            this.groupPanelOptics.Controls.Add(this.label12);
            this.groupPanelOptics.Controls.Add(this.labelDiameterInches);
            this.groupPanelOptics.Controls.Add(this.labelXReduction);
            this.groupPanelOptics.Controls.Add(this.label13);
            this.groupPanelOptics.Controls.Add(this.numericFocalLengthMM);
            this.groupPanelOptics.Controls.Add(this.numericCentralObstructionMM);
            this.groupPanelOptics.Controls.Add(this.label10);
            this.groupPanelOptics.Controls.Add(this.labelEffectiveFRatio);
            this.groupPanelOptics.Controls.Add(this.numericDiameterMM);
            this.groupPanelOptics.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.groupPanelOptics.IsCollapsible = true;
            this.groupPanelOptics.Location = new System.Drawing.Point(3, 3);
            this.groupPanelOptics.Name = "groupPanelOptics";
            this.groupPanelOptics.Padding = new System.Windows.Forms.Padding(3);
            this.groupPanelOptics.Size = new System.Drawing.Size(444, 221);
            this.groupPanelOptics.TabIndex = 44;
            // 
            // textBoxName
            // 
            this.textBoxName.Location = new System.Drawing.Point(109, 26);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(139, 20);
            this.textBoxName.TabIndex = 45;
            this.textBoxName.Text = "Custom OTA";
            // 
            // labelOtaName
            // 
            this.labelOtaName.AutoSize = true;
            this.labelOtaName.Location = new System.Drawing.Point(4, 29);
            this.labelOtaName.Name = "labelOtaName";
            this.labelOtaName.Size = new System.Drawing.Size(38, 13);
            this.labelOtaName.TabIndex = 34;
            this.labelOtaName.Text = "Name:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(194, 106);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 31;
            this.label1.Text = "millimeters";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(4, 80);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(52, 13);
            this.label11.TabIndex = 30;
            this.label11.Text = "Diameter:";
            // 
            // linkLabelRestoreDefaults
            // 
            this.linkLabelRestoreDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelRestoreDefaults.AutoSize = true;
            this.linkLabelRestoreDefaults.Location = new System.Drawing.Point(354, 26);
            this.linkLabelRestoreDefaults.Name = "linkLabelRestoreDefaults";
            this.linkLabelRestoreDefaults.Size = new System.Drawing.Size(84, 13);
            this.linkLabelRestoreDefaults.TabIndex = 46;
            this.linkLabelRestoreDefaults.TabStop = true;
            this.linkLabelRestoreDefaults.Text = "Restore defaults";
            this.linkLabelRestoreDefaults.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            // 
            // labelCentralObstructionInches
            // 
            this.labelCentralObstructionInches.AutoSize = true;
            this.labelCentralObstructionInches.Location = new System.Drawing.Point(254, 106);
            this.labelCentralObstructionInches.Name = "labelCentralObstructionInches";
            this.labelCentralObstructionInches.Size = new System.Drawing.Size(52, 13);
            this.labelCentralObstructionInches.TabIndex = 31;
            this.labelCentralObstructionInches.Text = "(x inches)";
            // 
            // checkBoxUseFocalReducer
            // 
            this.checkBoxUseFocalReducer.AutoSize = true;
            this.checkBoxUseFocalReducer.Location = new System.Drawing.Point(7, 138);
            this.checkBoxUseFocalReducer.Name = "checkBoxUseFocalReducer";
            this.checkBoxUseFocalReducer.Size = new System.Drawing.Size(110, 17);
            this.checkBoxUseFocalReducer.TabIndex = 44;
            this.checkBoxUseFocalReducer.Text = "Use focal reducer";
            this.checkBoxUseFocalReducer.UseVisualStyleBackColor = true;
            this.checkBoxUseFocalReducer.CheckedChanged += new System.EventHandler(this.checkBoxUseFocalReducer_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(4, 106);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(98, 13);
            this.label2.TabIndex = 30;
            this.label2.Text = "Central obstruction:";
            // 
            // numericFocalReducerRatio
            // 
            this.numericFocalReducerRatio.DecimalPlaces = 2;
            this.numericFocalReducerRatio.DoubleValue = 0.66D;
            this.numericFocalReducerRatio.Increment = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this.numericFocalReducerRatio.IntValue = 0;
            this.numericFocalReducerRatio.Location = new System.Drawing.Point(125, 137);
            this.numericFocalReducerRatio.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericFocalReducerRatio.Name = "numericFocalReducerRatio";
            this.numericFocalReducerRatio.Size = new System.Drawing.Size(63, 20);
            this.numericFocalReducerRatio.TabIndex = 43;
            this.numericFocalReducerRatio.Value = new decimal(new int[] {
            66,
            0,
            0,
            131072});
            this.numericFocalReducerRatio.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(4, 171);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(84, 13);
            this.label4.TabIndex = 31;
            this.label4.Text = "Effective F ratio:";
            // 
            // labelEffectiveFocalLengthName
            // 
            this.labelEffectiveFocalLengthName.AutoSize = true;
            this.labelEffectiveFocalLengthName.Location = new System.Drawing.Point(4, 193);
            this.labelEffectiveFocalLengthName.Name = "labelEffectiveFocalLengthName";
            this.labelEffectiveFocalLengthName.Size = new System.Drawing.Size(110, 13);
            this.labelEffectiveFocalLengthName.TabIndex = 31;
            this.labelEffectiveFocalLengthName.Text = "Effective focal length:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(194, 54);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(54, 13);
            this.label12.TabIndex = 33;
            this.label12.Text = "millimeters";
            // 
            // labelDiameterInches
            // 
            this.labelDiameterInches.AutoSize = true;
            this.labelDiameterInches.Location = new System.Drawing.Point(254, 80);
            this.labelDiameterInches.Name = "labelDiameterInches";
            this.labelDiameterInches.Size = new System.Drawing.Size(52, 13);
            this.labelDiameterInches.TabIndex = 31;
            this.labelDiameterInches.Text = "(x inches)";
            // 
            // labelXReduction
            // 
            this.labelXReduction.AutoSize = true;
            this.labelXReduction.Location = new System.Drawing.Point(194, 139);
            this.labelXReduction.Name = "labelXReduction";
            this.labelXReduction.Size = new System.Drawing.Size(81, 13);
            this.labelXReduction.TabIndex = 31;
            this.labelXReduction.Text = "reduction factor";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(194, 80);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(54, 13);
            this.label13.TabIndex = 31;
            this.label13.Text = "millimeters";
            // 
            // numericFocalLengthMM
            // 
            this.numericFocalLengthMM.DecimalPlaces = 2;
            this.numericFocalLengthMM.DoubleValue = 4560D;
            this.numericFocalLengthMM.IntValue = 4560;
            this.numericFocalLengthMM.Location = new System.Drawing.Point(109, 52);
            this.numericFocalLengthMM.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.numericFocalLengthMM.Name = "numericFocalLengthMM";
            this.numericFocalLengthMM.Size = new System.Drawing.Size(79, 20);
            this.numericFocalLengthMM.TabIndex = 41;
            this.numericFocalLengthMM.Value = new decimal(new int[] {
            4560,
            0,
            0,
            0});
            this.numericFocalLengthMM.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // numericCentralObstructionMM
            // 
            this.numericCentralObstructionMM.DecimalPlaces = 2;
            this.numericCentralObstructionMM.DoubleValue = 300D;
            this.numericCentralObstructionMM.IntValue = 300;
            this.numericCentralObstructionMM.Location = new System.Drawing.Point(109, 104);
            this.numericCentralObstructionMM.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericCentralObstructionMM.Name = "numericCentralObstructionMM";
            this.numericCentralObstructionMM.Size = new System.Drawing.Size(79, 20);
            this.numericCentralObstructionMM.TabIndex = 43;
            this.numericCentralObstructionMM.Value = new decimal(new int[] {
            300,
            0,
            0,
            0});
            this.numericCentralObstructionMM.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(4, 54);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(68, 13);
            this.label10.TabIndex = 34;
            this.label10.Text = "Focal length:";
            // 
            // labelEffectiveFRatio
            // 
            this.labelEffectiveFRatio.AutoSize = true;
            this.labelEffectiveFRatio.Location = new System.Drawing.Point(120, 171);
            this.labelEffectiveFRatio.Name = "labelEffectiveFRatio";
            this.labelEffectiveFRatio.Size = new System.Drawing.Size(30, 13);
            this.labelEffectiveFRatio.TabIndex = 31;
            this.labelEffectiveFRatio.Text = "f/3.3";
            // 
            // numericDiameterMM
            // 
            this.numericDiameterMM.DecimalPlaces = 2;
            this.numericDiameterMM.DoubleValue = 700D;
            this.numericDiameterMM.IntValue = 700;
            this.numericDiameterMM.Location = new System.Drawing.Point(109, 78);
            this.numericDiameterMM.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.numericDiameterMM.Name = "numericDiameterMM";
            this.numericDiameterMM.Size = new System.Drawing.Size(79, 20);
            this.numericDiameterMM.TabIndex = 43;
            this.numericDiameterMM.Value = new decimal(new int[] {
            700,
            0,
            0,
            0});
            this.numericDiameterMM.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // labelEffectiveFocalLength
            // 
            this.labelEffectiveFocalLength.AutoSize = true;
            this.labelEffectiveFocalLength.Location = new System.Drawing.Point(120, 193);
            this.labelEffectiveFocalLength.Name = "labelEffectiveFocalLength";
            this.labelEffectiveFocalLength.Size = new System.Drawing.Size(90, 13);
            this.labelEffectiveFocalLength.TabIndex = 31;
            this.labelEffectiveFocalLength.Text = "4540.9 millimeters";
            // 
            // TelescopeSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.groupPanelOptics);
            this.Name = "TelescopeSettingsPanel";
            this.Size = new System.Drawing.Size(460, 266);
            this.groupPanelOptics.ResumeLayout(false);
            this.groupPanelOptics.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericFocalReducerRatio)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericFocalLengthMM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericCentralObstructionMM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericDiameterMM)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private TalviRen.UserControls.ucDoubleUpDown numericFocalLengthMM;
        private TalviRen.UserControls.ucDoubleUpDown numericFocalReducerRatio;
        private TalviRen.UserControls.ucDoubleUpDown numericCentralObstructionMM;
        private System.Windows.Forms.Label label2;
        private TalviRen.UserControls.ucDoubleUpDown numericDiameterMM;
        private System.Windows.Forms.Label labelXReduction;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.CheckBox checkBoxUseFocalReducer;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.Label labelOtaName;
        private System.Windows.Forms.Label labelEffectiveFocalLengthName;
        private System.Windows.Forms.Label labelEffectiveFocalLength;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelEffectiveFRatio;
        private System.Windows.Forms.LinkLabel linkLabelRestoreDefaults;
        private System.Windows.Forms.Label labelCentralObstructionInches;
        private System.Windows.Forms.Label labelDiameterInches;
        private TalviRen.UserControls.ucGroupPanel groupPanelOptics;
    }
}
