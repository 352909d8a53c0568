/*
 * Handles each axis in turn. The motor is turned off, set to unit mode 5 and turned back on; then
 * the absolute target in counts from Mount.DegsToTicks is written and the move begins. Any error
 * ends the loop and shows a message, so Axis0 may already be moving when Axis1 fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix.Forms;
using TalviRen;

namespace AutoTuner
{
	/// <summary>Moves the connected mount to a typed Axis0/Axis1 position (degrees), in position mode.</summary>
	public class CustomPositionsForm : Form
	{
		private readonly TextBox[] _positions = { new TextBox { Text = "180" }, new TextBox { Text = "45" } };

		public CustomPositionsForm()
		{
			Text = "Custom positions";
			ClientSize = new Size(260, 110);
			for (int i = 0; i < 2; i++) {
				Controls.Add(new Label { Text = $"Axis{i} (degs):", Location = new Point(10, 14 + 30 * i), AutoSize = true });
				_positions[i].Location = new Point(110, 10 + 30 * i);
				Controls.Add(_positions[i]);
			}
			var move = new Button { Text = "Move", Location = new Point(110, 72) };
			move.Click += (s, e) => Move();
			Controls.Add(move);
		}

		private new void Move()
		{
			try {
				for (int i = 0; i < 2; i++) {
					// A box that does not parse throws here, before its axis gets any command.
					double degs = StringUtil.ParseDoubleStrict(_positions[i].Text);
					var axis = App.Mount.Axis[i];
					axis.SendCommand("MO=0");
					axis.SendCommand("UM=5");
					axis.SendCommand("MO=1");
					axis.SetValue("PA", App.Mount.DegsToTicks(i, degs));
					axis.SendCommand("BG");
				}
			} catch (Exception ex) {
				ThemedMessageBox.ShowError("Error moving the mount: " + ex.Message, "Error");
			}
		}
	}
}
