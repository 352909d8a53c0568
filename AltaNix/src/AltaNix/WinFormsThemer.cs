/*
 * Gives forms and their controls one dark palette. ApplyTheme walks a control tree, including
 * child controls, tool strip items, drop-downs and context menus, and colours each control by its
 * type. Themed forms are kept in a static set until they close, and ApplyThemeIfOtherFormsThemed
 * asks that set whether a new window should follow. DarkColorTable passes the same palette to the
 * tool strip renderers.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AltaNix
{
	/// <summary>
	/// Applies the dark theme of the programs to forms, controls and menus.
	/// </summary>
	public static class WinFormsThemer
	{
		/// <summary>
		/// These are mutable static fields. ApplyTheme copies them into each control when it runs,
		/// so changing one later leaves controls already themed as they were. DarkColorTable reads
		/// them on every get.
		/// </summary>
		public static Color BackColor = Color.FromArgb(45, 45, 48);
		public static Color InputBackColor = Color.FromArgb(30, 30, 30);
		public static Color ForeColor = Color.FromArgb(220, 220, 220);
		public static Color BorderColor = Color.FromArgb(90, 90, 95);
		public static Color HighlightColor = Color.FromArgb(62, 62, 66);

		private static readonly HashSet<Form> _themedForms = new HashSet<Form>();

		public static bool IsThemed(Form form)
		{
			return _themedForms.Contains(form);
		}

		/// <summary>
		/// Themes the control and everything inside it. Forms are remembered, so that windows
		/// opened later can follow them (ApplyThemeIfOtherFormsThemed).
		/// </summary>
		public static void ApplyTheme(Control control)
		{
			if (control == null) return;
			var form = control as Form;
			// HashSet.Add returns false for a form already in the set, so theming the same form
			// again attaches no second pair of handlers.
			if (form != null && _themedForms.Add(form))
			{
				// Removing the form on close stops a closed form from counting in IsThemed.
				form.FormClosed += (s, e) => _themedForms.Remove(form);
				// The form's ControlAdded event fires only for controls added directly to the
				// form. Controls added later to a panel inside it are not themed by this handler.
				form.ControlAdded += (s, e) => ApplyTheme(e.Control);
			}

			control.ForeColor = ForeColor;
			// Text, list, up-down, tree and grid controls get the darker InputBackColor. Every
			// other control, the form included, gets BackColor.
			control.BackColor = (control is TextBoxBase || control is ListControl || control is UpDownBase || control is ListView || control is TreeView || control is DataGridView)
				? InputBackColor : BackColor;

			var toolStrip = control as ToolStrip;
			if (toolStrip != null)
			{
				toolStrip.Renderer = new ToolStripProfessionalRenderer(new DarkColorTable());
				// Tool strip items are not Controls, so they go through the ToolStripItem
				// overload.
				foreach (ToolStripItem item in toolStrip.Items) ApplyTheme(item);
			}
			var button = control as ButtonBase;
			// Buttons with FlatStyle.System are left as they are. FlatAppearance only shows in the
			// Flat style.
			if (button != null && button.FlatStyle != FlatStyle.System)
			{
				button.FlatStyle = FlatStyle.Flat;
				button.FlatAppearance.BorderColor = BorderColor;
			}
			var listView = control as ListView;
			if (listView != null && !listView.OwnerDraw)
			{
				ListViewThemeHelper.ApplyColorToHeader(listView, ForeColor, BackColor);
			}
			var grid = control as DataGridView;
			if (grid != null)
			{
				grid.BackgroundColor = BackColor;
				grid.GridColor = BorderColor;
				grid.DefaultCellStyle.BackColor = InputBackColor;
				grid.DefaultCellStyle.ForeColor = ForeColor;
				grid.ColumnHeadersDefaultCellStyle.BackColor = BackColor;
				grid.ColumnHeadersDefaultCellStyle.ForeColor = ForeColor;
				// If header visual styles stay on, the grid ignores the header cell colours set
				// just above.
				grid.EnableHeadersVisualStyles = false;
			}
			var tabs = control as Controls.CustomTabControl.CustomTabControl;
			if (tabs != null)
			{
				tabs.DisplayStyleProvider.TextColor = ForeColor;
				tabs.DisplayStyleProvider.TextColorSelected = ForeColor;
				tabs.DisplayStyleProvider.BorderColor = BorderColor;
			}
			// A context menu is not in Controls, so the recursion below would never reach it.
			if (control.ContextMenuStrip != null) ApplyTheme(control.ContextMenuStrip);

			foreach (Control child in control.Controls)
			{
				ApplyTheme(child);
			}
		}

		private static void ApplyTheme(ToolStripItem item)
		{
			item.ForeColor = ForeColor;
			item.BackColor = BackColor;
			var menuItem = item as ToolStripDropDownItem;
			if (menuItem != null && menuItem.HasDropDownItems)
			{
				// A drop-down is itself a ToolStrip, so it returns to the Control overload. That
				// gives it the dark renderer and themes its items, reaching sub-menus at any
				// depth.
				ApplyTheme(menuItem.DropDown);
			}
		}

		/// <summary>
		/// Themes the form only when another open form is themed, so that a library window
		/// matches the program that opened it.
		/// </summary>
		public static void ApplyThemeIfOtherFormsThemed(Form form)
		{
			foreach (Form other in Application.OpenForms)
			{
				// The form itself is skipped, so it is themed only when some other open, themed
				// form is present.
				if (other != form && IsThemed(other))
				{
					ApplyTheme(form);
					return;
				}
			}
		}

		/// <summary>
		/// Themes the form and every form it owns.
		/// </summary>
		public static void ApplyThemeToAllForms(this Form form)
		{
			ApplyTheme(form);
			// Only directly owned forms are reached. Forms those forms own are not, since
			// ApplyTheme does not walk OwnedForms.
			foreach (Form owned in form.OwnedForms)
			{
				ApplyTheme(owned);
			}
		}

		private class DarkColorTable : ProfessionalColorTable
		{
			public override Color ToolStripDropDownBackground { get { return BackColor; } }
			public override Color ImageMarginGradientBegin { get { return BackColor; } }
			public override Color ImageMarginGradientMiddle { get { return BackColor; } }
			public override Color ImageMarginGradientEnd { get { return BackColor; } }
			public override Color MenuBorder { get { return BorderColor; } }
			public override Color MenuItemBorder { get { return BorderColor; } }
			public override Color MenuItemSelected { get { return HighlightColor; } }
			public override Color MenuItemSelectedGradientBegin { get { return HighlightColor; } }
			public override Color MenuItemSelectedGradientEnd { get { return HighlightColor; } }
			public override Color MenuItemPressedGradientBegin { get { return HighlightColor; } }
			public override Color MenuItemPressedGradientEnd { get { return HighlightColor; } }
			public override Color MenuStripGradientBegin { get { return BackColor; } }
			public override Color MenuStripGradientEnd { get { return BackColor; } }
			public override Color ToolStripBorder { get { return BorderColor; } }
			public override Color ToolStripGradientBegin { get { return BackColor; } }
			public override Color ToolStripGradientMiddle { get { return BackColor; } }
			public override Color ToolStripGradientEnd { get { return BackColor; } }
			public override Color SeparatorDark { get { return BorderColor; } }
			public override Color SeparatorLight { get { return BackColor; } }
		}
	}
}
