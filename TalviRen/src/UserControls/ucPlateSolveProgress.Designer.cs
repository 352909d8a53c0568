namespace TalviRen.UserControls
{
    partial class ucPlateSolveProgress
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelLoadingImage = new System.Windows.Forms.Label();
            this.labelLoadingImageResult = new System.Windows.Forms.Label();
            this.labelIdentifyingStars = new System.Windows.Forms.Label();
            this.labelIdentifyingStarsResult = new System.Windows.Forms.Label();
            this.labelFindingMatch = new System.Windows.Forms.Label();
            this.labelMatchFoundResult = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelDec = new System.Windows.Forms.Label();
            this.labelRa = new System.Windows.Forms.Label();
            this.labelPixelScale = new System.Windows.Forms.Label();
            this.labelRotation = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelLoadingImage
            // 
            this.labelLoadingImage.AutoSize = true;
            this.labelLoadingImage.Location = new System.Drawing.Point(35, 19);
            this.labelLoadingImage.Name = "labelLoadingImage";
            this.labelLoadingImage.Size = new System.Drawing.Size(85, 13);
            this.labelLoadingImage.TabIndex = 0;
            this.labelLoadingImage.Text = "Loading image...";
            // 
            // labelLoadingImageResult
            // 
            this.labelLoadingImageResult.AutoSize = true;
            this.labelLoadingImageResult.Location = new System.Drawing.Point(137, 19);
            this.labelLoadingImageResult.Name = "labelLoadingImageResult";
            this.labelLoadingImageResult.Size = new System.Drawing.Size(33, 13);
            this.labelLoadingImageResult.TabIndex = 0;
            this.labelLoadingImageResult.Text = "Done";
            // 
            // labelIdentifyingStars
            // 
            this.labelIdentifyingStars.AutoSize = true;
            this.labelIdentifyingStars.Location = new System.Drawing.Point(31, 45);
            this.labelIdentifyingStars.Name = "labelIdentifyingStars";
            this.labelIdentifyingStars.Size = new System.Drawing.Size(89, 13);
            this.labelIdentifyingStars.TabIndex = 0;
            this.labelIdentifyingStars.Text = "Identifying stars...";
            // 
            // labelIdentifyingStarsResult
            // 
            this.labelIdentifyingStarsResult.AutoSize = true;
            this.labelIdentifyingStarsResult.Location = new System.Drawing.Point(137, 45);
            this.labelIdentifyingStarsResult.Name = "labelIdentifyingStarsResult";
            this.labelIdentifyingStarsResult.Size = new System.Drawing.Size(72, 13);
            this.labelIdentifyingStarsResult.TabIndex = 0;
            this.labelIdentifyingStarsResult.Text = "Found X stars";
            // 
            // labelFindingMatch
            // 
            this.labelFindingMatch.AutoSize = true;
            this.labelFindingMatch.Location = new System.Drawing.Point(38, 72);
            this.labelFindingMatch.Name = "labelFindingMatch";
            this.labelFindingMatch.Size = new System.Drawing.Size(82, 13);
            this.labelFindingMatch.TabIndex = 0;
            this.labelFindingMatch.Text = "Finding match...";
            // 
            // labelMatchFoundResult
            // 
            this.labelMatchFoundResult.AutoSize = true;
            this.labelMatchFoundResult.Location = new System.Drawing.Point(137, 72);
            this.labelMatchFoundResult.Name = "labelMatchFoundResult";
            this.labelMatchFoundResult.Size = new System.Drawing.Size(70, 13);
            this.labelMatchFoundResult.TabIndex = 0;
            this.labelMatchFoundResult.Text = "Match found!";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelDec);
            this.groupBox1.Controls.Add(this.labelRa);
            this.groupBox1.Controls.Add(this.labelPixelScale);
            this.groupBox1.Controls.Add(this.labelRotation);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.label9);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Enabled = false;
            this.groupBox1.Location = new System.Drawing.Point(16, 101);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(217, 134);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Results";
            // 
            // labelDec
            // 
            this.labelDec.AutoSize = true;
            this.labelDec.Location = new System.Drawing.Point(115, 49);
            this.labelDec.Name = "labelDec";
            this.labelDec.Size = new System.Drawing.Size(58, 13);
            this.labelDec.TabIndex = 0;
            this.labelDec.Text = "10:20:30.1";
            // 
            // labelRa
            // 
            this.labelRa.AutoSize = true;
            this.labelRa.Location = new System.Drawing.Point(115, 27);
            this.labelRa.Name = "labelRa";
            this.labelRa.Size = new System.Drawing.Size(58, 13);
            this.labelRa.TabIndex = 0;
            this.labelRa.Text = "10:20:30.1";
            // 
            // labelPixelScale
            // 
            this.labelPixelScale.AutoSize = true;
            this.labelPixelScale.Location = new System.Drawing.Point(115, 73);
            this.labelPixelScale.Name = "labelPixelScale";
            this.labelPixelScale.Size = new System.Drawing.Size(51, 13);
            this.labelPixelScale.TabIndex = 0;
            this.labelPixelScale.Text = "0.63\"/pix";
            // 
            // labelRotation
            // 
            this.labelRotation.AutoSize = true;
            this.labelRotation.Location = new System.Drawing.Point(115, 97);
            this.labelRotation.Name = "labelRotation";
            this.labelRotation.Size = new System.Drawing.Size(75, 13);
            this.labelRotation.TabIndex = 0;
            this.labelRotation.Text = "123.4 degrees";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(64, 97);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(50, 13);
            this.label13.TabIndex = 0;
            this.label13.Text = "Rotation:";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new System.Drawing.Point(54, 73);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(60, 13);
            this.label11.TabIndex = 0;
            this.label11.Text = "Pixel scale:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 49);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(102, 13);
            this.label9.TabIndex = 0;
            this.label9.Text = "Center Dec (J2000):";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(17, 27);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(97, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Center RA (J2000):";
            // 
            // ucPlateSolveProgress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.labelMatchFoundResult);
            this.Controls.Add(this.labelIdentifyingStarsResult);
            this.Controls.Add(this.labelLoadingImageResult);
            this.Controls.Add(this.labelFindingMatch);
            this.Controls.Add(this.labelIdentifyingStars);
            this.Controls.Add(this.labelLoadingImage);
            this.Name = "ucPlateSolveProgress";
            this.Size = new System.Drawing.Size(252, 248);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.Label labelRotation;
        private System.Windows.Forms.Label labelPixelScale;
        private System.Windows.Forms.Label labelRa;
        private System.Windows.Forms.Label labelDec;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label labelMatchFoundResult;
        private System.Windows.Forms.Label labelFindingMatch;
        private System.Windows.Forms.Label labelIdentifyingStarsResult;
        private System.Windows.Forms.Label labelLoadingImage;
        private System.Windows.Forms.Label labelLoadingImageResult;
        private System.Windows.Forms.Label labelIdentifyingStars;
    }
}
