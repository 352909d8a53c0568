namespace FENREFEN.GUI.Settings.Panels
{
    partial class ucSingleAxisSettings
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
            this.linkLabelRestoreDefaults = new System.Windows.Forms.LinkLabel();
            this.numericCountsPerRevOrMicron = new TalviRen.UserControls.ucDoubleUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.numericMaxVelDegMicsPerSec = new TalviRen.UserControls.ucDoubleUpDown();
            this.numericMaxAccDegMicsPerSecSqr = new TalviRen.UserControls.ucDoubleUpDown();
            this.labelScaleFactorUnits = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.labelAccelUnits = new System.Windows.Forms.Label();
            this.labelVelUnits = new System.Windows.Forms.Label();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.labelMaxLimitUnits = new System.Windows.Forms.Label();
            this.numericMaxGotoLimitDegMics = new TalviRen.UserControls.ucDoubleUpDown();
            this.labelMinLimitUnits = new System.Windows.Forms.Label();
            this.numericMinGotoLimitDegMics = new TalviRen.UserControls.ucDoubleUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericCountsPerRevOrMicron)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxVelDegMicsPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxAccDegMicsPerSecSqr)).BeginInit();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxGotoLimitDegMics)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMinGotoLimitDegMics)).BeginInit();
            this.SuspendLayout();
            // 
            // linkLabelRestoreDefaults
            // 
            this.linkLabelRestoreDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelRestoreDefaults.AutoSize = true;
            this.linkLabelRestoreDefaults.Location = new System.Drawing.Point(354, 23);
            this.linkLabelRestoreDefaults.Name = "linkLabelRestoreDefaults";
            this.linkLabelRestoreDefaults.Size = new System.Drawing.Size(84, 13);
            this.linkLabelRestoreDefaults.TabIndex = 91;
            this.linkLabelRestoreDefaults.TabStop = true;
            this.linkLabelRestoreDefaults.Text = "Restore defaults";
            this.linkLabelRestoreDefaults.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            // 
            // numericCountsPerRevOrMicron
            // 
            this.numericCountsPerRevOrMicron.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.numericCountsPerRevOrMicron.DecimalPlaces = 4;
            this.numericCountsPerRevOrMicron.DoubleValue = 0D;
            this.numericCountsPerRevOrMicron.IntValue = 0;
            this.numericCountsPerRevOrMicron.Location = new System.Drawing.Point(128, 107);
            this.numericCountsPerRevOrMicron.Maximum = new decimal(new int[] {
            1661992960,
            1808227885,
            5,
            0});
            this.numericCountsPerRevOrMicron.Name = "numericCountsPerRevOrMicron";
            this.numericCountsPerRevOrMicron.Size = new System.Drawing.Size(79, 20);
            this.numericCountsPerRevOrMicron.TabIndex = 83;
            this.numericCountsPerRevOrMicron.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 110);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 82;
            this.label2.Text = "Scale factor:";
            // 
            // numericMaxVelDegMicsPerSec
            // 
            this.numericMaxVelDegMicsPerSec.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.numericMaxVelDegMicsPerSec.DecimalPlaces = 2;
            this.numericMaxVelDegMicsPerSec.DoubleValue = 0D;
            this.numericMaxVelDegMicsPerSec.IntValue = 0;
            this.numericMaxVelDegMicsPerSec.Location = new System.Drawing.Point(128, 3);
            this.numericMaxVelDegMicsPerSec.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericMaxVelDegMicsPerSec.Name = "numericMaxVelDegMicsPerSec";
            this.numericMaxVelDegMicsPerSec.Size = new System.Drawing.Size(79, 20);
            this.numericMaxVelDegMicsPerSec.TabIndex = 86;
            this.numericMaxVelDegMicsPerSec.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // numericMaxAccDegMicsPerSecSqr
            // 
            this.numericMaxAccDegMicsPerSecSqr.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.numericMaxAccDegMicsPerSecSqr.DecimalPlaces = 2;
            this.numericMaxAccDegMicsPerSecSqr.DoubleValue = 0D;
            this.numericMaxAccDegMicsPerSecSqr.IntValue = 0;
            this.numericMaxAccDegMicsPerSecSqr.Location = new System.Drawing.Point(128, 29);
            this.numericMaxAccDegMicsPerSecSqr.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericMaxAccDegMicsPerSecSqr.Name = "numericMaxAccDegMicsPerSecSqr";
            this.numericMaxAccDegMicsPerSecSqr.Size = new System.Drawing.Size(79, 20);
            this.numericMaxAccDegMicsPerSecSqr.TabIndex = 89;
            this.numericMaxAccDegMicsPerSecSqr.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // labelScaleFactorUnits
            // 
            this.labelScaleFactorUnits.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelScaleFactorUnits.AutoSize = true;
            this.labelScaleFactorUnits.Location = new System.Drawing.Point(213, 110);
            this.labelScaleFactorUnits.Name = "labelScaleFactorUnits";
            this.labelScaleFactorUnits.Size = new System.Drawing.Size(106, 13);
            this.labelScaleFactorUnits.TabIndex = 84;
            this.labelScaleFactorUnits.Text = "counts per revolution";
            // 
            // label11
            // 
            this.label11.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(3, 32);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(69, 13);
            this.label11.TabIndex = 88;
            this.label11.Text = "Acceleration:";
            // 
            // label10
            // 
            this.label10.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(3, 6);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(69, 13);
            this.label10.TabIndex = 85;
            this.label10.Text = "Max velocity:";
            // 
            // labelAccelUnits
            // 
            this.labelAccelUnits.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelAccelUnits.AutoSize = true;
            this.labelAccelUnits.Location = new System.Drawing.Point(213, 32);
            this.labelAccelUnits.Name = "labelAccelUnits";
            this.labelAccelUnits.Size = new System.Drawing.Size(70, 13);
            this.labelAccelUnits.TabIndex = 90;
            this.labelAccelUnits.Text = "degrees/sec²";
            // 
            // labelVelUnits
            // 
            this.labelVelUnits.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelVelUnits.AutoSize = true;
            this.labelVelUnits.Location = new System.Drawing.Point(213, 6);
            this.labelVelUnits.Name = "labelVelUnits";
            this.labelVelUnits.Size = new System.Drawing.Size(67, 13);
            this.labelVelUnits.TabIndex = 87;
            this.labelVelUnits.Text = "degrees/sec";
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 3;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 125F));
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.labelMaxLimitUnits, 2, 3);
            this.tableLayoutPanel.Controls.Add(this.numericMaxGotoLimitDegMics, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.labelMinLimitUnits, 2, 2);
            this.tableLayoutPanel.Controls.Add(this.label10, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.numericMinGotoLimitDegMics, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.label7, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.numericMaxVelDegMicsPerSec, 1, 0);
            this.tableLayoutPanel.Controls.Add(this.labelVelUnits, 2, 0);
            this.tableLayoutPanel.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.label11, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.numericMaxAccDegMicsPerSecSqr, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.labelAccelUnits, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.label2, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.numericCountsPerRevOrMicron, 1, 4);
            this.tableLayoutPanel.Controls.Add(this.labelScaleFactorUnits, 2, 4);
            this.tableLayoutPanel.Location = new System.Drawing.Point(3, 23);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.Size = new System.Drawing.Size(322, 130);
            this.tableLayoutPanel.TabIndex = 92;
            // 
            // labelMaxLimitUnits
            // 
            this.labelMaxLimitUnits.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelMaxLimitUnits.AutoSize = true;
            this.labelMaxLimitUnits.Location = new System.Drawing.Point(213, 84);
            this.labelMaxLimitUnits.Name = "labelMaxLimitUnits";
            this.labelMaxLimitUnits.Size = new System.Drawing.Size(45, 13);
            this.labelMaxLimitUnits.TabIndex = 95;
            this.labelMaxLimitUnits.Text = "degrees";
            // 
            // numericMaxGotoLimitDegMics
            // 
            this.numericMaxGotoLimitDegMics.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.numericMaxGotoLimitDegMics.DecimalPlaces = 2;
            this.numericMaxGotoLimitDegMics.DoubleValue = 0D;
            this.numericMaxGotoLimitDegMics.IntValue = 0;
            this.numericMaxGotoLimitDegMics.Location = new System.Drawing.Point(128, 81);
            this.numericMaxGotoLimitDegMics.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericMaxGotoLimitDegMics.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.numericMaxGotoLimitDegMics.Name = "numericMaxGotoLimitDegMics";
            this.numericMaxGotoLimitDegMics.Size = new System.Drawing.Size(79, 20);
            this.numericMaxGotoLimitDegMics.TabIndex = 97;
            this.numericMaxGotoLimitDegMics.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // labelMinLimitUnits
            // 
            this.labelMinLimitUnits.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelMinLimitUnits.AutoSize = true;
            this.labelMinLimitUnits.Location = new System.Drawing.Point(213, 58);
            this.labelMinLimitUnits.Name = "labelMinLimitUnits";
            this.labelMinLimitUnits.Size = new System.Drawing.Size(45, 13);
            this.labelMinLimitUnits.TabIndex = 96;
            this.labelMinLimitUnits.Text = "degrees";
            // 
            // numericMinGotoLimitDegMics
            // 
            this.numericMinGotoLimitDegMics.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.numericMinGotoLimitDegMics.DecimalPlaces = 2;
            this.numericMinGotoLimitDegMics.DoubleValue = 0D;
            this.numericMinGotoLimitDegMics.IntValue = 0;
            this.numericMinGotoLimitDegMics.Location = new System.Drawing.Point(128, 55);
            this.numericMinGotoLimitDegMics.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
            this.numericMinGotoLimitDegMics.Minimum = new decimal(new int[] {
            100000,
            0,
            0,
            -2147483648});
            this.numericMinGotoLimitDegMics.Name = "numericMinGotoLimitDegMics";
            this.numericMinGotoLimitDegMics.Size = new System.Drawing.Size(79, 20);
            this.numericMinGotoLimitDegMics.TabIndex = 98;
            this.numericMinGotoLimitDegMics.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label7
            // 
            this.label7.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(3, 84);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(98, 13);
            this.label7.TabIndex = 93;
            this.label7.Text = "Maximum goto limit:";
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 58);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 13);
            this.label1.TabIndex = 94;
            this.label1.Text = "Minimum goto limit:";
            // 
            // ucSingleAxisSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderColor = System.Drawing.Color.Transparent;
            this.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CaptionText = "Axis settings";
            this.Controls.Add(this.linkLabelRestoreDefaults);
            this.Controls.Add(this.tableLayoutPanel);
            this.IsCollapsible = true;
            this.Name = "ucSingleAxisSettings";
            this.Size = new System.Drawing.Size(444, 192);
            ((System.ComponentModel.ISupportInitialize)(this.numericCountsPerRevOrMicron)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxVelDegMicsPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxAccDegMicsPerSecSqr)).EndInit();
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericMaxGotoLimitDegMics)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericMinGotoLimitDegMics)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.LinkLabel linkLabelRestoreDefaults;
        private TalviRen.UserControls.ucDoubleUpDown numericCountsPerRevOrMicron;
        private System.Windows.Forms.Label label2;
        private TalviRen.UserControls.ucDoubleUpDown numericMaxVelDegMicsPerSec;
        private TalviRen.UserControls.ucDoubleUpDown numericMaxAccDegMicsPerSecSqr;
        private System.Windows.Forms.Label labelScaleFactorUnits;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label labelAccelUnits;
        private System.Windows.Forms.Label labelVelUnits;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        private System.Windows.Forms.Label labelMaxLimitUnits;
        private TalviRen.UserControls.ucDoubleUpDown numericMaxGotoLimitDegMics;
        private System.Windows.Forms.Label labelMinLimitUnits;
        private TalviRen.UserControls.ucDoubleUpDown numericMinGotoLimitDegMics;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label1;
    }
}
