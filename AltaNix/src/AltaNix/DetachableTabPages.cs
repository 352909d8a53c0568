/*
 * Adds a right-click menu to a TabControl's tab headers for moving a tab one place left or right,
 * or for popping it out into its own window. A right-click on a header stores that page, and each
 * menu action then works on the stored page. Detaching moves the page into a header-less
 * TabControl on a new form. When that form closes, the page goes back after the rightmost
 * surviving page that came before it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;

namespace AltaNix
{
	public class DetachableTabPages
	{
		public static DetachableTabPages Apply(TabControl tabControl)
		{
			return new DetachableTabPages(tabControl);
		}

		TabControl _tabControl;
		/// <summary>
		/// Set by the last right-click that hit a header, and kept after the menu closes.
		/// </summary>
		TabPage _rightClickedTab = null;
		ContextMenuStrip contextMenu;

		public DetachableTabPages(TabControl tabControl)
		{
			_tabControl = tabControl;
			tabControl.MouseDown += TabControl_MouseDown;


			// allocate the context menu
			contextMenu = new ContextMenuStrip();

			ToolStripItem detach = contextMenu.Items.Add("&Detach");
			detach.Click += Detach_Click;

			ToolStripItem left = contextMenu.Items.Add("Move &left");
			left.Click += MoveLeft_Click;

			ToolStripItem right = contextMenu.Items.Add("Move &right");
			right.Click += MoveRight_Click;
		}

		private void MoveLeft_Click(object sender, EventArgs e)
		{
			MoveSelectedTab(-1);
		}

		private void MoveRight_Click(object sender, EventArgs e)
		{
			MoveSelectedTab(+1);
		}

		private void Detach_Click(object sender, EventArgs e)
		{
			DetachSelectedTab();
		}

		private void TabControl_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				// With one tab or none, no menu is shown, so the last tab can't be moved or
				// detached.
				if (_tabControl.TabCount <= 1)
					return;

				for (int i = 0; i < _tabControl.TabCount; i++)
				{
					if (_tabControl.GetTabRect(i).Contains(e.Location))
					{
						_rightClickedTab = _tabControl.TabPages[i];
						contextMenu.Show(_tabControl, e.Location);
						Trace.WriteLine(string.Format("Tab {0}, {1}", i, _tabControl.TabPages[i].Text));
					}

				}
			}

		}

		private void DetachSelectedTab()
		{
			if (_rightClickedTab == null)
				return;

			// figure out where to insert the detached tab when we're done with it
			//
			List< WeakReference > priorTabPages = new List<WeakReference>();
			// Records the pages to the left of the detached one as weak references, so the closure
			// does not keep discarded pages alive.
			for (int i = 0; i < _tabControl.TabCount; i++)
			{
				TabPage tp = _tabControl.TabPages[i];

				if (tp == _rightClickedTab)
					break;

				priorTabPages.Add(new WeakReference(tp));
			}

			// allocate a window to hold the control
			var detachedTab = new DetachedTabForm();
			detachedTab.Text = _rightClickedTab.Text;
			detachedTab.ClientSize = _tabControl.Size;

			// find where the mouse is
			detachedTab.StartPosition = FormStartPosition.Manual;
			detachedTab.Location = Cursor.Position;

			// transplant the tab
			var tc = new TabControl();
			HideTabHeader(tc);			
			
			tc.Dock = DockStyle.Fill;				
			tc.TabPages.Add(_rightClickedTab);
						
			detachedTab.Controls.Add(tc);

			// when done, close 
			detachedTab.FormClosing += (sender1, e1) =>
			{
				// Starting at -1 puts the page at index 0 when no recorded page is still in the
				// control. Example: with A, B, C and C detached, if B is then removed, A at index
				// 0 gives insert position 1.
				int index = -1;
				foreach (WeakReference wr in priorTabPages)
				{
					TabPage candidate = wr.Target as TabPage;

					if (candidate != null)
						index = Math.Max(index, _tabControl.TabPages.IndexOf(candidate));
				}

				_tabControl.TabPages.Insert(index+1, tc.SelectedTab);
			};

			detachedTab.Show();
		}

		private void HideTabHeader(TabControl tc)
		{
			tc.Appearance = TabAppearance.FlatButtons;
			// A fixed item size of 0 by 1 flattens the header strip, so the lone page fills the
			// form.
			tc.ItemSize = new System.Drawing.Size(0, 1);
			tc.SizeMode = TabSizeMode.Fixed;
		}

		private void MoveSelectedTab(int delta)
		{
			if (_rightClickedTab == null)
				return;

			TabPage c = _rightClickedTab;
			int i = _tabControl.TabPages.IndexOf(c);

			if (i < 0)
				return;

			int n = i + delta;
			if (n < 0)
				return;

			if (n >= _tabControl.TabPages.Count)
				return;

			// Remove and Insert can shift the selection, so the earlier selection is restored
			// afterwards.
			TabPage prevSelection = _tabControl.SelectedTab;
			_tabControl.TabPages.Remove(c);
			_tabControl.TabPages.Insert(n, c);
			_tabControl.SelectedTab = prevSelection;

		}

	}
}
