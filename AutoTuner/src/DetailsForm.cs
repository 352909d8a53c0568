using System.Drawing;
using System.Windows.Forms;

namespace AutoTuner
{
	/// <summary>The live status of both axes as text; closing only hides it, so it can be shown again.</summary>
	public class DetailsForm : Form
	{
		private readonly TextBox _textBox = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9) };

		public DetailsForm()
		{
			Text = "Mount details";
			ClientSize = new Size(360, 260);
			Controls.Add(_textBox);
			FormClosing += (s, e) => {
				if (e.CloseReason == CloseReason.UserClosing) {
					e.Cancel = true;
					Hide();
				}
			};
		}

		public void SetText(string text)
		{
			if (_textBox.Text != text) _textBox.Text = text;
		}
	}
}
