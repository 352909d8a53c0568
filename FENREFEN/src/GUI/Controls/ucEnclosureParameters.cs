/*
 * Shows and edits a dome controller's shutter emergency-close settings and its dome-to-mount
 * azimuth offset, and starts the rotation homing used to find that offset. On Load the parameters
 * are read asynchronously, only when the controller is a TalsaRenControllerService, and the input
 * controls are data-bound to the resulting object so edits go straight into it. A one-second
 * timer, started in Load, re-evaluates which controls are usable and copies the live offset into
 * that object. Save writes the object to flash and closes the hosting form; Cancel only closes it.
 */
using NLog;
using FENREFEN.Services;
using System;
using System.Windows.Forms;

namespace FENREFEN.GUI.Controls
{
    public class ucEnclosureParameters : UserControl
    {
        /// <summary>
        /// Null until the asynchronous read in Load completes, and stays null for any other
        /// controller type; the timer and Save check for null before using it.
        /// </summary>
        private TalsaRenAxisParameters axisParameters;

        private Logger _log = LogManager.GetCurrentClassLogger();
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button buttonFindDomeToMountOffset;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.NumericUpDown numericShutterTimeout;
        private System.Windows.Forms.NumericUpDown numericShutterOpenPosition;
        private System.Windows.Forms.NumericUpDown numericShutterClosedPosition;
        private TalviRen.UserControls.ucTrueFalseCheckbox ucTrueFalseShutterCloseEnabled;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label labelProgramInstalled;
        private System.Windows.Forms.Label labelDomeToMountOffset;
        private System.ComponentModel.IContainer components = null;

        public ucEnclosureParameters()
        {
            InitializeComponent();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            EnableDisableControls();

            // Copies the controller's current offset into the object that labelDomeToMountOffset
            // is bound to.
            if (this.axisParameters != null && App.DomeManager.MotionController is TalsaRenControllerService pwe)
            {
                this.axisParameters.DomeToMountAzimuthOffsetDegs = pwe.DomeToMountAzimuthOffset.Degs;
            }
        }

        private void EnableDisableControls()
        {
            var isConnected = App.DomeManager.IsConnected;

            // Parameter inputs are editable only while the dome is connected.
            this.ucTrueFalseShutterCloseEnabled.Enabled = isConnected;
            numericShutterTimeout.Enabled = isConnected;
            numericShutterClosedPosition.Enabled = isConnected;
            numericShutterOpenPosition.Enabled = isConnected;

            this.buttonFindDomeToMountOffset.Enabled = isConnected;
            // Finding the offset needs both dome and mount connected and is not offered while the
            // dome rotation follows the mount.
            this.buttonFindDomeToMountOffset.Enabled = isConnected && App.MountManager.IsConnected && !App.DomeManager.IsRotationFollowing;
            // The button is shown only for a TalsaRenControllerService, the one controller type
            // whose offset this control reads.
            this.buttonFindDomeToMountOffset.Visible = isConnected && App.DomeManager.MotionController is TalsaRenControllerService;

        }

        private void buttonFindDomeToMountOffset_Click(object sender, EventArgs e)
        {
            // Homing the rotation axis is the step that finds the offset; the timer then copies
            // whatever offset the controller holds.
            App.DomeManager.HomeRotationAxis();
        }

