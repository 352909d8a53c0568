/*
 * Reads the chosen shutter's positions once a second, from the moment the form is shown until it
 * closes. It shows them in a label and keeps the last successful read in _positions. The move
 * buttons and the limit-enable button send their commands through ShowReply. A limit is set by
 * putting a number in the position box, perhaps copied from the current position, and sending it
 * as the open or closed limit. The positions are then read again at once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Hardware.Solvavo;

namespace VelriNor
{
    /// <summary>
    /// Moves one shutter and sets its open and closed limit positions on its motor board, or
    /// turns the board's limits on and off.
    /// </summary>
    public class SetLimitsForm : Form
    {
        private readonly ShutterController _shutter;
        private readonly ComboBox comboBoxShutter;
        private readonly Label labelPositions;
        private readonly NumericUpDown numericPosition;
        private readonly CheckBox checkBoxLimitsEnabled;
        private readonly TextBox textBoxResponse;
        private readonly Timer _timer = new Timer { Interval = 1000 };
        /// <summary>
        /// Null until a read succeeds. A failed read leaves the previous value in place.
        /// </summary>
        private ShutterPositionStatus _positions;

        public SetLimitsForm(ShutterController shutter)
        {
            _shutter = shutter;
            Text = "Shutter limits";
            ClientSize = new Size(560, 300);
            FlowLayoutPanel column = this.AddColumn();

            FlowLayoutPanel row = column.AddRow();
            comboBoxShutter = row.AddShutterChoice();
            row.AddButton("Open", (s, e) => textBoxResponse.ShowReply(comboBoxShutter, _shutter.MCOpen));
            row.AddButton("Close", (s, e) => textBoxResponse.ShowReply(comboBoxShutter, _shutter.MCClose));
            row.AddButton("Stop", (s, e) => textBoxResponse.ShowReply(comboBoxShutter, _shutter.MCStop));
            labelPositions = column.AddLabel("Positions not read yet");

            row = column.AddRow();
            row.AddLabel("Position");
            // The whole int range is allowed, so any position the board reports can be copied in.
            numericPosition = row.AddNumber(int.MinValue, int.MaxValue, 0);
            numericPosition.Width = 110;
            // Does nothing before the first read, or when the board does not report positions.
            row.AddButton("Current position", (s, e) => { if (_positions != null && _positions.IsSupported) numericPosition.Value = _positions.CurrentPosition; });
            row = column.AddRow();
            row.AddButton("Set as open limit", (s, e) => SetLimit(ShutterController.POS_OPEN));
            row.AddButton("Set as closed limit", (s, e) => SetLimit(ShutterController.POS_CLOSE));
            row = column.AddRow();
            checkBoxLimitsEnabled = row.Add(new CheckBox { Text = "Limits enabled", AutoSize = true, Checked = true });
            // Sends the check box's state as it stands. The box starts checked and is never filled
            // in from the board.
            row.AddButton("Apply", (s, e) => textBoxResponse.ShowReply(comboBoxShutter, a => _shutter.MCSetLimitsEnabled(a, checkBoxLimitsEnabled.Checked)));

            textBoxResponse = column.Add(new TextBox { Multiline = true, ReadOnly = true, Size = new Size(520, 80) });
            _timer.Tick += (s, e) => ReadPositions();
            // Reads once on Shown, so the label fills in without waiting for the first tick.
            Shown += (s, e) => { ReadPositions(); _timer.Start(); };
            FormClosing += (s, e) => _timer.Stop();
        }

        private void SetLimit(byte whichPosition)
        {
            textBoxResponse.ShowReply(comboBoxShutter, a => _shutter.MCSetLimitPosition(a, whichPosition, (int)numericPosition.Value));
            ReadPositions();
        }

        private void ReadPositions()
        {
            try
            {
                // Reads whichever shutter is chosen now, so a new choice shows from the next tick.
                _positions = _shutter.MCGetPositions((ShutterAddress)comboBoxShutter.SelectedItem);
                labelPositions.Text = !_positions.IsSupported ? "This motor board does not report positions" :
                    string.Format("Closed limit {0}, open limit {1}, now at {2} ({3}, {4})", _positions.ClosePosition,
                        _positions.OpenPosition, _positions.CurrentPosition, _positions.Operation, _positions.LimitState);
            }
            catch (Exception ex)
            {
                labelPositions.Text = ex.Message;
            }
        }
    }
}
