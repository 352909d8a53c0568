/*
 * Small tool window with black and white level controls that pushes both values to a
 * FitsViewControl through SetBlackWhiteLevels. Levels are applied when Apply is clicked, or on
 * every adjustment of either control while Auto-apply is checked. The public properties read and
 * set the controls without applying them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using AltaNix;

namespace SimpleFits
{
	public class BlackWhiteAdjustForm : SingleInstanceForm
	{
		private System.ComponentModel.IContainer components = null;
		private FitsViewControl _fitsViewer;
		private System.Windows.Forms.Button buttonApplyHistogram;
		private AltaNix.Controls.ucAdjustableValue adjustableBlack;
		private AltaNix.Controls.ucAdjustableValue adjustableWhite;
		private Label label1;
		private Label label2;
		private CheckBox checkBoxAutoApply;

		public BlackWhiteAdjustForm(FitsViewControl fitsViewer)
		{
			// InitializeComponent runs before _fitsViewer is assigned. Auto-apply is unchecked at
			// that point, so the adjust handlers do not call into the viewer.
			this.InitializeComponent();
			_fitsViewer = fitsViewer;
		}

		public bool AutoApply
		{
			get { return checkBoxAutoApply.Checked; }
			set { checkBoxAutoApply.Checked = value; }
		}

		public double BlackLevel
		{
			get { return adjustableBlack.Value; }
			set { adjustableBlack.Value = value; }
		}

		public double WhiteLevel
		{
			get { return adjustableWhite.Value; }
			set { adjustableWhite.Value = value; }
		}

		private void ButtonApplyHistogram_Click(object sender, EventArgs e)
		{
			ApplyBlackWhiteLevels();
		}

		private void ApplyBlackWhiteLevels()
		{
			// Both levels are always sent together, so adjusting one re-sends the other unchanged.
			_fitsViewer.SetBlackWhiteLevels(adjustableBlack.Value, adjustableWhite.Value);
		}

		private void adjustableBlack_AdjustValue(double obj)
		{
			if (checkBoxAutoApply.Checked)
				ApplyBlackWhiteLevels();
		}

		private void adjustableWhite_AdjustValue(double obj)
		{
			if (checkBoxAutoApply.Checked)
				ApplyBlackWhiteLevels();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.buttonApplyHistogram = new System.Windows.Forms.Button();
            this.adjustableBlack = new AltaNix.Controls.ucAdjustableValue();
            this.adjustableWhite = new AltaNix.Controls.ucAdjustableValue();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.checkBoxAutoApply = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // buttonApplyHistogram
            // 
            this.buttonApplyHistogram.Location = new System.Drawing.Point(55, 76);
            this.buttonApplyHistogram.Name = "buttonApplyHistogram";
            this.buttonApplyHistogram.Size = new System.Drawing.Size(75, 23);
            this.buttonApplyHistogram.TabIndex = 1;
            this.buttonApplyHistogram.Text = "&Apply";
            this.buttonApplyHistogram.UseVisualStyleBackColor = true;
            this.buttonApplyHistogram.Click += new System.EventHandler(this.ButtonApplyHistogram_Click);
            // 
            // adjustableBlack
            // 
            this.adjustableBlack.AutoSize = true;
            this.adjustableBlack.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.adjustableBlack.Location = new System.Drawing.Point(55, 18);
            this.adjustableBlack.Name = "adjustableBlack";
            this.adjustableBlack.Size = new System.Drawing.Size(389, 23);
            this.adjustableBlack.TabIndex = 3;
            this.adjustableBlack.Value = 100D;
            this.adjustableBlack.AdjustValue += new System.Action<double>(this.adjustableBlack_AdjustValue);
            // 
            // adjustableWhite
            // 
            this.adjustableWhite.AutoSize = true;
            this.adjustableWhite.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.adjustableWhite.Location = new System.Drawing.Point(55, 47);
            this.adjustableWhite.Name = "adjustableWhite";
            this.adjustableWhite.Size = new System.Drawing.Size(389, 23);
            this.adjustableWhite.TabIndex = 3;
            this.adjustableWhite.Value = 200D;
            this.adjustableWhite.AdjustValue += new System.Action<double>(this.adjustableWhite_AdjustValue);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 22);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(37, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Black:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 50);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "White:";
            // 
            // checkBoxAutoApply
            // 
            this.checkBoxAutoApply.AutoSize = true;
            this.checkBoxAutoApply.Location = new System.Drawing.Point(136, 80);
            this.checkBoxAutoApply.Name = "checkBoxAutoApply";
            this.checkBoxAutoApply.Size = new System.Drawing.Size(76, 17);
            this.checkBoxAutoApply.TabIndex = 5;
            this.checkBoxAutoApply.Text = "Auto-apply";
            this.checkBoxAutoApply.UseVisualStyleBackColor = true;
            // 
            // CameraAppHistogramForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(459, 113);
            this.Controls.Add(this.checkBoxAutoApply);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.adjustableWhite);
            this.Controls.Add(this.adjustableBlack);
            this.Controls.Add(this.buttonApplyHistogram);
            this.Name = "CameraAppHistogramForm";
            this.Text = "Histogram";
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