        private async void ucEnclosureParameters_Load(object sender, EventArgs e)
        {
            EnableDisableControls();

            // The timer starts before the await, so polling runs while the parameters are still
            // being read and axisParameters may still be null.
            timer1.Start();

            if (App.DomeManager.MotionController is TalsaRenControllerService service)
            {
                axisParameters = await TalsaRenAxisParameters.ReadAsync(service);

                if (axisParameters.ShutterEmergencyCloseInstalled == true)
                {
                    this.labelProgramInstalled.Text = "Installed";
                }
                else
                {
                    this.labelProgramInstalled.Text = "Not Installed";
                    this.labelProgramInstalled.BackColor = System.Drawing.Color.DarkRed;
                }

                // This check runs before the bindings below are added, so it sees the checkbox's
                // state at that moment; later changes are coloured by the CheckStateChanged
                // handler.
                if (ucTrueFalseShutterCloseEnabled.Checked == false)
                {
                    ucTrueFalseShutterCloseEnabled.BackColor = System.Drawing.Color.Goldenrod;
                }

                // OnPropertyChanged pushes each edit into axisParameters at once, so Save needs no
                // separate copy from the controls. The timeout box accepts 10000 to 1000000 ms.
                numericShutterTimeout.DataBindings.Add("Value", axisParameters, nameof(axisParameters.ShutterEmergencyCloseTimeoutMsec), true, DataSourceUpdateMode.OnPropertyChanged);
                numericShutterOpenPosition.DataBindings.Add("Value", axisParameters, nameof(axisParameters.ShutterOpenPositionDegs), true, DataSourceUpdateMode.OnPropertyChanged);
                numericShutterClosedPosition.DataBindings.Add("Value", axisParameters, nameof(axisParameters.ShutterClosedPositionDegs), true, DataSourceUpdateMode.OnPropertyChanged);
                ucTrueFalseShutterCloseEnabled.DataBindings.Add("Checked", axisParameters, nameof(axisParameters.ShutterEmergencyCloseEnabled), false, DataSourceUpdateMode.OnPropertyChanged);

                // The F4 format shows four decimals, so an offset of 12.3456789 appears as
                // 12.3457.
                labelDomeToMountOffset.DataBindings.Add("Text", axisParameters, nameof(axisParameters.DomeToMountAzimuthOffsetDegs), true, DataSourceUpdateMode.OnPropertyChanged, null, "F4");
            }
        }

        /// <summary>
        /// Closes the form two levels up the parent chain; the control has to sit at that depth
        /// inside a Form for the cast to yield one.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            (this.Parent.Parent as System.Windows.Forms.Form).Close();
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            // Writes to flash only when parameters were loaded from a TalsaRenControllerService;
            // the form is closed in either case.
            if (App.DomeManager.MotionController is TalsaRenControllerService service)
            {
                axisParameters?.SaveParametersToFlash(service);
            }

            buttonClose_Click(sender, e);
        }

