using System.Windows.Forms;

namespace TalviRen.Forms
{
    /// <summary>
    /// A window that is made once and shown again and again: when the user closes it, it is only
    /// hidden, and Show brings it back to the front (restored if minimised).
    /// </summary>
    public class SingleInstanceForm : Form
    {
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        public new void Show()
        {
            if (WindowState == FormWindowState.Minimized) WindowState = FormWindowState.Normal;
            base.Show();
            BringToFront();
        }
    }
}
