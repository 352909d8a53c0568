/*
 * Turns a game controller's left stick into mount motion. A 50 ms timer polls the WinMM driver,
 * passes the stick through a dead zone and a fast or slow speed cap chosen by the RB button, and
 * shows the result, the D-pad state and the speed mode. When the mount is connected, each change
 * in the scaled speeds is sent either as tracking offset rates or as a jog, and disabling movement
 * sends zero. The driver field is shared by the timer and the rescan button, and is null off
 * Windows.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using TalviRen;
using AltaNix;
using TalviRen.Joystick;
using AltaNix;
using TalviRen.Hardware.Joystick;
using TalviRen.UserControls;

namespace FENREFEN.Forms
{
    public class JoystickForm : SingleInstanceForm
    {
        /// <summary>
        /// Null when not on Windows. The tick handler returns early in that case, and the rescan
        /// button replaces it.
        /// </summary>
        private WinMMJoystickDriver _joystickDriver;
        /// <summary>
        /// Holds the last speed, in degrees per second, that passed the enable gate on a tick with
        /// the mount connected. Both start at 0, so the mount is first commanded when the stick
        /// leaves the dead zone.
        /// </summary>
        private double _lastLeftRightDegsPerSec = 0.0;
        private double _lastUpDownDegsPerSec = 0.0;


        /// <summary>
        /// The designer code enables the refresh timer here, but its ticks run on this UI thread
        /// after construction, and the handler tolerates a null driver anyway.
        /// </summary>
        public JoystickForm()
        {
            this.InitializeComponent();
            WinFormsThemer.ApplyTheme(this);


            this.InitJoystick();
        }

        /// <summary>
        /// Driver creation is skipped off Windows, which leaves _joystickDriver null.
        /// </summary>
        private void InitJoystick()
        {
            if (Platform.IsWindows)
            {
                InitJoystickWin32();
            }
        }

        private void InitJoystickWin32()
        {
            _joystickDriver = new WinMMJoystickDriver();
        }

        /// <summary>
        /// The result is continuous at the dead zone edge: a reading of exactly 0.2 with threshold
        /// 0.2 falls to the else branch and gives (0.2 - 0.2) / 0.8 = 0. Negative readings mirror
        /// positive ones, so -0.6 gives -0.5.
        /// </summary>
        private double ThresholdJoystickSpeed(double speed, double moveThreshold)
        {
            // Readings strictly inside the dead zone become exactly 0, so a resting stick reports
            // no motion. A threshold of 1 would divide by zero in the other branch.
            if (speed > -moveThreshold && speed < moveThreshold)
            {
                speed = 0;
            }
            else
            {
                int sign = Math.Sign(speed);
                // Rescales the part of the deflection past the dead zone back to the full range.
                // With threshold 0.2, a reading of 0.6 gives (0.6 - 0.2) / 0.8 = 0.5, and a full
                // 1.0 still gives 1.0.
                speed = sign * (Math.Abs(speed) - moveThreshold) / (1 - moveThreshold);
            }
            return speed;
        }

        /// <summary>
        /// Runs on the 50 ms UI timer. Each tick polls the controller, updates the display and, if
        /// the mount is connected, may command it.
        /// </summary>
        private void TimerRefresh_Tick(object sender, EventArgs e)
        {
            // The driver exists only on Windows, so on other platforms every tick does nothing.
            if (_joystickDriver == null)
            {
                return;
            }
            // Polled before the device count and axes are read below.
            _joystickDriver.Poll();

            // With no device, the tick sends nothing to the mount and leaves the stored last
            // speeds unchanged.
            if (_joystickDriver.DeviceCount == 0)
            {
                this.textBoxLeftRightSpeedDegsPerSec.Text = "Not detected";
                this.textBoxUpDownSpeedDegsPerSec.Text = "Not detected";
                this.textBoxJoystickName.Text = "Not detected";
            }
            else
            {    
                // Only the first device is read. Any others are ignored.
                var joystick = _joystickDriver.Joysticks[0];
                this.textBoxJoystickName.Text = "Detected";
                
                // Check which type of joystick
                if (joystick.Axis.Count == 7)
                {
                    // F710 Logitech Joystick in XInput mode
                    LogitechF710Joystick.Configuration = LogitechF710Configuration.XInput;
                }
                else if (joystick.Axis.Count == 6)
                {
                    // F710 Logitech Joystick in DirectInput mode
                    LogitechF710Joystick.Configuration = LogitechF710Configuration.DirectInputMode;
                }
                else
                {
                    // Unknown joystick, do nothing
                    return;
                }
                
                double leftRightSpeed = joystick.Axis[LogitechF710Joystick.AxisLeftAnalogLeftRight];
                double upDownSpeed = joystick.Axis[LogitechF710Joystick.AxisLeftAnalogUpDown];
                // RB is held for fast mode. Released, or on any controller that reports it
                // unpressed, the slow speed is used.
                bool isSlowMode = !joystick.Button[LogitechF710Joystick.ButtonRB];

                // With the designer defaults of 2 and 0.2 deg/s, a stick at 0.6 becomes 0.5 after
                // the dead zone. That gives 1.0 deg/s with RB held, or 0.1 deg/s without.
                double maxVelDegs = this.numericFastVelDegsPerSec.DoubleValue;
                if (isSlowMode)
                {
                    maxVelDegs = this.numericSlowVelDegsPerSec.DoubleValue;
                }
                this.textBoxSpeedMode.Text = isSlowMode ? "Slow" : "Fast";
                double threshold = 0.2;
                leftRightSpeed = maxVelDegs*ThresholdJoystickSpeed (leftRightSpeed, threshold);
                upDownSpeed = maxVelDegs*ThresholdJoystickSpeed (upDownSpeed, threshold);

                // These show the stick speed before the enable check, so they update even while
                // movement is disabled.
                this.textBoxLeftRightSpeedDegsPerSec.Text = leftRightSpeed.ToString("0.000");
                this.textBoxUpDownSpeedDegsPerSec.Text = upDownSpeed.ToString("0.000");

                float dPadLeftRight = joystick.Axis[LogitechF710Joystick.AxisDPadLeftRight];
                float dPadUpDown = joystick.Axis[LogitechF710Joystick.AxisDPadUpDown];

                // A half-deflection cutoff turns the analog D-pad axes into on/off directions.
                // Opposite directions can't both be set for the same axis.
                bool isDPadLeft = dPadLeftRight < -0.5;
                bool isDPadRight = dPadLeftRight > 0.5;
                bool isDPadUp = dPadUpDown > 0.5;
                bool isDPadDown = dPadUpDown < -0.5;
                // Directions are appended in the fixed order Up, Down, Left, Right, each with a
                // trailing space, so a diagonal shows as "Up Left ". The D-pad is only displayed
                // here and does not feed the mount commands.
                string dPadText = "";
                if (isDPadUp) dPadText += "Up ";
                if (isDPadDown) dPadText += "Down ";
                if (isDPadLeft) dPadText += "Left ";
                if (isDPadRight) dPadText += "Right ";
                if (dPadText == "") dPadText = "None";
                this.textBoxDPad.Text = dPadText;

                // Only try to control mount if connected
                if (!App.MountManager.IsConnected)
                    return;
                // With movement disabled the commanded speed is zero, so disabling mid-jog stops the mount.
                if (!checkBoxEnableJoystick.Checked)
                {
                    leftRightSpeed = 0;
                    upDownSpeed = 0;
                }
                // Exact comparison of the scaled speeds. The mount is only commanded when a value
                // changes, so a stick held still, or resting in the dead zone, sends no repeat
                // commands.
                bool isSpeedChanged = (leftRightSpeed != _lastLeftRightDegsPerSec) || (upDownSpeed != _lastUpDownDegsPerSec);
                {
                    if (isSpeedChanged)
                    {
                        // The designer builds this box checked, disabled and hidden, so as built
                        // the offset branch is the one taken.
                        if (this.checkBoxTrackingOffset.Checked)
                        {
                            // Offset rates are applied on top of tracking, so tracking is started
                            // first if the mount is idle.
                            if (!App.MountManager.IsTracking)
                            {
                                App.MountManager.TrackHere();
                            }

                            // The up-down rate goes to axis 1 and the left-right rate to axis 0.
                            App.MountManager.Axis1OffsetDegs.SetRate(upDownSpeed);
                            App.MountManager.Axis0OffsetDegs.SetRate(leftRightSpeed);
                        }
                        else
                        {
                            // Command a speed
                            // Poor man's jog by moving a certain number of arc-seconds per second
                            App.MountManager.JogAxes(
                                leftRightSpeed,
                                upDownSpeed);
                        }
                    }
                }

                // These hold zero while movement is disabled, so enabling the checkbox while
                // the stick is held sends the held speed on the next tick.
                _lastLeftRightDegsPerSec = leftRightSpeed;
                _lastUpDownDegsPerSec = upDownSpeed;
            }
        }

        /// <summary>
        /// Off Windows, InitJoystick creates nothing, so the field stays null after a rescan. The
        /// stored last speeds are not reset, so the next change is measured against the speeds sent
        /// before the rescan.
        /// </summary>
        private void ButtonRescan_Click(object sender, EventArgs e)
        {
            // The old driver is released before a new one is created, so devices are enumerated
            // afresh.
            _joystickDriver?.Dispose();
            _joystickDriver = null;
            this.InitJoystick();

        }

        /// <summary>
        /// joy.cpl is the Windows game controller settings panel, opened by name through
        /// Process.Start.
        /// </summary>
        private void linkLabelViewJoystickSettings_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Windows Joystick Settings
            Process.Start("joy.cpl");
        }

        /// <summary>
        /// Holds the refresh timer, which is created with this container. Disposing the form
        /// therefore disposes the timer and stops its ticks.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
        /// Sets the timer to a 50 ms interval and enables it. It also gives the slow speed 0.2
        /// deg/s, as the decimal built from 2 with scale 1 in its flags word.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(JoystickForm));
            this.checkBoxEnableJoystick = new System.Windows.Forms.CheckBox();
            this.textBoxUpDownSpeedDegsPerSec = new System.Windows.Forms.TextBox();
            this.textBoxLeftRightSpeedDegsPerSec = new System.Windows.Forms.TextBox();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            this.labelJoystickName = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.buttonRescan = new System.Windows.Forms.Button();
            this.textBoxDPad = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxSpeedMode = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.numericFastVelDegsPerSec = new TalviRen.UserControls.ucDoubleUpDown();
            this.label9 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.numericSlowVelDegsPerSec = new TalviRen.UserControls.ucDoubleUpDown();
            this.checkBoxTrackingOffset = new System.Windows.Forms.CheckBox();
            this.linkLabelViewJoystickSettings = new System.Windows.Forms.LinkLabel();
            this.label3 = new System.Windows.Forms.Label();
            this.textBoxJoystickName = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.numericFastVelDegsPerSec)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericSlowVelDegsPerSec)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBoxEnableJoystick
            // 
            this.checkBoxEnableJoystick.AutoSize = true;
            this.checkBoxEnableJoystick.Location = new System.Drawing.Point(15, 62);
            this.checkBoxEnableJoystick.Name = "checkBoxEnableJoystick";
            this.checkBoxEnableJoystick.Size = new System.Drawing.Size(171, 17);
            this.checkBoxEnableJoystick.TabIndex = 0;
            this.checkBoxEnableJoystick.Text = "&Enable movement with joystick";
            this.checkBoxEnableJoystick.UseVisualStyleBackColor = true;
            // 
            // textBoxUpDownSpeedDegsPerSec
            // 
            this.textBoxUpDownSpeedDegsPerSec.Location = new System.Drawing.Point(74, 85);
            this.textBoxUpDownSpeedDegsPerSec.Name = "textBoxUpDownSpeed";
            this.textBoxUpDownSpeedDegsPerSec.ReadOnly = true;
            this.textBoxUpDownSpeedDegsPerSec.Size = new System.Drawing.Size(100, 20);
            this.textBoxUpDownSpeedDegsPerSec.TabIndex = 2;
            // 
            // textBoxLeftRightSpeedDegsPerSec
            // 
            this.textBoxLeftRightSpeedDegsPerSec.Location = new System.Drawing.Point(74, 111);
            this.textBoxLeftRightSpeedDegsPerSec.Name = "textBoxLeftRightSpeed";
            this.textBoxLeftRightSpeedDegsPerSec.ReadOnly = true;
            this.textBoxLeftRightSpeedDegsPerSec.Size = new System.Drawing.Size(100, 20);
            this.textBoxLeftRightSpeedDegsPerSec.TabIndex = 2;
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 50;
            this.timerRefresh.Tick += new System.EventHandler(this.TimerRefresh_Tick);
            // 
            // labelJoystickName
            // 
            this.labelJoystickName.AutoSize = true;
            this.labelJoystickName.Location = new System.Drawing.Point(12, 15);
            this.labelJoystickName.Name = "labelJoystickName";
            this.labelJoystickName.Size = new System.Drawing.Size(79, 13);
            this.labelJoystickName.TabIndex = 3;
            this.labelJoystickName.Text = "Joystick status:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 114);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Left-Right:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(13, 88);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Up-Down:";
            // 
            // buttonRescan
            // 
            this.buttonRescan.Location = new System.Drawing.Point(187, 10);
            this.buttonRescan.Name = "buttonRescan";
            this.buttonRescan.Size = new System.Drawing.Size(75, 23);
            this.buttonRescan.TabIndex = 8;
            this.buttonRescan.Text = "&Rescan";
            this.buttonRescan.UseVisualStyleBackColor = true;
            this.buttonRescan.Click += new System.EventHandler(this.ButtonRescan_Click);
            // 
            // textBoxDPad
            // 
            this.textBoxDPad.Location = new System.Drawing.Point(74, 137);
            this.textBoxDPad.Name = "textBoxDPad";
            this.textBoxDPad.ReadOnly = true;
            this.textBoxDPad.Size = new System.Drawing.Size(100, 20);
            this.textBoxDPad.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(29, 140);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(39, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "D-pad:";
            // 
            // textBoxSpeedMode
            // 
            this.textBoxSpeedMode.Location = new System.Drawing.Point(74, 163);
            this.textBoxSpeedMode.Name = "textBoxSpeedMode";
            this.textBoxSpeedMode.ReadOnly = true;
            this.textBoxSpeedMode.Size = new System.Drawing.Size(100, 20);
            this.textBoxSpeedMode.TabIndex = 2;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(31, 166);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(37, 13);
            this.label6.TabIndex = 4;
            this.label6.Text = "Mode:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(21, 191);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(47, 13);
            this.label7.TabIndex = 5;
            this.label7.Text = "Fast vel:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(139, 191);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(47, 13);
            this.label8.TabIndex = 5;
            this.label8.Text = "deg/sec";
            // 
            // numericFastVelDegsPerSec
            // 
            this.numericFastVelDegsPerSec.DecimalPlaces = 3;
            this.numericFastVelDegsPerSec.DoubleValue = 2D;
            this.numericFastVelDegsPerSec.IntValue = 2;
            this.numericFastVelDegsPerSec.Location = new System.Drawing.Point(74, 189);
            this.numericFastVelDegsPerSec.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.numericFastVelDegsPerSec.Name = "numericFastVelDegsPerSec";
            this.numericFastVelDegsPerSec.Size = new System.Drawing.Size(59, 20);
            this.numericFastVelDegsPerSec.TabIndex = 6;
            this.numericFastVelDegsPerSec.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(18, 217);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(50, 13);
            this.label9.TabIndex = 5;
            this.label9.Text = "Slow vel:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(139, 217);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(47, 13);
            this.label10.TabIndex = 5;
            this.label10.Text = "deg/sec";
            // 
            // numericSlowVelDegsPerSec
            // 
            this.numericSlowVelDegsPerSec.DecimalPlaces = 3;
            this.numericSlowVelDegsPerSec.DoubleValue = 0.2D;
            this.numericSlowVelDegsPerSec.IntValue = 0;
            this.numericSlowVelDegsPerSec.Location = new System.Drawing.Point(74, 215);
            this.numericSlowVelDegsPerSec.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.numericSlowVelDegsPerSec.Name = "numericSlowVelDegsPerSec";
            this.numericSlowVelDegsPerSec.Size = new System.Drawing.Size(59, 20);
            this.numericSlowVelDegsPerSec.TabIndex = 6;
            this.numericSlowVelDegsPerSec.Value = new decimal(new int[] {
            2,
            0,
            0,
            65536});
            // 
            // checkBoxTrackingOffset
            // 
            this.checkBoxTrackingOffset.AutoSize = true;
            this.checkBoxTrackingOffset.Checked = true;
            this.checkBoxTrackingOffset.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxTrackingOffset.Enabled = false;
            this.checkBoxTrackingOffset.Location = new System.Drawing.Point(192, 62);
            this.checkBoxTrackingOffset.Name = "checkBoxTrackingOffset";
            this.checkBoxTrackingOffset.Size = new System.Drawing.Size(97, 17);
            this.checkBoxTrackingOffset.TabIndex = 0;
            this.checkBoxTrackingOffset.Text = "Tracking offset";
            this.checkBoxTrackingOffset.UseVisualStyleBackColor = true;
            this.checkBoxTrackingOffset.Visible = false;
            // 
            // linkLabelViewJoystickSettings
            // 
            this.linkLabelViewJoystickSettings.AutoSize = true;
            this.linkLabelViewJoystickSettings.Location = new System.Drawing.Point(12, 34);
            this.linkLabelViewJoystickSettings.Name = "linkLabelViewJoystickSettings";
            this.linkLabelViewJoystickSettings.Size = new System.Drawing.Size(157, 13);
            this.linkLabelViewJoystickSettings.TabIndex = 9;
            this.linkLabelViewJoystickSettings.TabStop = true;
            this.linkLabelViewJoystickSettings.Text = "View Windows Joystick settings";
            this.linkLabelViewJoystickSettings.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelViewJoystickSettings_LinkClicked);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(9, 246);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(266, 73);
            this.label3.TabIndex = 10;
            this.label3.Text = resources.GetString("label3.Text");
            // 
            // textBoxJoystickName
            // 
            this.textBoxJoystickName.Location = new System.Drawing.Point(97, 12);
            this.textBoxJoystickName.Name = "textBoxJoystickName";
            this.textBoxJoystickName.ReadOnly = true;
            this.textBoxJoystickName.Size = new System.Drawing.Size(84, 20);
            this.textBoxJoystickName.TabIndex = 11;
            // 
            // JoystickForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(274, 326);
            this.Controls.Add(this.textBoxJoystickName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.linkLabelViewJoystickSettings);
            this.Controls.Add(this.buttonRescan);
            this.Controls.Add(this.numericSlowVelDegsPerSec);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.numericFastVelDegsPerSec);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.labelJoystickName);
            this.Controls.Add(this.textBoxLeftRightSpeedDegsPerSec);
            this.Controls.Add(this.textBoxSpeedMode);
            this.Controls.Add(this.textBoxDPad);
            this.Controls.Add(this.textBoxUpDownSpeedDegsPerSec);
            this.Controls.Add(this.checkBoxTrackingOffset);
            this.Controls.Add(this.checkBoxEnableJoystick);
            this.Name = "JoystickForm";
            this.Text = "Joystick";
            ((System.ComponentModel.ISupportInitialize)(this.numericFastVelDegsPerSec)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericSlowVelDegsPerSec)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button buttonRescan;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label labelJoystickName;
        /// <summary>
        /// Its Tick runs TimerRefresh_Tick, and nothing in the form disables it before disposal.
        /// </summary>
        private System.Windows.Forms.Timer timerRefresh;
        private System.Windows.Forms.TextBox textBoxLeftRightSpeedDegsPerSec;
        private System.Windows.Forms.TextBox textBoxUpDownSpeedDegsPerSec;
        /// <summary>
        /// Read on every tick. Unchecking it forces the commanded speeds to zero rather than
        /// skipping the command.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxEnableJoystick;
        private System.Windows.Forms.TextBox textBoxDPad;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox textBoxSpeedMode;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Read through DoubleValue on every tick, so an edit takes effect on the next poll without
        /// any event handler.
        /// </summary>
        private TalviRen.UserControls.ucDoubleUpDown numericFastVelDegsPerSec;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label10;
        private TalviRen.UserControls.ucDoubleUpDown numericSlowVelDegsPerSec;
        private System.Windows.Forms.CheckBox checkBoxTrackingOffset;
        private System.Windows.Forms.LinkLabel linkLabelViewJoystickSettings;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox textBoxJoystickName;
    }
}
