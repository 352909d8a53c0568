using System.Drawing;
using System.Windows.Forms;

namespace AltaNix.Controls.CustomTabControl
{
	/// <summary>
	/// A tab control that draws its own tabs in the colours of its DisplayStyleProvider, so that
	/// it follows the dark theme (the system tab control ignores BackColor).
	/// </summary>
	public class CustomTabControl : TabControl
	{
		public CustomTabControl()
		{
			DisplayStyleProvider = new TabStyleProvider(this);
			DrawMode = TabDrawMode.OwnerDrawFixed;
		}

		public TabStyleProvider DisplayStyleProvider { get; private set; }

		protected override void OnDrawItem(DrawItemEventArgs e)
		{
			var page = TabPages[e.Index];
			var style = DisplayStyleProvider;
			bool isSelected = e.Index == SelectedIndex;
			var bounds = GetTabRect(e.Index);

			using (var back = new SolidBrush(isSelected ? page.BackColor : Parent?.BackColor ?? BackColor))
			using (var border = new Pen(isSelected ? style.BorderColorSelected : style.BorderColor))
			{
				e.Graphics.FillRectangle(back, bounds);
				e.Graphics.DrawRectangle(border, bounds.X, bounds.Y, bounds.Width - 1, bounds.Height - 1);
			}
			var textColor = !Enabled ? style.TextColorDisabled : isSelected ? style.TextColorSelected : style.TextColor;
			TextRenderer.DrawText(e.Graphics, page.Text, Font, bounds, textColor,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.SingleLine);
		}
	}

	/// <summary>
	/// The colours and spacing of a CustomTabControl's tabs. Padding sets the control's tab
	/// padding; the other values are read when the tabs are drawn.
	/// </summary>
	public class TabStyleProvider
	{
		private readonly CustomTabControl _tabControl;

		public TabStyleProvider(CustomTabControl tabControl)
		{
			_tabControl = tabControl;
		}

		public Color BorderColor { get; set; } = SystemColors.ControlDark;
		public Color BorderColorHot { get; set; } = SystemColors.ControlDark;
		public Color BorderColorSelected { get; set; } = SystemColors.ControlDark;
		public Color CloserColor { get; set; } = Color.DarkGray;
		public bool FocusTrack { get; set; }
		public bool HotTrack { get; set; }
		public ContentAlignment ImageAlign { get; set; } = ContentAlignment.MiddleLeft;
		public float Opacity { get; set; } = 1F;
		public int Overlap { get; set; }
		public int Radius { get; set; }
		public bool ShowTabCloser { get; set; }
		public Color TextColor { get; set; } = SystemColors.ControlText;
		public Color TextColorDisabled { get; set; } = SystemColors.ControlDark;
		public Color TextColorSelected { get; set; } = SystemColors.ControlText;

		public Point Padding
		{
			get { return _tabControl.Padding; }
			set { _tabControl.Padding = value; }
		}
	}
}
