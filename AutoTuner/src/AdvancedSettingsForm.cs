/*
 * Builds a fixed-size options dialog entirely in code. Five labelled number boxes are laid out in
 * rows, with two check boxes below them and OK and Cancel at the foot. The properties convert
 * between the boxes' decimal values and int, double or bool, so values are set and read through
 * them around showing the dialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AutoTuner
{
	/// <summary>The sweep options: low-quality retries, sweep currents, slew error limits, homing and generic parameters.</summary>
	public class AdvancedSettingsForm : Form
	{
		private readonly NumericUpDown _retries = Number(0, 20, 0);
		private readonly NumericUpDown _currentAxis0 = Number(0, 20, 2);
		private readonly NumericUpDown _currentAxis1 = Number(0, 20, 2);
		private readonly NumericUpDown _maxPosError = Number(0, 360, 2);
		private readonly NumericUpDown _maxVelError = Number(0, 360, 2);
		private readonly CheckBox _skipHoming = new CheckBox { Text = "Skip homing", AutoSize = true };
		private readonly CheckBox _noGeneric = new CheckBox { Text = "Don't load generic loop parameters", AutoSize = true };

		/// <summary>
		/// With no decimals the step is 1. Otherwise it is 0.1, even where two decimal places are
		/// shown.
		/// </summary>
		private static NumericUpDown Number(decimal min, decimal max, int decimals) =>
			new NumericUpDown { Minimum = min, Maximum = max, DecimalPlaces = decimals, Increment = decimals == 0 ? 1 : 0.1m, Width = 80 };

		public AdvancedSettingsForm()
		{
			Text = "Advanced settings";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			ClientSize = new Size(340, 270);
			int y = 10;
			// The local function shares y with the constructor. Each row puts its label 3 pixels
			// lower than its box so the text lines up with it, places the box at x 240, then moves
			// y down by 28. Five rows take y from 10 to 150, so the check boxes sit at 150 and
			// 174.
			void Row(string label, Control c)
			{
				Controls.Add(new Label { Text = label, Location = new Point(10, y + 3), AutoSize = true });
				c.Location = new Point(240, y);
				Controls.Add(c);
				y += 28;
			}
			Row("Retries of low-quality points:", _retries);
			Row("Peak sweep current Axis0 (A):", _currentAxis0);
			Row("Peak sweep current Axis1 (A):", _currentAxis1);
			Row("Max slew position error (degs):", _maxPosError);
			Row("Max slew velocity error (degs/s):", _maxVelError);
			_skipHoming.Location = new Point(10, y);
			_noGeneric.Location = new Point(10, y + 24);
			Controls.Add(_skipHoming);
			Controls.Add(_noGeneric);
			// Because each button has a DialogResult, clicking it closes the modal dialog with
			// that result. Enter and Esc do the same through AcceptButton and CancelButton.
			var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(170, 235) };
			var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(255, 235) };
			Controls.Add(ok);
			Controls.Add(cancel);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		/// <summary>
		/// Setting Value outside Minimum to Maximum throws ArgumentOutOfRangeException. For
		/// example, 25 retries would throw because the maximum is 20.
		/// </summary>
		public int NumLowQualityRetries { get => (int)_retries.Value; set => _retries.Value = value; }
		public double PeakCurrentAmpsAxis0 { get => (double)_currentAxis0.Value; set => _currentAxis0.Value = (decimal)value; }
		public double PeakCurrentAmpsAxis1 { get => (double)_currentAxis1.Value; set => _currentAxis1.Value = (decimal)value; }
		public double MaxPositionErrorDegsPerSec { get => (double)_maxPosError.Value; set => _maxPosError.Value = (decimal)value; }
		public double MaxVelocityErrorDegsPerSec { get => (double)_maxVelError.Value; set => _maxVelError.Value = (decimal)value; }
		public bool SkipHoming { get => _skipHoming.Checked; set => _skipHoming.Checked = value; }
		public bool NoGenericParameters { get => _noGeneric.Checked; set => _noGeneric.Checked = value; }
	}
}
