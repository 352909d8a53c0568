/*
 * Gives one button for each motor-board command of the shutter chosen in the list. Each button
 * passes a ShutterController method, as a function from ShutterAddress to reply bytes, to Run. Run
 * calls it through ShowReply and puts the decoded reply, or the exception message, in the response
 * box. The Set buttons read their number boxes at click time, and the advanced rows stay hidden
 * until Advanced is checked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Hardware.Solvavo;

namespace VelriNor
{
    /// <summary>
    /// Sends the motor-board commands to one shutter and shows its reply; the advanced controls
    /// (speed, timeout, current limit, defaults, reboot) show when asked for.
    /// </summary>
    public class LowLevelControlForm : Form
    {
        private readonly ShutterController _shutter;
        private readonly ComboBox comboBoxShutter;
        private readonly CheckBox checkBoxAdvanced;
        private readonly FlowLayoutPanel panelAdvanced;
        private readonly NumericUpDown numericSpeed, numericTimeout, numericCurrentLimit;
        private readonly TextBox textBoxResponse;

        public LowLevelControlForm(ShutterController shutter)
        {
            _shutter = shutter;
            Text = "Shutter low-level control";
            ClientSize = new Size(560, 420);
            FlowLayoutPanel column = this.AddColumn();

            FlowLayoutPanel row = column.AddRow();
            comboBoxShutter = row.AddShutterChoice();
            // The method group converts to Func<ShutterAddress, byte[]>, so ShowReply supplies the
            // address from the list choice at click time; it is not fixed when the button is made.
            row.AddButton("Status", (s, e) => Run(_shutter.MCGetStatus));
            row.AddButton("Open", (s, e) => Run(_shutter.MCOpen));
            row.AddButton("Close", (s, e) => Run(_shutter.MCClose));
            row.AddButton("Stop", (s, e) => Run(_shutter.MCStop));
            row = column.AddRow();
            row.AddButton("Reset fault", (s, e) => Run(_shutter.MCResetFault));
            row.AddButton("Version", (s, e) => Run(_shutter.MCGetVersion));
            row.AddButton("ADC", (s, e) => Run(_shutter.MCGetAdc));
            checkBoxAdvanced = row.Add(new CheckBox { Text = "Advanced", AutoSize = true });

            panelAdvanced = column.Add(new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Visible = false });
            row = panelAdvanced.AddRow();
            row.AddLabel("Speed (0 fastest, 255 slowest)");
            numericSpeed = row.AddNumber(0, 255, 0);
            row.AddButton("Get", (s, e) => Run(_shutter.MCGetSpeed));
            // The cast to byte is exact because the number box above is limited to 0..255.
            row.AddButton("Set", (s, e) => Run(a => _shutter.MCSetSpeed(a, (byte)numericSpeed.Value)));
            row = panelAdvanced.AddRow();
            row.AddLabel("Timeout (ms)");
            numericTimeout = row.AddNumber(0, 600000, 30000);
            row.AddButton("Get", (s, e) => Run(_shutter.MCGetTimeout));
            row.AddButton("Set", (s, e) => Run(a => _shutter.MCSetTimeout(a, (int)numericTimeout.Value)));
            row = panelAdvanced.AddRow();
            row.AddLabel("Current limit (mA)");
            numericCurrentLimit = row.AddNumber(0, 20000, 1500);
            row.AddButton("Get", (s, e) => Run(_shutter.MCGetCurrentLimit));
            row.AddButton("Set", (s, e) => Run(a => _shutter.MCSetCurrentLimit(a, (int)numericCurrentLimit.Value)));
            row.AddButton("Disable", (s, e) => Run(_shutter.MCDisableCurrentLimits));
            row = panelAdvanced.AddRow();
            row.AddButton("Restore defaults", (s, e) => Run(_shutter.MCRestoreDefaults));
            // The lambda discards anything from MCReboot and returns an empty array, so it fits
            // Run's function type.
            row.AddButton("Reboot", (s, e) => Run(a => { _shutter.MCReboot(a); return new byte[0]; }));

            // The button lambdas above use textBoxResponse, which is set only here. This works
            // because they run on clicks, after the constructor has finished.
            textBoxResponse = column.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Size = new Size(520, 120), Font = new Font(FontFamily.GenericMonospace, 9) });
            // The panel starts hidden and the box starts unchecked, so the two agree before this
            // handler begins keeping them in step.
            checkBoxAdvanced.CheckedChanged += (s, e) => panelAdvanced.Visible = checkBoxAdvanced.Checked;
        }

        /// <summary>
        /// Setting this changes the check box, and its CheckedChanged handler then shows or hides
        /// the advanced panel.
        /// </summary>
        public bool ShowAdvancedControls
        {
            get { return checkBoxAdvanced.Checked; }
            set { checkBoxAdvanced.Checked = value; }
        }

        private void Run(Func<ShutterAddress, byte[]> command)
        {
            textBoxResponse.ShowReply(comboBoxShutter, command);
        }
    }
}
