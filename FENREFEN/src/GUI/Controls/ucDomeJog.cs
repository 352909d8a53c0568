/*
 * Provides press-and-hold jog buttons for a dome. Holding Up or Down drives the shutter, and
 * holding Left or Right turns the rotation axis, at the speed in the deg/sec box; releasing the
 * button stops that axis. A rotation jog stops mount following first, and the release turns
 * following back on. A 200 ms timer keeps each button enabled only while the dome is connected and
 * the matching axis is energized.
 */
using FENREFEN.Services;
using System;

using System.Windows.Forms;
using TalviRen.UserControls;

namespace FENREFEN.GUI.Controls
{
    public class ucDomeJog : UserControl
    {
        /// <summary>
        /// Set only on a Left or Right press and read on the matching release, so rotation
        /// following can be restored after the jog.
        /// </summary>
        private bool _wasFollowing = false;

        private TalviRen.UserControls.ucDoubleUpDown numericSpeedDegsPerSec;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private TalviRen.UserControls.ucDirectionButtons directionButtons;
        private System.Windows.Forms.Timer timerRefresh;
        private System.ComponentModel.IContainer components = null;

        public ucDomeJog()
        {
            InitializeComponent();

            // Only the four straight directions are used, so the diagonal buttons and the middle
            // button are hidden.
            directionButtons.buttonUpRight.Visible = false;
            directionButtons.buttonUpLeft.Visible = false;
            directionButtons.buttonDownLeft.Visible = false;
            directionButtons.buttonDownRight.Visible = false;
            directionButtons.buttonMiddle.Visible = false;

            // These run after InitializeComponent, so they replace the single-line labels set in
            // the designer with two-line ones.
            directionButtons.UpLabel = "▲\nShutter";
            directionButtons.DownLabel = "Shutter\n▼";
            directionButtons.MiddleLabel = "Stop";
        }

        private void directionButtons_DirectionMouseDown(object sender, DirectionButton direction)
        {
            // The speed is read once, at press time, so changing the box while a button is held
            // does not change the running jog.
            double speed = this.numericSpeedDegsPerSec.DoubleValue;

            // Flags are tested in the order Up, Down, Left, Right, so a combined value such as
            // Up|Left is handled as Up alone. Up and Right jog with +speed, Down and Left with
            // -speed; at 2.5 deg/sec, Down calls JogDomeShutter(-2.5).
            if(direction.HasFlag(DirectionButton.Up))
            {
                App.DomeManager.JogDomeShutter(speed);
            }
            else if (direction.HasFlag(DirectionButton.Down))
            {
                App.DomeManager.JogDomeShutter(-speed);
            }
            else if (direction.HasFlag(DirectionButton.Left))
            {
                // Record the following state before stopping it, so the release handler knows
                // whether to resume it.
                _wasFollowing = App.DomeManager.IsRotationFollowing;

                if (_wasFollowing == true)
                {
                    // If we are following the rotation, disable that now.
                    App.DomeManager.StopDomeRotation();
                }

                App.DomeManager.JogDomeRotation(-speed);
            }
            else if (direction.HasFlag(DirectionButton.Right))
            {
                _wasFollowing = App.DomeManager.IsRotationFollowing;

                if (_wasFollowing == true)
                {
                    // If we are following the rotation, disable that now.
                    App.DomeManager.StopDomeRotation();
                }

                App.DomeManager.JogDomeRotation(speed);
            }
        }

        private void directionButtons_DirectionMouseUp(object sender, DirectionButton direction)
        {
            if (direction.HasFlag(DirectionButton.Up))
            {
                App.DomeManager.StopDomeShutter();
            }
            else if (direction.HasFlag(DirectionButton.Down))
            {
                App.DomeManager.StopDomeShutter();
            }
            else if (direction.HasFlag(DirectionButton.Left))
            {
                // Rotation is stopped before following is resumed, and following resumes only if
                // it was on when this press began.
                App.DomeManager.StopDomeRotation();

                if (_wasFollowing == true)
                {
                    App.DomeManager.RotationFollowMount();
                }
            }
            else if (direction.HasFlag(DirectionButton.Right))
            {
                App.DomeManager.StopDomeRotation();

                if (_wasFollowing == true)
                {
                    App.DomeManager.RotationFollowMount();
                }
            }
            else
            {
                // Any direction without Up, Down, Left or Right stops both axes.
                App.DomeManager.StopDomeRotation();
                App.DomeManager.StopDomeShutter();
            }
        }

        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            // With no dome the buttons keep their last enabled state.
            if (App.DomeManager.Exists == false)
            {
                return;
            }

