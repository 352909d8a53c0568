namespace FENREFEN.Forms {
	partial class PolarAlignmentForm {
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this.textBoxStatus = new System.Windows.Forms.TextBox();
			this.buttonTakeImage = new System.Windows.Forms.Button();
			this.numericExposureLengthSeconds = new global::TalviRen.UserControls.ucDoubleUpDown();
			this.numericArcsecPerPix = new global::TalviRen.UserControls.ucDoubleUpDown();
			this.timerRefresh = new System.Windows.Forms.Timer(this.components);
			this.buttonReset = new System.Windows.Forms.Button();
			this.numericBinning = new global::TalviRen.UserControls.ucDoubleUpDown();
			((System.ComponentModel.ISupportInitialize)(this.numericExposureLengthSeconds)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericArcsecPerPix)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numericBinning)).BeginInit();
			this.SuspendLayout();
			// 
			// textBoxStatus
			// 
			this.textBoxStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.textBoxStatus.Location = new System.Drawing.Point(12, 41);
			this.textBoxStatus.Multiline = true;
			this.textBoxStatus.Name = "textBoxStatus";
			this.textBoxStatus.Size = new System.Drawing.Size(550, 399);
			this.textBoxStatus.TabIndex = 0;
			// 
			// buttonTakeImage
			// 
			this.buttonTakeImage.Location = new System.Drawing.Point(12, 12);
			this.buttonTakeImage.Name = "buttonTakeImage";
			this.buttonTakeImage.Size = new System.Drawing.Size(233, 23);
			this.buttonTakeImage.TabIndex = 1;
			this.buttonTakeImage.Text = "&Take image and platesolve";
			this.buttonTakeImage.UseVisualStyleBackColor = true;
			this.buttonTakeImage.Click += new System.EventHandler(this.buttonTakeImage_Click);
			// 
			// numericExposureLengthSeconds
			// 
			this.numericExposureLengthSeconds.DoubleValue = 5D;
			this.numericExposureLengthSeconds.IntValue = 5;
			this.numericExposureLengthSeconds.Location = new System.Drawing.Point(251, 15);
			this.numericExposureLengthSeconds.Name = "numericExposureLengthSeconds";
			this.numericExposureLengthSeconds.Size = new System.Drawing.Size(71, 20);
			this.numericExposureLengthSeconds.TabIndex = 2;
			this.numericExposureLengthSeconds.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
			// 
			// numericArcsecPerPix
			// 
			this.numericArcsecPerPix.DecimalPlaces = 3;
			this.numericArcsecPerPix.DoubleValue = 0.5D;
			this.numericArcsecPerPix.IntValue = 0;
			this.numericArcsecPerPix.Location = new System.Drawing.Point(328, 15);
			this.numericArcsecPerPix.Name = "numericArcsecPerPix";
			this.numericArcsecPerPix.Size = new System.Drawing.Size(84, 20);
			this.numericArcsecPerPix.TabIndex = 2;
			this.numericArcsecPerPix.Value = new decimal(new int[] {
            5,
            0,
            0,
            65536});
			// 
			// timerRefresh
			// 
			this.timerRefresh.Enabled = true;
			this.timerRefresh.Interval = 200;
			this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
			// 
			// buttonReset
			// 
			this.buttonReset.Location = new System.Drawing.Point(418, 12);
			this.buttonReset.Name = "buttonReset";
			this.buttonReset.Size = new System.Drawing.Size(79, 23);
			this.buttonReset.TabIndex = 1;
			this.buttonReset.Text = "Reset";
			this.buttonReset.UseVisualStyleBackColor = true;
			this.buttonReset.Click += new System.EventHandler(this.buttonReset_Click);
			// 
			// numericBinning
			// 
			this.numericBinning.DoubleValue = 4D;
			this.numericBinning.IntValue = 4;
			this.numericBinning.Location = new System.Drawing.Point(503, 15);
			this.numericBinning.Name = "numericBinning";
			this.numericBinning.Size = new System.Drawing.Size(59, 20);
			this.numericBinning.TabIndex = 2;
			this.numericBinning.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
			// 
			// PolarAlignmentForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(574, 452);
			this.Controls.Add(this.numericBinning);
			this.Controls.Add(this.numericArcsecPerPix);
			this.Controls.Add(this.numericExposureLengthSeconds);
			this.Controls.Add(this.buttonReset);
			this.Controls.Add(this.buttonTakeImage);
			this.Controls.Add(this.textBoxStatus);
			this.Name = "PolarAlignmentForm";
			this.Text = "PolarAlignmentForm";
			((System.ComponentModel.ISupportInitialize)(this.numericExposureLengthSeconds)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericArcsecPerPix)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numericBinning)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TextBox textBoxStatus;
		private System.Windows.Forms.Button buttonTakeImage;
		private TalviRen.UserControls.ucDoubleUpDown numericExposureLengthSeconds;
		private TalviRen.UserControls.ucDoubleUpDown numericArcsecPerPix;
		private System.Windows.Forms.Timer timerRefresh;
		private System.Windows.Forms.Button buttonReset;
		private TalviRen.UserControls.ucDoubleUpDown numericBinning;
	}
}
