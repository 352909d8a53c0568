/*
 * Makes a ListView owner-drawn so its column headers are painted in chosen colors, while items
 * keep default drawing. Each header gets a filled background, a divider on its left edge after the
 * first column, and text aligned to the column's TextAlign.
 */
using System.Drawing;
using System.Windows.Forms;

namespace AltaNix
{
	public class ListViewThemeHelper
	{
		public static void ApplyColorToHeader(ListView listView, Color foreColor, Color backColor)
		{
			listView.OwnerDraw = true;
			listView.DrawColumnHeader += (sender, e) => DrawHeader(sender, e, foreColor, backColor);
			listView.DrawItem += DrawBody;
		}

		private static void DrawHeader(object sender, DrawListViewColumnHeaderEventArgs e, Color foreColor, Color backColor)
		{
			using (var backBrush = new SolidBrush(backColor))
			{
				e.Graphics.FillRectangle(backBrush, e.Bounds);
			}

			if(e.ColumnIndex > 0) // first column doesn't need a divider 
			{
				using (var pen = new Pen(foreColor))
					e.Graphics.DrawLine(pen, e.Bounds.X, e.Bounds.Top, e.Bounds.X, e.Bounds.Bottom);					
			}

			using (var foreBrush = new SolidBrush(foreColor))
			{
				var format = GetStringFormat(e.Header.TextAlign);
				var bounds = e.Bounds;
				bounds.X += 4; // similar to Windows, push the text in slightly
				e.Graphics.DrawString(e.Header.Text, e.Font, foreBrush, bounds, format);
			}
		}
		private static void DrawBody(object sender, DrawListViewItemEventArgs e)
		{
			// Owner drawing covers the whole control, so items must ask for default drawing or
			// they would be left unpainted.
			e.DrawDefault = true;
		}

		/// <summary>
		/// Maps column alignment to StringFormat: Right becomes Far, Center becomes Center, and
		/// anything else becomes Near. Text is always centered vertically.
		/// </summary>
		private static StringFormat GetStringFormat(HorizontalAlignment ha)
		{
			StringAlignment a;
			switch (ha)
			{
				case HorizontalAlignment.Right:
					a = StringAlignment.Far;
					break;
				case HorizontalAlignment.Center:
					a = StringAlignment.Center;
					break;
				default:
					a = StringAlignment.Near;
					break;
			}

			return new StringFormat
			{
				Alignment = a,
				LineAlignment = StringAlignment.Center
			};
		}

	}
}
