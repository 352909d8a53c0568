using System;
using System.Windows.Forms;

namespace AltaNix
{
	/// <summary>
	/// Steps a NumericUpDown by more than its increment: with Shift held, the arrow keys and the
	/// mouse wheel step ten increments; with Ctrl, a hundred.
	/// </summary>
	public static class UpDownAdjust
	{
		public static void EnableForAllNumericUpDowns(Control parent)
		{
			foreach (Control control in parent.Controls)
			{
				var upDown = control as NumericUpDown;
				if (upDown != null) Enable(upDown);
				EnableForAllNumericUpDowns(control);
			}
		}

		public static void Enable(NumericUpDown upDown)
		{
			upDown.KeyDown += (s, e) =>
			{
				if (e.KeyCode != Keys.Up && e.KeyCode != Keys.Down) return;
				e.Handled = Step(upDown, e.KeyCode == Keys.Up ? 1 : -1);
			};
			upDown.MouseWheel += (s, e) =>
			{
				if (Step(upDown, Math.Sign(e.Delta)))
				{
					var handled = e as HandledMouseEventArgs;
					if (handled != null) handled.Handled = true;
				}
			};
		}

		/// <summary>Steps by the given number of increments times the factor of the keys held; false when no key is held.</summary>
		private static bool Step(NumericUpDown upDown, int increments)
		{
			int factor = (Control.ModifierKeys & Keys.Control) != 0 ? 100 : (Control.ModifierKeys & Keys.Shift) != 0 ? 10 : 0;
			if (factor == 0) return false;
			upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, upDown.Value + increments * factor * upDown.Increment));
			return true;
		}
	}
}
