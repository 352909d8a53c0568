/*
 * A numeric editor with four step buttons around a text box. Setting Value only updates the shown
 * text; button clicks and confirmed typing go through SetByUser, which also raises AdjustValue.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace AltaNix.Controls
{
	/// <summary>
	/// A number with buttons that step it down or up by 1% or 10% (at least by 1), or that is
	/// typed in. AdjustValue reports each change the user makes, with the new value.
	/// </summary>
	public class ucAdjustableValue : UserControl
	{
		private readonly TextBox _textBox;
		private double _value;

		public event Action<double> AdjustValue;

		public ucAdjustableValue()
		{
			var flow = new FlowLayoutPanel { AutoSize = true, WrapContents = false, Dock = DockStyle.Fill, Margin = Padding.Empty };
			_textBox = new TextBox { Width = 120, TextAlign = HorizontalAlignment.Right };
			_textBox.Leave += (s, e) => ParseText();
			_textBox.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) ParseText(); };
			flow.Controls.Add(MakeButton("<<", -0.1));
			flow.Controls.Add(MakeButton("<", -0.01));
			flow.Controls.Add(_textBox);
			flow.Controls.Add(MakeButton(">", 0.01));
			flow.Controls.Add(MakeButton(">>", 0.1));
			Controls.Add(flow);
			AutoSize = true;
			Value = 0;
		}

		public double Value
		{
			get { return _value; }
			set
			{
				_value = value;
				// Shows at most three decimals in the current culture, the same culture ParseText
				// reads with.
				_textBox.Text = value.ToString("0.###", CultureInfo.CurrentCulture);
			}
		}

		private Button MakeButton(string text, double fraction)
		{
			var button = new Button { Text = text, Width = 40, Height = 23, Margin = new Padding(1, 0, 1, 0) };
			// Steps by the fraction of the current value but never by less than 1: at 250, ">>"
			// gives 275; at 5, ">" gives 6; at 0, every button moves by 1.
			button.Click += (s, e) => SetByUser(_value + Math.Sign(fraction) * Math.Max(1, Math.Abs(_value * fraction)));
			return button;
		}

		private void ParseText()
		{
			double typed;
			if (double.TryParse(_textBox.Text, NumberStyles.Float, CultureInfo.CurrentCulture, out typed))
			{
				// Runs on Enter or when focus leaves; an unchanged value raises no event, and text
				// that does not parse is replaced by the current value.
				if (typed != _value) SetByUser(typed);
			}
			else
			{
				Value = _value;
			}
		}

		private void SetByUser(double value)
		{
			Value = value;
			AdjustValue?.Invoke(value);
		}
	}
}
