/*
 * Group panel with velocity, acceleration and approach time constant boxes for two mount axes,
 * plus a same-settings check box. BindSettings binds all seven controls on a binder the caller
 * owns, without loading or saving. Toggling the check box or changing any axis 0 value runs
 * CopyAxis0ToAxis1. While the box is checked, that method disables the axis 1 boxes and copies
 * axis 0's values into them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Config;
using TalviRen.UserControls;
using AltaNix;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Velocity, acceleration and approach time constant of both mount axes. With "same settings
    /// for both axes" checked, axis 1 follows what is entered for axis 0.
    /// </summary>
    public class ucMountMotionSettings : ucGroupPanel
    {
        private SettingsBinder _binder;

        public ucMountMotionSettings()
        {
            InitializeComponent();
        }

        public void BindSettings(SettingsBinder binder, RotaryAxisSettings axis0, RotaryAxisSettings axis1, Setting<bool> useSameAxisMotionSettings)
        {
            // Kept for the restore-defaults handler; it is null until BindSettings runs.
            _binder = binder;
            _binder.Bind(axis0.VelocityDegsPerSec, numericVelocity0, true, true);
            _binder.Bind(axis0.AccelerationDegsPerSecSqr, numericAcceleration0, true, true);
            _binder.Bind(axis0.ApproachTimeConstantSeconds, numericTimeConstant0, true, true);
            _binder.Bind(axis1.VelocityDegsPerSec, numericVelocity1, true, true);
            _binder.Bind(axis1.AccelerationDegsPerSecSqr, numericAcceleration1, true, true);
            _binder.Bind(axis1.ApproachTimeConstantSeconds, numericTimeConstant1, true, true);
            _binder.Bind(useSameAxisMotionSettings, checkBoxUseSameSettings, true);
        }

        private void CopyAxis0ToAxis1()
        {
            // Copies whenever the box is checked: with velocity 0 set to 2.5, velocity 1 becomes
            // 2.5 and is greyed out. Unchecking re-enables axis 1 and leaves the copied values in
            // place. Both columns come from NewNumeric with the same range, so a copied value
            // always fits.
            bool same = checkBoxUseSameSettings.Checked;
            numericVelocity1.Enabled = numericAcceleration1.Enabled = numericTimeConstant1.Enabled = !same;
            if (same)
            {
                numericVelocity1.Value = numericVelocity0.Value;
                numericAcceleration1.Value = numericAcceleration0.Value;
                numericTimeConstant1.Value = numericTimeConstant0.Value;
            }
        }

        private void linkLabelRestoreDefaults_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hands the clicked link label and the binder stored by BindSettings to the reset
            // helper.
            SettingsBinder.ResetBoundSettingsWithinControl((Control)sender, _binder);
        }

        #region Component Designer generated code

        private TableLayoutPanel tableLayoutPanel;
        private NumericUpDown numericVelocity0;
        private NumericUpDown numericVelocity1;
        private NumericUpDown numericAcceleration0;
        private NumericUpDown numericAcceleration1;
        private NumericUpDown numericTimeConstant0;
        private NumericUpDown numericTimeConstant1;
        private CheckBox checkBoxUseSameSettings;
        private LinkLabel linkLabelRestoreDefaults;

        private static NumericUpDown NewNumeric(string name)
        {
            return new NumericUpDown { Name = name, DecimalPlaces = 3, Maximum = 100000, Width = 90 };
        }

        private void InitializeComponent()
        {
            this.numericVelocity0 = NewNumeric("numericVelocity0");
            this.numericVelocity1 = NewNumeric("numericVelocity1");
            this.numericAcceleration0 = NewNumeric("numericAcceleration0");
            this.numericAcceleration1 = NewNumeric("numericAcceleration1");
            this.numericTimeConstant0 = NewNumeric("numericTimeConstant0");
            this.numericTimeConstant1 = NewNumeric("numericTimeConstant1");
            this.checkBoxUseSameSettings = new CheckBox { AutoSize = true, Name = "checkBoxUseSameSettings", Text = "Use the same settings for both axes" };
            this.tableLayoutPanel = new TableLayoutPanel { AutoSize = true, ColumnCount = 3, Location = new Point(3, 23), Name = "tableLayoutPanel" };
            this.tableLayoutPanel.Controls.Add(new Label(), 0, 0);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Axis 0" }, 1, 0);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Axis 1" }, 2, 0);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Velocity (degrees/sec):" }, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.numericVelocity0, 1, 1);
            this.tableLayoutPanel.Controls.Add(this.numericVelocity1, 2, 1);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Acceleration (degrees/sec²):" }, 0, 2);
            this.tableLayoutPanel.Controls.Add(this.numericAcceleration0, 1, 2);
            this.tableLayoutPanel.Controls.Add(this.numericAcceleration1, 2, 2);
            this.tableLayoutPanel.Controls.Add(new Label { AutoSize = true, Text = "Approach time constant (sec):" }, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.numericTimeConstant0, 1, 3);
            this.tableLayoutPanel.Controls.Add(this.numericTimeConstant1, 2, 3);
            this.tableLayoutPanel.Controls.Add(this.checkBoxUseSameSettings, 0, 4);
            this.tableLayoutPanel.SetColumnSpan(this.checkBoxUseSameSettings, 3);
            this.linkLabelRestoreDefaults = new LinkLabel { Anchor = AnchorStyles.Top | AnchorStyles.Right, AutoSize = true, Location = new Point(354, 23), Name = "linkLabelRestoreDefaults", Text = "Restore defaults" };
            this.linkLabelRestoreDefaults.LinkClicked += new LinkLabelLinkClickedEventHandler(this.linkLabelRestoreDefaults_LinkClicked);
            EventHandler copy = (sender, e) => CopyAxis0ToAxis1();
            this.checkBoxUseSameSettings.CheckedChanged += copy;
            this.numericVelocity0.ValueChanged += copy;
            this.numericAcceleration0.ValueChanged += copy;
            this.numericTimeConstant0.ValueChanged += copy;
            this.Controls.Add(this.linkLabelRestoreDefaults);
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "ucMountMotionSettings";
            this.Size = new Size(457, 160);
        }

        #endregion
    }
}
