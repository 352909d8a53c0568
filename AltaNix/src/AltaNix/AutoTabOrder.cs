using System.Linq;
using System.Windows.Forms;

namespace AltaNix
{
    /// <example>
    /// Sets TabIndex from left to right, top to bottom, and even into children.
    /// 
    /// private void Form1_Load(object sender, EventArgs e)
    /// {
    ///     AutoTabOrder.Apply(this);
    /// } 
    /// </example>
    public class AutoTabOrder
    {
        /// <summary>
        /// Automatically sets TabIndex for all controls in a parent (including children) based on
        /// reader order (left-right, top-bottom).
        /// </summary>
        /// <param name="parent">Parent whose children should be processed.</param>
        /// <param name="closeEnoughYFactor">How close should items be determine to have the same Top position?</param>
        public static void Apply(Control parent, int closeEnoughYFactor = 7)
        {
            // Gaps of 10 leave room to insert controls between existing ones by hand.
            var tabIndexStep = 10;

            // Convert all children into new wrapper objects so we can normalize data
            var childInfos = parent.Controls.OfType<Control>()
                .Select(c => new ControlInfo(c))
                .OrderBy(ci => ci.Top)
                .ThenBy(ci => ci.Left)
                .ToList();

            // Normalize Top values to the first item in "close enough" sets
            var baselineTop = -9999;
            foreach (var ctl in childInfos)
            {
                // Tops within closeEnoughYFactor of the row's first control count as one row, so
                // slightly offset controls order left to right; e.g. factor 7, tops 10, 15, 20
                // give rows 10, 10, 20.
                if (ctl.Top > baselineTop + closeEnoughYFactor)
                    baselineTop = ctl.Top;
                else
                    ctl.Top = baselineTop;                
            }

            // Re-sort controls and assign TabIndex
            // item.TabIndex cannot be used when looping through Controls --- the enumerator references a mangled sequence after assigning TabIndex!
            childInfos = childInfos.OrderBy(ci => ci.Top).ThenBy(ci => ci.Left).ToList();
            var nextTabIndex = 0;
            foreach (var item in childInfos)
            {
                var ctl = item.Control;
                // Indices restart at 0 in each container; TabIndex is relative to its own parent.
                ctl.TabIndex = nextTabIndex;
                nextTabIndex += tabIndexStep;

                // Recurse into children
                if (ctl.HasChildren)
                    Apply(ctl, closeEnoughYFactor);
            }

        }

        /// <summary>
        /// Wraps a Control with additional state used just for acceleration/sorting; we don't want to
        /// adjust the actual positions of the controls until after sorting!
        /// </summary>
        class ControlInfo
        {
            public int Top;
            public int Left;
            public Control Control;

            public ControlInfo(Control c)
            {
                Control = c;
                Top = c.Top;
                Left = c.Left;
            }
        }
    }
}
