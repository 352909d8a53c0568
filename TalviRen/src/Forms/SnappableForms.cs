using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TalviRen.Forms
{
    /// <summary>
    /// The forms made snappable. A form being dragged snaps its edges to the edges of the other
    /// visible ones when they come within SnapDistance pixels.
    /// </summary>
    public static class SnappableForms
    {
        public static int SnapDistance = 10;

        static readonly List<Form> _forms = new List<Form>();

        public static void Add(Form form)
        {
            _forms.Add(form);
            form.Disposed += (s, e) => _forms.Remove(form);
        }

        /// <summary>
        /// Takes the proposed screen edges of the moving form and gives the left and top it snaps to.
        /// </summary>
        public static void Moving(Form form, int left, int right, int top, int bottom, out int leftResult, out int topResult)
        {
            leftResult = left;
            topResult = top;
            int bestX = SnapDistance + 1, bestY = SnapDistance + 1;
            foreach (Form other in _forms)
            {
                if (other == form || !other.Visible)
                    continue;
                var b = other.Bounds;
                bool overlapsY = top <= b.Bottom && bottom >= b.Top;
                bool overlapsX = left <= b.Right && right >= b.Left;
                if (overlapsY)
                {
                    foreach (int edge in new[] { b.Left, b.Right })
                    {
                        Snap(edge - left, ref bestX, ref leftResult, left);
                        Snap(edge - right, ref bestX, ref leftResult, left);
                    }
                }
                if (overlapsX)
                {
                    foreach (int edge in new[] { b.Top, b.Bottom })
                    {
                        Snap(edge - top, ref bestY, ref topResult, top);
                        Snap(edge - bottom, ref bestY, ref topResult, top);
                    }
                }
            }
        }

        static void Snap(int shift, ref int best, ref int result, int proposed)
        {
            if (Math.Abs(shift) < best)
            {
                best = Math.Abs(shift);
                result = proposed + shift;
            }
        }
    }
}