            EnableDisableControls();
        }

        private void EnableDisableControls()
        {
            bool isConnected = App.DomeManager.IsConnected;
            // The null-conditional chain with ?? false makes a missing controller or axis count as
            // not energized, which disables the matching buttons.
            bool isRotationEnergized = App.DomeManager?.MotionController?.Axis[AxisRole.DomeRotation]?.IsEnergized ?? false;
            bool isShutterEnergized = App.DomeManager?.MotionController?.Axis[AxisRole.DomeShutter]?.IsEnergized ?? false;

            this.directionButtons.buttonUp.Enabled = isConnected && isShutterEnergized;
            this.directionButtons.buttonDown.Enabled = isConnected && isShutterEnergized;

            this.directionButtons.buttonLeft.Enabled = isConnected && isRotationEnergized;
            this.directionButtons.buttonRight.Enabled = isConnected && isRotationEnergized;
            this.directionButtons.buttonMiddle.Enabled = isConnected;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns timerRefresh, so disposing it also stops the 200 ms refresh.
            if( disposing && (components != null) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.numericSpeedDegsPerSec = new TalviRen.UserControls.ucDoubleUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.directionButtons = new TalviRen.UserControls.ucDirectionButtons();
            this.timerRefresh = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.numericSpeedDegsPerSec)).BeginInit();
            this.SuspendLayout();
            // 
            // numericSpeedDegsPerSec
            // 
            this.numericSpeedDegsPerSec.DecimalPlaces = 4;
            this.numericSpeedDegsPerSec.DoubleValue = 1D;
            this.numericSpeedDegsPerSec.EnableLogarithmicIncrements = true;
            this.numericSpeedDegsPerSec.IntValue = 1;
            this.numericSpeedDegsPerSec.Location = new System.Drawing.Point(65, 135);
            this.numericSpeedDegsPerSec.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericSpeedDegsPerSec.Name = "numericSpeedDegsPerSec";
            this.numericSpeedDegsPerSec.Size = new System.Drawing.Size(84, 20);
            this.numericSpeedDegsPerSec.TabIndex = 6;
            this.numericSpeedDegsPerSec.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(155, 137);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(47, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "deg/sec";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(18, 137);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 13);
            this.label1.TabIndex = 5;
            this.label1.Text = "Speed:";
            // 
            // directionButtons
            // 
            this.directionButtons.DownLabel = "Shutter ▼";
            this.directionButtons.LeftLabel = "◀ Rotate";
            this.directionButtons.Location = new System.Drawing.Point(7, 5);
            this.directionButtons.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.directionButtons.Name = "directionButtons";
            this.directionButtons.RightLabel = "Rotate ▶";
            this.directionButtons.Size = new System.Drawing.Size(203, 120);
            this.directionButtons.TabIndex = 3;
            this.directionButtons.UpLabel = "▲ Shutter";
            this.directionButtons.DirectionMouseDown += new TalviRen.UserControls.DirectionButtonHandler(this.directionButtons_DirectionMouseDown);
            this.directionButtons.DirectionMouseUp += new TalviRen.UserControls.DirectionButtonHandler(this.directionButtons_DirectionMouseUp);
            // 
            // timerRefresh
            // 
            this.timerRefresh.Enabled = true;
            this.timerRefresh.Interval = 200;
            this.timerRefresh.Tick += new System.EventHandler(this.timerRefresh_Tick);
            // 
            // ucDomeJog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numericSpeedDegsPerSec);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.directionButtons);
            this.Name = "ucDomeJog";
            this.Size = new System.Drawing.Size(219, 169);
            ((System.ComponentModel.ISupportInitialize)(this.numericSpeedDegsPerSec)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
