using System;
using System.Drawing;
using System.Windows.Forms;

namespace AltaNix.Controls
{
	/// <summary>
	/// A button with a drop-down arrow that opens its Menu just below it. Without a Menu it is a
	/// plain button.
	/// </summary>
	public class ucMenuButton : Button
	{
		public ContextMenuStrip Menu { get; set; }

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (Menu != null)
			{
				Menu.Show(this, new Point(0, Height));
			}
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint(pevent);
			if (Menu == null) return;

			int arrowX = ClientRectangle.Width - 14;
			int arrowY = ClientRectangle.Height / 2 - 1;
			var arrow = new[] { new Point(arrowX, arrowY), new Point(arrowX + 7, arrowY), new Point(arrowX + 3, arrowY + 4) };
			using (var brush = new SolidBrush(Enabled ? ForeColor : SystemColors.ControlDark))
			{
				pevent.Graphics.FillPolygon(brush, arrow);
			}
		}
	}
}
