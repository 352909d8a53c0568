namespace FENREFEN.GUI.Forms
{
    partial class SunRiseSetTesterForm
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
            this.label1 = new System.Windows.Forms.Label();
            this.numericHoursBeforeSunset = new TalviRen.UserControls.ucDoubleUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.numericHoursAfterSunrise = new TalviRen.UserControls.ucDoubleUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.numericLatitudeDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.numericSunAltitudeDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.textBoxOutput = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.numericLongitudeDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.dateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.label6 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericHoursBeforeSunset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHoursAfterSunrise)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericLatitudeDegs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericSunAltitudeDegs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericLongitudeDegs)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(14, 14);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(105, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Hours before sunset:";
            // 
            // numericHoursBeforeSunset
            // 
            this.numericHoursBeforeSunset.DecimalPlaces = 3;
            this.numericHoursBeforeSunset.DoubleValue = 0D;
            this.numericHoursBeforeSunset.IntValue = 0;
            this.numericHoursBeforeSunset.Location = new System.Drawing.Point(125, 12);
            this.numericHoursBeforeSunset.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.numericHoursBeforeSunset.Minimum = new decimal(new int[] { 99999, 0, 0, -2147483648 });
            this.numericHoursBeforeSunset.Name = "numericHoursBeforeSunset";
            this.numericHoursBeforeSunset.Size = new System.Drawing.Size(77, 20);
            this.numericHoursBeforeSunset.TabIndex = 1;
            this.numericHoursBeforeSunset.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.numericHoursBeforeSunset.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(14, 40);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(98, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Hours after sunrise:";
            // 
            // numericHoursAfterSunrise
            // 
            this.numericHoursAfterSunrise.DecimalPlaces = 3;
            this.numericHoursAfterSunrise.DoubleValue = 0D;
            this.numericHoursAfterSunrise.IntValue = 0;
            this.numericHoursAfterSunrise.Location = new System.Drawing.Point(125, 38);
            this.numericHoursAfterSunrise.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.numericHoursAfterSunrise.Minimum = new decimal(new int[] { 99999, 0, 0, -2147483648 });
            this.numericHoursAfterSunrise.Name = "numericHoursAfterSunrise";
            this.numericHoursAfterSunrise.Size = new System.Drawing.Size(77, 20);
            this.numericHoursAfterSunrise.TabIndex = 1;
            this.numericHoursAfterSunrise.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.numericHoursAfterSunrise.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(14, 66);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Latitude:";
            // 
            // numericLatitudeDegs
            // 
            this.numericLatitudeDegs.DecimalPlaces = 3;
            this.numericLatitudeDegs.DoubleValue = 0D;
            this.numericLatitudeDegs.IntValue = 0;
            this.numericLatitudeDegs.Location = new System.Drawing.Point(125, 64);
            this.numericLatitudeDegs.Maximum = new decimal(new int[] { 90, 0, 0, 0 });
            this.numericLatitudeDegs.Minimum = new decimal(new int[] { 90, 0, 0, -2147483648 });
            this.numericLatitudeDegs.Name = "numericLatitudeDegs";
            this.numericLatitudeDegs.Size = new System.Drawing.Size(77, 20);
            this.numericLatitudeDegs.TabIndex = 1;
            this.numericLatitudeDegs.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.numericLatitudeDegs.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(14, 118);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(98, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Target sun altitude:";
            // 
            // numericSunAltitudeDegs
            // 
            this.numericSunAltitudeDegs.DecimalPlaces = 3;
            this.numericSunAltitudeDegs.DoubleValue = -0.5D;
            this.numericSunAltitudeDegs.IntValue = 0;
            this.numericSunAltitudeDegs.Location = new System.Drawing.Point(125, 116);
            this.numericSunAltitudeDegs.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.numericSunAltitudeDegs.Minimum = new decimal(new int[] { 99999, 0, 0, -2147483648 });
            this.numericSunAltitudeDegs.Name = "numericSunAltitudeDegs";
            this.numericSunAltitudeDegs.Size = new System.Drawing.Size(77, 20);
            this.numericSunAltitudeDegs.TabIndex = 1;
            this.numericSunAltitudeDegs.Value = new decimal(new int[] { 5, 0, 0, -2147418112 });
            this.numericSunAltitudeDegs.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // textBoxOutput
            // 
            this.textBoxOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxOutput.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxOutput.Location = new System.Drawing.Point(208, 11);
            this.textBoxOutput.Multiline = true;
            this.textBoxOutput.Name = "textBoxOutput";
            this.textBoxOutput.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBoxOutput.Size = new System.Drawing.Size(448, 388);
            this.textBoxOutput.TabIndex = 2;
            this.textBoxOutput.WordWrap = false;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(14, 92);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(57, 13);
            this.label5.TabIndex = 0;
            this.label5.Text = "Longitude:";
            // 
            // numericLongitudeDegs
            // 
            this.numericLongitudeDegs.DecimalPlaces = 3;
            this.numericLongitudeDegs.DoubleValue = 0D;
            this.numericLongitudeDegs.IntValue = 0;
            this.numericLongitudeDegs.Location = new System.Drawing.Point(125, 90);
            this.numericLongitudeDegs.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this.numericLongitudeDegs.Minimum = new decimal(new int[] { 99999, 0, 0, -2147483648 });
            this.numericLongitudeDegs.Name = "numericLongitudeDegs";
            this.numericLongitudeDegs.Size = new System.Drawing.Size(77, 20);
            this.numericLongitudeDegs.TabIndex = 1;
            this.numericLongitudeDegs.Value = new decimal(new int[] { 0, 0, 0, 0 });
            this.numericLongitudeDegs.ValueChanged += new System.EventHandler(this.numeric_ValueChanged);
            // 
            // dateTimePicker
            // 
            this.dateTimePicker.CustomFormat = "MM/dd/yyyy HH:mm:ss";
            this.dateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateTimePicker.Location = new System.Drawing.Point(56, 151);
            this.dateTimePicker.Name = "dateTimePicker";
            this.dateTimePicker.Size = new System.Drawing.Size(146, 20);
            this.dateTimePicker.TabIndex = 3;
            this.dateTimePicker.ValueChanged += new System.EventHandler(this.dateTimePicker_ValueChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(14, 154);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(32, 13);
            this.label6.TabIndex = 0;
            this.label6.Text = "Start:";
            // 
            // SunRiseSetTesterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(668, 411);
            this.Controls.Add(this.dateTimePicker);
            this.Controls.Add(this.textBoxOutput);
            this.Controls.Add(this.numericSunAltitudeDegs);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.numericLongitudeDegs);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.numericLatitudeDegs);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.numericHoursAfterSunrise);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.numericHoursBeforeSunset);
            this.Controls.Add(this.label1);
            this.Name = "SunRiseSetTesterForm";
            this.Text = "Sunrise/Sunset tester";
            this.Load += new System.EventHandler(this.SunRiseSetTesterForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericHoursBeforeSunset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHoursAfterSunrise)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericLatitudeDegs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericSunAltitudeDegs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericLongitudeDegs)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private TalviRen.UserControls.ucDoubleUpDown numericHoursBeforeSunset;
        private System.Windows.Forms.Label label2;
        private TalviRen.UserControls.ucDoubleUpDown numericHoursAfterSunrise;
        private System.Windows.Forms.Label label3;
        private TalviRen.UserControls.ucDoubleUpDown numericLatitudeDegs;
        private System.Windows.Forms.Label label4;
        private TalviRen.UserControls.ucDoubleUpDown numericSunAltitudeDegs;
        private System.Windows.Forms.TextBox textBoxOutput;
        private System.Windows.Forms.Label label5;
        private TalviRen.UserControls.ucDoubleUpDown numericLongitudeDegs;
        private System.Windows.Forms.DateTimePicker dateTimePicker;
        private System.Windows.Forms.Label label6;
    }
}
