namespace FENREFEN.GUI.TempManager
{
    partial class DewHeaterSettingsForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBoxAscomDriver = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonChoose = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.checkBoxAutoConnectWeatherStation = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoConnectSensors = new System.Windows.Forms.CheckBox();
            this.checkBoxAutoEnableRegulation = new System.Windows.Forms.CheckBox();
            this.numericFansAmbientDelta = new TalviRen.UserControls.ucDoubleUpDown();
            this.numericHeaterAmbientDelta = new TalviRen.UserControls.ucDoubleUpDown();
            this.numericHeaterDewPointDelta = new TalviRen.UserControls.ucDoubleUpDown();
            this.checkBoxHeatMirrorsAboveDewPoint = new System.Windows.Forms.CheckBox();
            this.checkBoxHeatMirrorsAboveAmbient = new System.Windows.Forms.CheckBox();
            this.checkBoxCoolMirrorsAboveAmbient = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.numericPrimaryDutyCyclePercent = new TalviRen.UserControls.ucDoubleUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.numericSecondaryDutyCyclePercent = new TalviRen.UserControls.ucDoubleUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.numericFansAmbientDelta)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHeaterAmbientDelta)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHeaterDewPointDelta)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPrimaryDutyCyclePercent)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericSecondaryDutyCyclePercent)).BeginInit();
            this.SuspendLayout();
            // 
            // textBoxAscomDriver
            // 
            this.textBoxAscomDriver.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAscomDriver.Location = new System.Drawing.Point(98, 12);
            this.textBoxAscomDriver.Name = "textBoxAscomDriver";
            this.textBoxAscomDriver.ReadOnly = true;
            this.textBoxAscomDriver.Size = new System.Drawing.Size(232, 20);
            this.textBoxAscomDriver.TabIndex = 1;
            this.textBoxAscomDriver.Text = "ASCOM.Simulator.ObservingConditions";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Weather driver:";
            // 
            // buttonChoose
            // 
            this.buttonChoose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonChoose.Location = new System.Drawing.Point(336, 11);
            this.buttonChoose.Name = "buttonChoose";
            this.buttonChoose.Size = new System.Drawing.Size(103, 23);
            this.buttonChoose.TabIndex = 2;
            this.buttonChoose.Text = "Choose driver...";
            this.buttonChoose.UseVisualStyleBackColor = true;
            this.buttonChoose.Click += new System.EventHandler(this.buttonChoose_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(277, 270);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(78, 23);
            this.buttonOK.TabIndex = 15;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Location = new System.Drawing.Point(361, 270);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(78, 23);
            this.buttonCancel.TabIndex = 16;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(203, 63);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(137, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "degrees C above dew point";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(203, 115);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(128, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "degrees C above ambient";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(203, 89);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(128, 13);
            this.label7.TabIndex = 8;
            this.label7.Text = "degrees C above ambient";
            // 
            // checkBoxAutoConnectWeatherStation
            // 
            this.checkBoxAutoConnectWeatherStation.AutoSize = true;
            this.checkBoxAutoConnectWeatherStation.Location = new System.Drawing.Point(12, 200);
            this.checkBoxAutoConnectWeatherStation.Name = "checkBoxAutoConnectWeatherStation";
            this.checkBoxAutoConnectWeatherStation.Size = new System.Drawing.Size(177, 17);
            this.checkBoxAutoConnectWeatherStation.TabIndex = 12;
            this.checkBoxAutoConnectWeatherStation.Text = "Auto-connect to weather station";
            this.checkBoxAutoConnectWeatherStation.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoConnectSensors
            // 
            this.checkBoxAutoConnectSensors.AutoSize = true;
            this.checkBoxAutoConnectSensors.Location = new System.Drawing.Point(12, 223);
            this.checkBoxAutoConnectSensors.Name = "checkBoxAutoConnectSensors";
            this.checkBoxAutoConnectSensors.Size = new System.Drawing.Size(141, 17);
            this.checkBoxAutoConnectSensors.TabIndex = 13;
            this.checkBoxAutoConnectSensors.Text = "Auto-connect to sensors";
            this.checkBoxAutoConnectSensors.UseVisualStyleBackColor = true;
            // 
            // checkBoxAutoEnableRegulation
            // 
            this.checkBoxAutoEnableRegulation.AutoSize = true;
            this.checkBoxAutoEnableRegulation.Location = new System.Drawing.Point(12, 246);
            this.checkBoxAutoEnableRegulation.Name = "checkBoxAutoEnableRegulation";
            this.checkBoxAutoEnableRegulation.Size = new System.Drawing.Size(191, 17);
            this.checkBoxAutoEnableRegulation.TabIndex = 14;
            this.checkBoxAutoEnableRegulation.Text = "Auto-enable temperature regulation";
            this.checkBoxAutoEnableRegulation.UseVisualStyleBackColor = true;
            // 
            // numericFansAmbientDelta
            // 
            this.numericFansAmbientDelta.DecimalPlaces = 1;
            this.numericFansAmbientDelta.DoubleValue = 0D;
            this.numericFansAmbientDelta.IntValue = 0;
            this.numericFansAmbientDelta.Location = new System.Drawing.Point(125, 113);
            this.numericFansAmbientDelta.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericFansAmbientDelta.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
            this.numericFansAmbientDelta.Name = "numericFansAmbientDelta";
            this.numericFansAmbientDelta.Size = new System.Drawing.Size(72, 20);
            this.numericFansAmbientDelta.TabIndex = 10;
            this.numericFansAmbientDelta.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // numericHeaterAmbientDelta
            // 
            this.numericHeaterAmbientDelta.DecimalPlaces = 1;
            this.numericHeaterAmbientDelta.DoubleValue = 0D;
            this.numericHeaterAmbientDelta.IntValue = 0;
            this.numericHeaterAmbientDelta.Location = new System.Drawing.Point(125, 87);
            this.numericHeaterAmbientDelta.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericHeaterAmbientDelta.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
            this.numericHeaterAmbientDelta.Name = "numericHeaterAmbientDelta";
            this.numericHeaterAmbientDelta.Size = new System.Drawing.Size(72, 20);
            this.numericHeaterAmbientDelta.TabIndex = 7;
            this.numericHeaterAmbientDelta.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // numericHeaterDewPointDelta
            // 
            this.numericHeaterDewPointDelta.DecimalPlaces = 1;
            this.numericHeaterDewPointDelta.DoubleValue = 0D;
            this.numericHeaterDewPointDelta.IntValue = 0;
            this.numericHeaterDewPointDelta.Location = new System.Drawing.Point(125, 61);
            this.numericHeaterDewPointDelta.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericHeaterDewPointDelta.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
            this.numericHeaterDewPointDelta.Name = "numericHeaterDewPointDelta";
            this.numericHeaterDewPointDelta.Size = new System.Drawing.Size(72, 20);
            this.numericHeaterDewPointDelta.TabIndex = 4;
            this.numericHeaterDewPointDelta.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // checkBoxHeatMirrorsAboveDewPoint
            // 
            this.checkBoxHeatMirrorsAboveDewPoint.AutoSize = true;
            this.checkBoxHeatMirrorsAboveDewPoint.Location = new System.Drawing.Point(12, 62);
            this.checkBoxHeatMirrorsAboveDewPoint.Name = "checkBoxHeatMirrorsAboveDewPoint";
            this.checkBoxHeatMirrorsAboveDewPoint.Size = new System.Drawing.Size(107, 17);
            this.checkBoxHeatMirrorsAboveDewPoint.TabIndex = 17;
            this.checkBoxHeatMirrorsAboveDewPoint.Text = "Heat mirrors until:";
            this.checkBoxHeatMirrorsAboveDewPoint.UseVisualStyleBackColor = true;
            this.checkBoxHeatMirrorsAboveDewPoint.CheckedChanged += new System.EventHandler(this.checkBoxHeatMirrorsAboveDewPoint_CheckedChanged);
            // 
            // checkBoxHeatMirrorsAboveAmbient
            // 
            this.checkBoxHeatMirrorsAboveAmbient.AutoSize = true;
            this.checkBoxHeatMirrorsAboveAmbient.Location = new System.Drawing.Point(12, 88);
            this.checkBoxHeatMirrorsAboveAmbient.Name = "checkBoxHeatMirrorsAboveAmbient";
            this.checkBoxHeatMirrorsAboveAmbient.Size = new System.Drawing.Size(107, 17);
            this.checkBoxHeatMirrorsAboveAmbient.TabIndex = 17;
            this.checkBoxHeatMirrorsAboveAmbient.Text = "Heat mirrors until:";
            this.checkBoxHeatMirrorsAboveAmbient.UseVisualStyleBackColor = true;
            this.checkBoxHeatMirrorsAboveAmbient.CheckedChanged += new System.EventHandler(this.checkBoxHeatMirrorsAboveAmbient_CheckedChanged);
            // 
            // checkBoxCoolMirrorsAboveAmbient
            // 
            this.checkBoxCoolMirrorsAboveAmbient.AutoSize = true;
            this.checkBoxCoolMirrorsAboveAmbient.Location = new System.Drawing.Point(12, 114);
            this.checkBoxCoolMirrorsAboveAmbient.Name = "checkBoxCoolMirrorsAboveAmbient";
            this.checkBoxCoolMirrorsAboveAmbient.Size = new System.Drawing.Size(105, 17);
            this.checkBoxCoolMirrorsAboveAmbient.TabIndex = 17;
            this.checkBoxCoolMirrorsAboveAmbient.Text = "Cool mirrors until:";
            this.checkBoxCoolMirrorsAboveAmbient.UseVisualStyleBackColor = true;
            this.checkBoxCoolMirrorsAboveAmbient.CheckedChanged += new System.EventHandler(this.checkBoxCoolMirrorsAboveAmbient_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(27, 146);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Primary heater:";
            // 
            // numericPrimaryDutyCyclePercent
            // 
            this.numericPrimaryDutyCyclePercent.DoubleValue = 0D;
            this.numericPrimaryDutyCyclePercent.IntValue = 0;
            this.numericPrimaryDutyCyclePercent.Location = new System.Drawing.Point(125, 144);
            this.numericPrimaryDutyCyclePercent.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericPrimaryDutyCyclePercent.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
            this.numericPrimaryDutyCyclePercent.Name = "numericPrimaryDutyCyclePercent";
            this.numericPrimaryDutyCyclePercent.Size = new System.Drawing.Size(72, 20);
            this.numericPrimaryDutyCyclePercent.TabIndex = 10;
            this.numericPrimaryDutyCyclePercent.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(203, 146);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(94, 13);
            this.label4.TabIndex = 11;
            this.label4.Text = "percent duty cycle";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(203, 172);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(94, 13);
            this.label6.TabIndex = 11;
            this.label6.Text = "percent duty cycle";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(27, 172);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(94, 13);
            this.label8.TabIndex = 11;
            this.label8.Text = "Secondary heater:";
            // 
            // numericSecondaryDutyCyclePercent
            // 
            this.numericSecondaryDutyCyclePercent.DoubleValue = 0D;
            this.numericSecondaryDutyCyclePercent.IntValue = 0;
            this.numericSecondaryDutyCyclePercent.Location = new System.Drawing.Point(125, 170);
            this.numericSecondaryDutyCyclePercent.Maximum = new decimal(new int[] {
            999,
            0,
            0,
            0});
            this.numericSecondaryDutyCyclePercent.Minimum = new decimal(new int[] {
            999,
            0,
            0,
            -2147483648});
            this.numericSecondaryDutyCyclePercent.Name = "numericSecondaryDutyCyclePercent";
            this.numericSecondaryDutyCyclePercent.Size = new System.Drawing.Size(72, 20);
            this.numericSecondaryDutyCyclePercent.TabIndex = 10;
            this.numericSecondaryDutyCyclePercent.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // DewHeaterSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(451, 305);
            this.Controls.Add(this.checkBoxCoolMirrorsAboveAmbient);
            this.Controls.Add(this.checkBoxHeatMirrorsAboveAmbient);
            this.Controls.Add(this.checkBoxHeatMirrorsAboveDewPoint);
            this.Controls.Add(this.checkBoxAutoEnableRegulation);
            this.Controls.Add(this.checkBoxAutoConnectSensors);
            this.Controls.Add(this.checkBoxAutoConnectWeatherStation);
            this.Controls.Add(this.numericSecondaryDutyCyclePercent);
            this.Controls.Add(this.numericPrimaryDutyCyclePercent);
            this.Controls.Add(this.numericFansAmbientDelta);
            this.Controls.Add(this.numericHeaterAmbientDelta);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.numericHeaterDewPointDelta);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBoxAscomDriver);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonChoose);
            this.Name = "DewHeaterSettingsForm";
            this.Text = "Settings";
            ((System.ComponentModel.ISupportInitialize)(this.numericFansAmbientDelta)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHeaterAmbientDelta)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericHeaterDewPointDelta)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPrimaryDutyCyclePercent)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericSecondaryDutyCyclePercent)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxAscomDriver;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonChoose;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        private TalviRen.UserControls.ucDoubleUpDown numericHeaterDewPointDelta;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private TalviRen.UserControls.ucDoubleUpDown numericFansAmbientDelta;
        private System.Windows.Forms.Label label7;
        private TalviRen.UserControls.ucDoubleUpDown numericHeaterAmbientDelta;
        private System.Windows.Forms.CheckBox checkBoxAutoConnectWeatherStation;
        private System.Windows.Forms.CheckBox checkBoxAutoConnectSensors;
        private System.Windows.Forms.CheckBox checkBoxAutoEnableRegulation;
        private System.Windows.Forms.CheckBox checkBoxHeatMirrorsAboveDewPoint;
        private System.Windows.Forms.CheckBox checkBoxHeatMirrorsAboveAmbient;
        private System.Windows.Forms.CheckBox checkBoxCoolMirrorsAboveAmbient;
        private System.Windows.Forms.Label label2;
        private TalviRen.UserControls.ucDoubleUpDown numericPrimaryDutyCyclePercent;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private TalviRen.UserControls.ucDoubleUpDown numericSecondaryDutyCyclePercent;
    }
}
