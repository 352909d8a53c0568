using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace AltaNix
{
	/// <summary>
	/// Window placement and other small helpers of the programs' forms.
	/// </summary>
	public class GuiUtil
	{
		/// <summary>
		/// Gives every form that sets no icon of its own the icon of the running program.
		/// </summary>
		public static void SetDefaultFormIcon()
		{
			try
			{
				var icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
				var field = typeof(Form).GetField("defaultIcon", BindingFlags.NonPublic | BindingFlags.Static);
				if (icon != null && field != null) field.SetValue(null, icon);
			}
			catch (Exception)
			{
				// No icon to be had: the forms keep the framework's default.
			}
		}

		/// <summary>
		/// Places a form that is about to be shown over the middle of its parent.
		/// </summary>
		public static void CenterFormOnParent(Form form, Form parent)
		{
			form.StartPosition = FormStartPosition.Manual;
			form.Location = new Point(
				parent.Left + (parent.Width - form.Width) / 2,
				parent.Top + (parent.Height - form.Height) / 2);
			MoveFormIntoRegion(form, Screen.FromControl(parent).WorkingArea);
		}

		/// <summary>
		/// Places a form that is about to be shown just below the control, left edges aligned.
		/// </summary>
		public static void AlignFormWithControl(Form form, Control control)
		{
			var screenPoint = control.PointToScreen(new Point(0, control.Height));
			form.StartPosition = FormStartPosition.Manual;
			form.Location = screenPoint;
			MoveFormIntoRegion(form, Screen.FromPoint(screenPoint).WorkingArea);
		}

		/// <summary>
		/// Moves the form the least distance that puts it inside the region (its top-left corner
		/// wins where the form is larger than the region).
		/// </summary>
		public static void MoveFormIntoRegion(Form form, Rectangle region)
		{
			int x = Math.Max(region.Left, Math.Min(form.Left, region.Right - form.Width));
			int y = Math.Max(region.Top, Math.Min(form.Top, region.Bottom - form.Height));
			form.Location = new Point(x, y);
		}

		/// <summary>
		/// True when the point lies on the working area of some screen, each edge of that area
		/// shifted by its margin (added to the edge's coordinate).
		/// </summary>
		public static bool IsOnScreen(int x, int y, int leftMargin, int rightMargin, int topMargin, int bottomMargin)
		{
			foreach (var screen in Screen.AllScreens)
			{
				var area = screen.WorkingArea;
				if (x >= area.Left + leftMargin && x <= area.Right + rightMargin
					&& y >= area.Top + topMargin && y <= area.Bottom + bottomMargin)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Shows or hides the table row that holds the control, with every control in that row.
		/// </summary>
		public static void SetRowVisibility(TableLayoutPanel table, Control controlInRow, bool isVisible)
		{
			int row = table.GetRow(controlInRow);
			foreach (Control control in table.Controls)
			{
				if (table.GetRow(control) == row) control.Visible = isVisible;
			}
		}
	}
}
