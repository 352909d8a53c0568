/*
 * Adjusts a form's position while it is being dragged by intercepting WM_MOVING and rewriting the
 * proposed rectangle with the position SnappableForms.Moving returns. The instance attaches to the
 * form's window handle when the handle is created and detaches when it is destroyed. The form's
 * event subscriptions keep the instance reachable. Between messages it remembers how far the last
 * result shifted the window from the requested spot, so each later request is judged from where
 * the drag would be without that shift.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace TalviRen.Forms
{
    /// <summary>
    /// Makes a <see cref="Form"/> snap to borders of other forms. Snapping happens when its title bar is dragged.
    /// </summary>
    /// <remarks>
    /// Adapted from
    /// http://stackoverflow.com/questions/177335/using-a-nativewindow-to-detect-when-a-custom-form-is-being-dragged-by-the-user
    /// </remarks>
    public class SnappableForm : NativeWindow
    {
        private Form _form;

        public static void MakeSnappable(Form form)
        {
            new SnappableForm(form);
        }

        /// <summary>
        /// Difference between the unadjusted position and where the previous WM_MOVING actually
        /// placed the window.
        /// </summary>
        private int AccumulatedXOffset = 0;
        private int AccumulatedYOffset = 0;

        private SnappableForm(Form form)
        {
            _form = form;
            SnappableForms.Add(form);
            form.HandleCreated += Form_HandleCreated;
            form.HandleDestroyed += Form_HandleDestroyed;
        }

        private void Form_HandleCreated(object sender, EventArgs e)
        {
            AssignHandle(((Form)sender).Handle);
        }

        private void Form_HandleDestroyed(object sender, EventArgs e)
        {
            ReleaseHandle();
        }

        /// <summary>
        /// The structure of the Windows RECT type
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        /// <summary>
        /// Message processing callback
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_MOVING = 0x0216;

            if (m.Msg == WM_MOVING)
            {
                // LParam points to the proposed window rectangle; it is read here and written back
                // below.
                RECT rect = (RECT)Marshal.PtrToStructure(m.LParam, typeof(RECT));

                int left, right, top, bottom;

                left = rect.Left + AccumulatedXOffset;
                right = rect.Right + AccumulatedXOffset;
                top = rect.Top + AccumulatedYOffset;
                bottom = rect.Bottom + AccumulatedYOffset;

                int leftResult, topResult;

                SnappableForms.Moving(_form, 
                    left, right, top, bottom,
                    out leftResult, out topResult);

                // For example, a requested left of 100 that was placed at 90 stores 10, which is
                // added back on the next message.
                AccumulatedXOffset = left - leftResult;
                AccumulatedYOffset = top - topResult;

                // Width and height are preserved; only the origin moves to the returned position.
                rect.Right = leftResult + (rect.Right - rect.Left);
                rect.Left = leftResult;

                rect.Bottom = topResult + (rect.Bottom - rect.Top);
                rect.Top = topResult;

                // Writing back through LParam is how the new position takes effect once the
                // message continues down the window procedure chain.
                Marshal.StructureToPtr(rect, m.LParam, true);
            }

            // Pass message on to the next wnd proc
            base.WndProc(ref m);
        }
    }
}
