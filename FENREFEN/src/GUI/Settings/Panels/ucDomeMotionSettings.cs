/*
 * Group panel with a grid of six numeric boxes holding velocity and acceleration for the dome's
 * rotation, shutter and window axes. BindSettings binds each box to its axis setting on a binder
 * the caller owns. It neither loads values nor writes them back, so the caller runs that binder's
 * transfers. The restore-defaults link resets through the same binder.
 */
using System.Drawing;
using System.Windows.Forms;
using TalviRen.UserControls;
using AltaNix;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Velocity and acceleration of the dome's rotation, shutter and window axes.
    /// </summary>
    public class ucDomeMotionSettings : ucGroupPanel
    {
        private SettingsBinder _binder;

        public ucDomeMotionSettings()
        {
            InitializeComponent();
        }

        public void BindSettings(SettingsBinder binder, RotaryAxisSettings rotationAxis, RotaryAxisSettings shutterAxis, RotaryAxisSettings windowAxis)
        {
            // Kept so the restore-defaults handler can reset with it; it is null until
            // BindSettings runs.
            _binder = binder;
            _binder.Bind(rotationAxis.VelocityDegsPerSec, numericVelocityRotation, true, true);
            _binder.Bind(rotationAxis.AccelerationDegsPerSecSqr, numericAccelerationRotation, true, true);
            _binder.Bind(shutterAxis.VelocityDegsPerSec, numericVelocityShutter, true, true);
            _binder.Bind(shutterAxis.AccelerationDegsPerSecSqr, numericAccelerationShutter, true, true);
            _binder.Bind(windowAxis.VelocityDegsPerSec, numericVelocityWindow, true, true);
            _binder.Bind(windowAxis.AccelerationDegsPerSecSqr, numericAccelerationWindow, true, true);
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SettingsBinder.ResetBoundSettingsWithinControl((Control)sender, _binder);
        }

        #region Component Designer generated code

        private TableLayoutPanel tableLayoutPanel;
        private NumericUpDown numericVelocityRotation;
        private NumericUpDown numericVelocityShutter;
        private NumericUpDown numericVelocityWindow;
        private NumericUpDown numericAccelerationRotation;
        private NumericUpDown numericAccelerationShutter;
        private NumericUpDown numericAccelerationWindow;
        private LinkLabel linkLabelRestoreDefaults;

        private static NumericUpDown NewNumeric(string name)
        {
            // Every box gets three decimal places and a range from the NumericUpDown default
            // minimum of 0 up to 100000. Negative speeds cannot be entered, and a value shows as,
            // for example, 12.500.
            return new NumericUpDown { Name = name, DecimalPlaces = 3, Maximum = 100000, Width = 90 };
        }

        private void InitializeComponent()
        {
            this.numericVelocityRotation = NewNumeric("numericVelocityRotation");
            this.numericVelocityShutter = NewNumeric("numericVelocityShutter");
            this.numericVelocityWindow = NewNumeric("numericVelocityWindow");
            this.numericAccelerationRotation = NewNumeric("numericAccelerationRotation");
            this.numericAccelerationShutter = NewNumeric("numericAccelerationShutter");
            this.numericAccelerationWindow = NewNumeric("numericAccelerationWindow");
            this.tableLayoutPanel = new TableLayoutPanel { AutoSize = true, ColumnCount = 4, Location = new Point(3, 23), Name = "tableLayoutPanel" };
            this.tableLayoutPanel.Controls.Add(new Label(), 0, 0);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Rotation" }, 1, 0);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Shutter" }, 2, 0);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Window" }, 3, 0);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Velocity (degrees/sec):" }, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.numericVelocityRotation, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.numericVelocityShutter, 2, 1);
            this.tableLayoutPanel.Controls.Add(this.numericVelocityWindow, 3, 1);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Acceleration (degrees/sec²):" }, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.numericAccelerationRotation, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.numericAccelerationShutter, 2, 2);
            this.tableLayoutPanel.Controls.Add(this.numericAccelerationWindow, 3, 2);
            this.linkLabelRestoreDefaults = new LinkLabel { Anchor = AnchorStyles.Top | AnchorStyles.Right, AutoSize = true, Location = new Point(370, 3), Name = "linkLabelRestoreDefaults", Text = "Restore defaults" };
            this.linkLabelRestoreDefaults.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            this.Controls.Add(this.linkLabelRestoreDefaults);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ucDomeMotionSettings";
            this.Size = new Size(476, 110);
        }

        #endregion
    }
}
