/*
 * Shows a bordered label with the value in place of a NumericUpDown whenever the control is
 * disabled. Event handlers keep the label's position, size, colors and text in step with the
 * control.
 */
using System;
using System.Windows.Forms;

namespace AltaNix
{
	public class NumericUpDownLabelSwapper
	{
	public static void ReplaceWithLabelIfReadOnly(NumericUpDown upDown)
	{
			Label label = new Label();
			label.Visible = false;
			label.AutoSize = false;
			label.BorderStyle = BorderStyle.FixedSingle;
			
			upDown.Parent.Controls.Add(label);

			Action copyValues = () =>
			{
				upDown.Visible = upDown.Enabled;
				label.Visible = !upDown.Enabled;

				label.ForeColor = upDown.ForeColor;
				label.BackColor = upDown.BackColor;
				label.Size = upDown.Size;
				label.Location = upDown.Location;
				// Format "0" rounds to a whole number, so 12.6 shows as 13.
				label.Text = upDown.Value.ToString("0");
				label.BringToFront();
			};

			upDown.LocationChanged += (sender, e) => copyValues();
			upDown.ValueChanged += (sender, e) => copyValues();
			upDown.EnabledChanged += (sender, e) => copyValues();
		}
	}
}
