/*
 * A TabControl whose tab headers are hidden so that pages are switched from code, with keyboard
 * page switching blocked.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    public class ucWizardPages : TabControl
    {
        public ucWizardPages()
        {
            if (!DesignMode && !Platform.IsWindows)
            {
                Appearance = TabAppearance.FlatButtons;
                ItemSize = new Size(0, 1);
                SizeMode = TabSizeMode.Fixed;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // Sets hwnd hidden too. It's needed to hide a TabControl tab header,
            // because ItemSize parameter does incorrect work.
            const int TCM_ADJUSTRECT = 0x1328;
            // Answering TCM_ADJUSTRECT without the base handler keeps header space from being
            // reserved. Design mode still uses the base handler, so the tabs stay editable.
            if (m.Msg != TCM_ADJUSTRECT || DesignMode)
                base.WndProc(ref m);
            else
                m.Result = new IntPtr(1);
        }

        protected override void OnKeyDown(KeyEventArgs ke)
        {
            // Swallowing Ctrl+Tab and Ctrl+PageDown/PageUp stops users from switching pages by
            // keyboard.
            if (ke.Control && ke.KeyCode == Keys.Tab)
                return;
            if (ke.Control && (ke.KeyCode == Keys.Next || ke.KeyCode == Keys.Prior))
                return;
            base.OnKeyDown(ke);
        }
    }
}
