using System.Drawing;
using System.Windows.Forms;

namespace AltaNix.Controls
{
	/// <summary>
	/// A note that pops up below a control and stays until it is clicked or closed (Close).
	/// </summary>
	public class PopupControl : ToolStripDropDown
	{
		public static PopupControl Show(Control control, string text)
		{
			var popup = new PopupControl { AutoClose = false };
			var label = new ToolStripLabel(text) { ForeColor = Color.Black, BackColor = Color.LightYellow };
			popup.Items.Add(label);
			label.Click += (s, e) => popup.Close();
			popup.Show(control, new Point(0, control.Height));
			return popup;
		}
	}
}
