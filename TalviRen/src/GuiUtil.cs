using System;
using System.Reflection;
using System.Windows.Forms;
using ValleRa;


namespace TalviRen
{
    public class GuiUtil
    {
        /// <summary>
        /// Switches double buffering on for a control.  Useful for eliminating flickering.
        /// https://stackoverflow.com/a/2612025
        /// </summary>
        public static void SetControlDoubleBuffered(Control control)
        {
            // DoubleBuffered is a protected property, so it is set through reflection with
            // NonPublic binding.
            typeof(Control).InvokeMember(
                "DoubleBuffered",
                BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                null, control, new object[] {  true });
        }


        /// <summary>
        /// For a form to be hidden unless the application is shutting down, add a "Closing" event handler that calls this function.
        /// </summary>
        public static void HideUnlessShuttingDown(object sender, FormClosingEventArgs e)
        {
            var form = (sender as Form);

            if (form == null)
            {
                return;
            }

            // Only user closes are cancelled, so shutdown, Application.Exit and owner closing
            // still close the form.
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                form.Hide();
            }
        }


        /// <summary>
        /// Presents a form to the user, if it's not already being shown.
        /// If the form is minimized, restores it to its previous setting.
        /// </summary>
        public static void DisplayForm(Form form)
        {
            // Show does not restore a minimized form, so the state is reset first.
            if (form.WindowState == FormWindowState.Minimized)
            {
                form.WindowState = FormWindowState.Normal;
            }

            form.Show();
            form.BringToFront();
        }


        /// <summary>
        /// Controls how wide the grid in a PropertyGrid control displays the names of the properties.
        /// Leaves the other column wide enough for the values.
        /// </summary>
        public static void SetPropertyGridColumnWidth(PropertyGrid grid, int width)
        {
            if (grid == null) return;

            // gridView and MoveSplitterTo are non-public PropertyGrid internals; if either is not
            // found, the width stays unchanged and nothing throws.
            var field = grid.GetType().GetField("gridView", BindingFlags.Instance | BindingFlags.NonPublic);
            if (field == null) return;

            var gridView = field.GetValue(grid) as Control;
            if (gridView == null) return;

            var method = gridView.GetType().GetMethod("MoveSplitterTo", BindingFlags.Instance | BindingFlags.NonPublic);
            if (method == null) return;

            method.Invoke(gridView, new object[] { width });
        }


        public static void ErrorDialog(string message, string title)
        {
            MessageBox.Show(message, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }


        public static void ErrorDialog(string message)
        {
            ErrorDialog(message, "Error");
        }


        public static void ErrorDialog(Exception ex)
        {
            // For example "InvalidOperationException: text", with no stack trace.
            var msg = ex.GetType().Name + ": " + ex.Message;
            ErrorDialog(msg);
        }


        public static void MessageOnError(Action action)
        {
            try
            {
                action.Invoke();
            }
            catch (Exception ex)
            {
                // ToString adds the stack trace; the exception is not rethrown after the dialog.
                ErrorDialog(ex.ToString(), "Error");
            }
        }


        public static void BringWindowToFront(string titleSubstring)
        {
            if (!Platform.IsWindows) {
                return;
            }

            PInvoke.EnumWindows((hWnd, lParam) =>
            {
                // GetWindowText copies at most 1023 characters, so longer titles are matched on
                // their start only.
                var sb = new System.Text.StringBuilder(1024);
                PInvoke.GetWindowText(hWnd, sb, sb.Capacity);
                if (sb.ToString().ToLower().Contains(titleSubstring.ToLower()))
                {
                    // The window is restored before it takes the foreground, so a minimized match
                    // becomes visible.
                    PInvoke.ShowWindow(hWnd, PInvoke.ShowWindowCommands.Normal);
                    PInvoke.SetForegroundWindow(hWnd);
                    PInvoke.BringWindowToTop(hWnd);

                    // stop iterating
                    return false;
                }

                return true;
            }, IntPtr.Zero);
        }


        /// <summary>
        /// True if the point lies in the working area of some screen, each edge moved inward by its
        /// margin (a negative margin lets the point lie that far outside).
        /// </summary>
        public static bool IsOnScreen(int x, int y, int marginLeft, int marginTop, int marginRight, int marginBottom)
        {
            foreach (var screen in Screen.AllScreens)
            {
                var area = screen.WorkingArea;
                if (x >= area.Left + marginLeft && x < area.Right - marginRight && y >= area.Top + marginTop && y < area.Bottom - marginBottom)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>Moves the form the least distance that puts it inside the region (its top-left corner if it is larger).</summary>
        public static void MoveFormIntoRegion(Form form, System.Drawing.Rectangle region)
        {
            int x = Math.Max(region.Left, Math.Min(form.Left, region.Right - form.Width));
            int y = Math.Max(region.Top, Math.Min(form.Top, region.Bottom - form.Height));
            form.Location = new System.Drawing.Point(x, y);
        }

        // Brings forward if the thread owns the window
        public static void SetForegroundWindow(IntPtr hWnd)
        {
            if (!Platform.IsWindows) {
                return;
            }

            PInvoke.SetForegroundWindow(hWnd);
        }
    }
}