        private void ucTrueFalseShutterCloseEnabled_CheckStateChanged(object sender, EventArgs e)
        {
            // Goldenrod marks emergency close as disabled, and Transparent clears the mark.
            if (ucTrueFalseShutterCloseEnabled.Checked == false)
            {
                ucTrueFalseShutterCloseEnabled.BackColor = System.Drawing.Color.Goldenrod;
            }
            else
            {
                ucTrueFalseShutterCloseEnabled.BackColor = System.Drawing.Color.Transparent;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns timer1, so disposing it also stops the one-second polling.
            if (disposing && components != null)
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
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.buttonFindDomeToMountOffset = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.buttonClose = new System.Windows.Forms.Button();
            this.buttonSave = new System.Windows.Forms.Button();
            this.numericShutterTimeout = new System.Windows.Forms.NumericUpDown();
            this.numericShutterOpenPosition = new System.Windows.Forms.NumericUpDown();
            this.numericShutterClosedPosition = new System.Windows.Forms.NumericUpDown();
            this.ucTrueFalseShutterCloseEnabled = new TalviRen.UserControls.ucTrueFalseCheckbox();
            this.label6 = new System.Windows.Forms.Label();
            this.labelProgramInstalled = new System.Windows.Forms.Label();
            this.labelDomeToMountOffset = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numericShutterTimeout)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericShutterOpenPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericShutterClosedPosition)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 35);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(171, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Shutter Emergency Close Enabled:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 57);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(192, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Shutter Emergency Close Timeout (ms):";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(50, 83);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(145, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Shutter Open Position (degs):";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(44, 109);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(151, 13);
            this.label4.TabIndex = 3;
            this.label4.Text = "Shutter Closed Position (degs):";
            // 
            // buttonFindDomeToMountOffset
            // 
            this.buttonFindDomeToMountOffset.Location = new System.Drawing.Point(6, 159);
            this.buttonFindDomeToMountOffset.Name = "buttonFindDomeToMountOffset";
            this.buttonFindDomeToMountOffset.Size = new System.Drawing.Size(315, 23);
            this.buttonFindDomeToMountOffset.TabIndex = 4;
            this.buttonFindDomeToMountOffset.Text = "Find Dome to Mount offset";
            this.buttonFindDomeToMountOffset.UseVisualStyleBackColor = true;
            this.buttonFindDomeToMountOffset.Click += new System.EventHandler(this.buttonFindDomeToMountOffset_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(81, 134);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(114, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "Dome to Mount Offset:";
            // 
            // timer1
            // 
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // buttonClose
            // 
            this.buttonClose.Location = new System.Drawing.Point(166, 230);
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.Size = new System.Drawing.Size(155, 23);
            this.buttonClose.TabIndex = 6;
            this.buttonClose.Text = "Cancel";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // buttonSave
            // 
            this.buttonSave.Location = new System.Drawing.Point(6, 230);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(155, 23);
            this.buttonSave.TabIndex = 7;
            this.buttonSave.Text = "Save";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.buttonSave_Click);
            // 
            // numericShutterTimeout
            // 
            this.numericShutterTimeout.Location = new System.Drawing.Point(201, 55);
            this.numericShutterTimeout.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.numericShutterTimeout.Minimum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.numericShutterTimeout.Name = "numericShutterTimeout";
            this.numericShutterTimeout.Size = new System.Drawing.Size(120, 20);
            this.numericShutterTimeout.TabIndex = 9;
            this.numericShutterTimeout.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            // 
            // numericShutterOpenPosition
            // 
            this.numericShutterOpenPosition.Location = new System.Drawing.Point(201, 81);
            this.numericShutterOpenPosition.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.numericShutterOpenPosition.Name = "numericShutterOpenPosition";
            this.numericShutterOpenPosition.Size = new System.Drawing.Size(120, 20);
            this.numericShutterOpenPosition.TabIndex = 10;
            // 
            // numericShutterClosedPosition
            // 
            this.numericShutterClosedPosition.Location = new System.Drawing.Point(201, 107);
            this.numericShutterClosedPosition.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.numericShutterClosedPosition.Name = "numericShutterClosedPosition";
            this.numericShutterClosedPosition.Size = new System.Drawing.Size(120, 20);
            this.numericShutterClosedPosition.TabIndex = 11;
            // 
            // ucTrueFalseShutterCloseEnabled
            // 
            this.ucTrueFalseShutterCloseEnabled.CheckedText = "Yes";
            this.ucTrueFalseShutterCloseEnabled.Location = new System.Drawing.Point(201, 32);
            this.ucTrueFalseShutterCloseEnabled.Name = "ucTrueFalseShutterCloseEnabled";
            this.ucTrueFalseShutterCloseEnabled.Size = new System.Drawing.Size(51, 17);
            this.ucTrueFalseShutterCloseEnabled.TabIndex = 12;
            this.ucTrueFalseShutterCloseEnabled.Text = "No";
            this.ucTrueFalseShutterCloseEnabled.UncheckedText = "No";
            this.ucTrueFalseShutterCloseEnabled.UseVisualStyleBackColor = true;
            this.ucTrueFalseShutterCloseEnabled.CheckStateChanged += new System.EventHandler(this.ucTrueFalseShutterCloseEnabled_CheckStateChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(24, 10);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(171, 13);
            this.label6.TabIndex = 13;
            this.label6.Text = "Shutter Emergency Close Program:";
            // 
            // labelProgramInstalled
            // 
            this.labelProgramInstalled.AutoSize = true;
            this.labelProgramInstalled.Location = new System.Drawing.Point(201, 10);
            this.labelProgramInstalled.Name = "labelProgramInstalled";
            this.labelProgramInstalled.Size = new System.Drawing.Size(107, 13);
            this.labelProgramInstalled.TabIndex = 14;
            this.labelProgramInstalled.Text = "labelProgramInstalled";
            // 
            // labelDomeToMountOffset
            // 
            this.labelDomeToMountOffset.AutoSize = true;
            this.labelDomeToMountOffset.Location = new System.Drawing.Point(201, 134);
            this.labelDomeToMountOffset.Name = "labelDomeToMountOffset";
            this.labelDomeToMountOffset.Size = new System.Drawing.Size(13, 13);
            this.labelDomeToMountOffset.TabIndex = 15;
            this.labelDomeToMountOffset.Text = "0";
            // 
            // ucEnclosureParameters
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labelDomeToMountOffset);
            this.Controls.Add(this.labelProgramInstalled);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.ucTrueFalseShutterCloseEnabled);
            this.Controls.Add(this.numericShutterClosedPosition);
            this.Controls.Add(this.numericShutterOpenPosition);
            this.Controls.Add(this.numericShutterTimeout);
            this.Controls.Add(this.buttonSave);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.buttonFindDomeToMountOffset);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "ucEnclosureParameters";
            this.Size = new System.Drawing.Size(325, 266);
            this.Load += new System.EventHandler(this.ucEnclosureParameters_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericShutterTimeout)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericShutterOpenPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericShutterClosedPosition)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
