/*
 * A collapsible settings panel for editing an absolute encoder unwinder's position limits and
 * sensor options. BindSettings ties six numeric degree fields and three check boxes to the
 * matching members of an AbsoluteEncoderUnwinderSettings through a settings binder. It also keeps
 * that binder so the restore-defaults link can reset the bound values later. InitializeComponent
 * builds the layout, and the load handler colours the warning label.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.GUI.Settings.Panels {
    public class ucEncoderUnwinderSettings : TalviRen.UserControls.ucGroupPanel {
        public ucEncoderUnwinderSettings() {
            InitializeComponent();
        }

        /// <summary>
        /// Passes the clicked link and the binder stored by BindSettings; until BindSettings has
        /// run, _binder is still null.
        /// </summary>
        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            AltaNix.SettingsBinder.ResetBoundSettingsWithinControl(sender as Control, _binder);
        }

        /// <summary>
        /// Assigned only in BindSettings and read only by the restore-defaults handler.
        /// </summary>
        private AltaNix.SettingsBinder _binder;
        /// <summary>
        /// Each Bind call pairs one settings member with the control of the same name, so adding a
        /// setting needs both a control here and its own Bind line.
        /// </summary>
        public void BindSettings(AltaNix.SettingsBinder binder, AbsoluteEncoderUnwinderSettings unwinderSettings) {
            _binder = binder;
            binder.Bind(unwinderSettings.MinPosDegs, numericUnwinderMinPosDegs, true);
            binder.Bind(unwinderSettings.MaxPosDegs, numericUnwinderMaxPosDegs, true);
            binder.Bind(unwinderSettings.MinPosDegsIfCwHigh, numericUnwinderMinPosDegsIfCwHigh, true);
            binder.Bind(unwinderSettings.MinPosDegsIfCcwLow, numericUnwinderMinPosDegsIfCcwLow, true);
            binder.Bind(unwinderSettings.MaxPosDegsIfCcwHigh, numericUnwinderMaxPosDegsIfCcwHigh, true);
            binder.Bind(unwinderSettings.MaxPosDegsIfCwLow, numericUnwinderMaxPosDegsIfCwLow, true);
            binder.Bind(unwinderSettings.UseCcwSensor, checkBoxUnwinderUseCcwSensor, true);
            binder.Bind(unwinderSettings.UseCwSensor, checkBoxUnwinderUseCwSensor, true);
            binder.Bind(unwinderSettings.MonitorSensors, checkBoxUnwinderMonitorSensors, true);
        }

        /// <summary>
        /// Runs on the Load event wired at the end of InitializeComponent.
        /// </summary>
        private void ucEncoderUnwinderSettings_Load(object sender, EventArgs e) {
            labelUnwinderSettingsWarning.ForeColor = Color.Red;
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The component container is disposed only on an explicit Dispose; the base call then
        /// handles the rest of the control.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every numeric field gets two decimal places and a range of -1000 to 1000. BeginInit and
        /// EndInit bracket the field setup so those properties are applied together.
        /// </summary>
        private void InitializeComponent() {
            this.checkBoxUnwinderMonitorSensors = new System.Windows.Forms.CheckBox();
            this.linkLabelRestoreDefaults = new System.Windows.Forms.LinkLabel();
            this.checkBoxUnwinderUseCwSensor = new System.Windows.Forms.CheckBox();
            this.checkBoxUnwinderUseCcwSensor = new System.Windows.Forms.CheckBox();
            this.numericUnwinderMinPosDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.labelUnwinderSettingsWarning = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label21 = new System.Windows.Forms.Label();
            this.label19 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.numericUnwinderMaxPosDegsIfCcwHigh = new TalviRen.UserControls.ucDoubleUpDown();
            this.label14 = new System.Windows.Forms.Label();
            this.numericUnwinderMaxPosDegs = new TalviRen.UserControls.ucDoubleUpDown();
            this.label20 = new System.Windows.Forms.Label();
            this.numericUnwinderMaxPosDegsIfCwLow = new TalviRen.UserControls.ucDoubleUpDown();
            this.label18 = new System.Windows.Forms.Label();
            this.numericUnwinderMinPosDegsIfCwHigh = new TalviRen.UserControls.ucDoubleUpDown();
            this.label16 = new System.Windows.Forms.Label();
            this.numericUnwinderMinPosDegsIfCcwLow = new TalviRen.UserControls.ucDoubleUpDown();
            this.label8 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegsIfCcwHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegsIfCwLow)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegsIfCwHigh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegsIfCcwLow)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxUnwinderMonitorSensors
            // 
            this.checkBoxUnwinderMonitorSensors.AutoSize = true;
            this.checkBoxUnwinderMonitorSensors.Location = new System.Drawing.Point(164, 263);
            this.checkBoxUnwinderMonitorSensors.Name = "checkBoxUnwinderMonitorSensors";
            this.checkBoxUnwinderMonitorSensors.Size = new System.Drawing.Size(100, 17);
            this.checkBoxUnwinderMonitorSensors.TabIndex = 69;
            this.checkBoxUnwinderMonitorSensors.Text = "Monitor sensors";
            this.checkBoxUnwinderMonitorSensors.UseVisualStyleBackColor = true;
            // 
            // linkLabelRestoreDefaults
            // 
            this.linkLabelRestoreDefaults.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelRestoreDefaults.AutoSize = true;
            this.linkLabelRestoreDefaults.Location = new System.Drawing.Point(360, 26);
            this.linkLabelRestoreDefaults.Name = "linkLabelRestoreDefaults";
            this.linkLabelRestoreDefaults.Size = new System.Drawing.Size(84, 13);
            this.linkLabelRestoreDefaults.TabIndex = 68;
            this.linkLabelRestoreDefaults.TabStop = true;
            this.linkLabelRestoreDefaults.Text = "Restore defaults";
            this.linkLabelRestoreDefaults.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            // 
            // checkBoxUnwinderUseCwSensor
            // 
            this.checkBoxUnwinderUseCwSensor.AutoSize = true;
            this.checkBoxUnwinderUseCwSensor.Location = new System.Drawing.Point(164, 240);
            this.checkBoxUnwinderUseCwSensor.Name = "checkBoxUnwinderUseCwSensor";
            this.checkBoxUnwinderUseCwSensor.Size = new System.Drawing.Size(102, 17);
            this.checkBoxUnwinderUseCwSensor.TabIndex = 67;
            this.checkBoxUnwinderUseCwSensor.Text = "Use CW Sensor";
            this.checkBoxUnwinderUseCwSensor.UseVisualStyleBackColor = true;
            // 
            // checkBoxUnwinderUseCcwSensor
            // 
            this.checkBoxUnwinderUseCcwSensor.AutoSize = true;
            this.checkBoxUnwinderUseCcwSensor.Location = new System.Drawing.Point(164, 217);
            this.checkBoxUnwinderUseCcwSensor.Name = "checkBoxUnwinderUseCcwSensor";
            this.checkBoxUnwinderUseCcwSensor.Size = new System.Drawing.Size(109, 17);
            this.checkBoxUnwinderUseCcwSensor.TabIndex = 66;
            this.checkBoxUnwinderUseCcwSensor.Text = "Use CCW Sensor";
            this.checkBoxUnwinderUseCcwSensor.UseVisualStyleBackColor = true;
            // 
            // numericUnwinderMinPosDegs
            // 
            this.numericUnwinderMinPosDegs.DecimalPlaces = 2;
            this.numericUnwinderMinPosDegs.DoubleValue = 0D;
            this.numericUnwinderMinPosDegs.IntValue = 0;
            this.numericUnwinderMinPosDegs.Location = new System.Drawing.Point(164, 58);
            this.numericUnwinderMinPosDegs.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUnwinderMinPosDegs.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.numericUnwinderMinPosDegs.Name = "numericUnwinderMinPosDegs";
            this.numericUnwinderMinPosDegs.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMinPosDegs.TabIndex = 60;
            this.numericUnwinderMinPosDegs.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // labelUnwinderSettingsWarning
            // 
            this.labelUnwinderSettingsWarning.AutoSize = true;
            this.labelUnwinderSettingsWarning.Location = new System.Drawing.Point(6, 30);
            this.labelUnwinderSettingsWarning.Name = "labelUnwinderSettingsWarning";
            this.labelUnwinderSettingsWarning.Size = new System.Drawing.Size(343, 13);
            this.labelUnwinderSettingsWarning.TabIndex = 59;
            this.labelUnwinderSettingsWarning.Text = "Only change these settings with guidance from ZenbeTro Instruments";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(3, 63);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(111, 13);
            this.label4.TabIndex = 58;
            this.label4.Text = "Minimim valid position:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(249, 63);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(45, 13);
            this.label5.TabIndex = 57;
            this.label5.Text = "degrees";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Location = new System.Drawing.Point(249, 115);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(45, 13);
            this.label15.TabIndex = 56;
            this.label15.Text = "degrees";
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(249, 193);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(45, 13);
            this.label21.TabIndex = 54;
            this.label21.Text = "degrees";
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(249, 167);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(45, 13);
            this.label19.TabIndex = 53;
            this.label19.Text = "degrees";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Location = new System.Drawing.Point(249, 141);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(45, 13);
            this.label17.TabIndex = 55;
            this.label17.Text = "degrees";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(249, 89);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(45, 13);
            this.label6.TabIndex = 52;
            this.label6.Text = "degrees";
            // 
            // numericUnwinderMaxPosDegsIfCcwHigh
            // 
            this.numericUnwinderMaxPosDegsIfCcwHigh.DecimalPlaces = 2;
            this.numericUnwinderMaxPosDegsIfCcwHigh.DoubleValue = 0D;
            this.numericUnwinderMaxPosDegsIfCcwHigh.IntValue = 0;
            this.numericUnwinderMaxPosDegsIfCcwHigh.Location = new System.Drawing.Point(164, 110);
            this.numericUnwinderMaxPosDegsIfCcwHigh.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUnwinderMaxPosDegsIfCcwHigh.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.numericUnwinderMaxPosDegsIfCcwHigh.Name = "numericUnwinderMaxPosDegsIfCcwHigh";
            this.numericUnwinderMaxPosDegsIfCcwHigh.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMaxPosDegsIfCcwHigh.TabIndex = 62;
            this.numericUnwinderMaxPosDegsIfCcwHigh.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label14
            // 
            this.label14.AutoSize = true;
            this.label14.Location = new System.Drawing.Point(3, 115);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(154, 13);
            this.label14.TabIndex = 51;
            this.label14.Text = "Maximum position if CCW High:";
            // 
            // numericUnwinderMaxPosDegs
            // 
            this.numericUnwinderMaxPosDegs.DecimalPlaces = 2;
            this.numericUnwinderMaxPosDegs.DoubleValue = 0D;
            this.numericUnwinderMaxPosDegs.IntValue = 0;
            this.numericUnwinderMaxPosDegs.Location = new System.Drawing.Point(164, 188);
            this.numericUnwinderMaxPosDegs.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUnwinderMaxPosDegs.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.numericUnwinderMaxPosDegs.Name = "numericUnwinderMaxPosDegs";
            this.numericUnwinderMaxPosDegs.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMaxPosDegs.TabIndex = 63;
            this.numericUnwinderMaxPosDegs.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(3, 193);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(118, 13);
            this.label20.TabIndex = 50;
            this.label20.Text = "Maximum valid position:";
            // 
            // numericUnwinderMaxPosDegsIfCwLow
            // 
            this.numericUnwinderMaxPosDegsIfCwLow.DecimalPlaces = 2;
            this.numericUnwinderMaxPosDegsIfCwLow.DoubleValue = 0D;
            this.numericUnwinderMaxPosDegsIfCwLow.IntValue = 0;
            this.numericUnwinderMaxPosDegsIfCwLow.Location = new System.Drawing.Point(164, 162);
            this.numericUnwinderMaxPosDegsIfCwLow.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUnwinderMaxPosDegsIfCwLow.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.numericUnwinderMaxPosDegsIfCwLow.Name = "numericUnwinderMaxPosDegsIfCwLow";
            this.numericUnwinderMaxPosDegsIfCwLow.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMaxPosDegsIfCwLow.TabIndex = 64;
            this.numericUnwinderMaxPosDegsIfCwLow.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(3, 167);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(145, 13);
            this.label18.TabIndex = 49;
            this.label18.Text = "Maximum position if CW Low:";
            // 
            // numericUnwinderMinPosDegsIfCwHigh
            // 
            this.numericUnwinderMinPosDegsIfCwHigh.DecimalPlaces = 2;
            this.numericUnwinderMinPosDegsIfCwHigh.DoubleValue = 0D;
            this.numericUnwinderMinPosDegsIfCwHigh.IntValue = 0;
            this.numericUnwinderMinPosDegsIfCwHigh.Location = new System.Drawing.Point(164, 136);
            this.numericUnwinderMinPosDegsIfCwHigh.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUnwinderMinPosDegsIfCwHigh.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.numericUnwinderMinPosDegsIfCwHigh.Name = "numericUnwinderMinPosDegsIfCwHigh";
            this.numericUnwinderMinPosDegsIfCwHigh.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMinPosDegsIfCwHigh.TabIndex = 65;
            this.numericUnwinderMinPosDegsIfCwHigh.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(3, 141);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(144, 13);
            this.label16.TabIndex = 48;
            this.label16.Text = "Minimum position if CW High:";
            // 
            // numericUnwinderMinPosDegsIfCcwLow
            // 
            this.numericUnwinderMinPosDegsIfCcwLow.DecimalPlaces = 2;
            this.numericUnwinderMinPosDegsIfCcwLow.DoubleValue = 0D;
            this.numericUnwinderMinPosDegsIfCcwLow.IntValue = 0;
            this.numericUnwinderMinPosDegsIfCcwLow.Location = new System.Drawing.Point(164, 84);
            this.numericUnwinderMinPosDegsIfCcwLow.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUnwinderMinPosDegsIfCcwLow.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this.numericUnwinderMinPosDegsIfCcwLow.Name = "numericUnwinderMinPosDegsIfCcwLow";
            this.numericUnwinderMinPosDegsIfCcwLow.Size = new System.Drawing.Size(79, 20);
            this.numericUnwinderMinPosDegsIfCcwLow.TabIndex = 61;
            this.numericUnwinderMinPosDegsIfCcwLow.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(3, 89);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(149, 13);
            this.label8.TabIndex = 47;
            this.label8.Text = "Minimum position if CCW Low:";
            // 
            // ucEncoderUnwinderSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderColor = System.Drawing.Color.Transparent;
            this.CaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CaptionText = "Azimuth encoder initialization parameters";
            this.Controls.Add(this.checkBoxUnwinderMonitorSensors);
            this.Controls.Add(this.linkLabelRestoreDefaults);
            this.Controls.Add(this.checkBoxUnwinderUseCwSensor);
            this.Controls.Add(this.checkBoxUnwinderUseCcwSensor);
            this.Controls.Add(this.numericUnwinderMinPosDegs);
            this.Controls.Add(this.labelUnwinderSettingsWarning);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label15);
            this.Controls.Add(this.label21);
            this.Controls.Add(this.label19);
            this.Controls.Add(this.label17);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.numericUnwinderMaxPosDegsIfCcwHigh);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.numericUnwinderMaxPosDegs);
            this.Controls.Add(this.label20);
            this.Controls.Add(this.numericUnwinderMaxPosDegsIfCwLow);
            this.Controls.Add(this.label18);
            this.Controls.Add(this.numericUnwinderMinPosDegsIfCwHigh);
            this.Controls.Add(this.label16);
            this.Controls.Add(this.numericUnwinderMinPosDegsIfCcwLow);
            this.Controls.Add(this.label8);
            this.IsCollapsible = true;
            this.Name = "ucEncoderUnwinderSettings";
            this.Size = new System.Drawing.Size(450, 321);
            this.Load += new System.EventHandler(this.ucEncoderUnwinderSettings_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegsIfCcwHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMaxPosDegsIfCwLow)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegsIfCwHigh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericUnwinderMinPosDegsIfCcwLow)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// These are the fields the designer code fills; the check boxes and numeric fields are the
        /// targets of BindSettings.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxUnwinderMonitorSensors;
        private System.Windows.Forms.LinkLabel linkLabelRestoreDefaults;
        private System.Windows.Forms.CheckBox checkBoxUnwinderUseCwSensor;
        private System.Windows.Forms.CheckBox checkBoxUnwinderUseCcwSensor;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMinPosDegs;
        private System.Windows.Forms.Label labelUnwinderSettingsWarning;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label6;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMaxPosDegsIfCcwHigh;
        private System.Windows.Forms.Label label14;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMaxPosDegs;
        private System.Windows.Forms.Label label20;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMaxPosDegsIfCwLow;
        private System.Windows.Forms.Label label18;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMinPosDegsIfCwHigh;
        private System.Windows.Forms.Label label16;
        private TalviRen.UserControls.ucDoubleUpDown numericUnwinderMinPosDegsIfCcwLow;
        private System.Windows.Forms.Label label8;
    }
}
