/*
 * Turns a label into a clickable header that shows or hides another control. A ▾ or ▸ arrow at the
 * start of the label text is kept in step with the control's visibility through its VisibleChanged
 * event.
 */
using System;
using System.Windows.Forms;

namespace AltaNix {
    public class ExpandablePanel {
        public static void MakeExpandablePanel(Label panelHeading, Control controlToShowHide) {
            UpdateArrow(panelHeading, controlToShowHide);
            controlToShowHide.VisibleChanged += (sender, e) => {
                UpdateArrow(panelHeading, controlToShowHide);
            };
            panelHeading.Click += (sender, e) => {
                controlToShowHide.Visible = !controlToShowHide.Visible;
            };
        }

        public static void UpdateArrow(Label panelHeading, Control controlToShowHide) {
            const char EXPANDED_ARROW_CHAR = '▾';
            const char COLLAPSED_ARROW_CHAR = '▸';
            var arrowChar = EXPANDED_ARROW_CHAR;
            if (! controlToShowHide.Visible) {
                arrowChar = COLLAPSED_ARROW_CHAR;
            }
            string updatedText = panelHeading.Text;
            // Any leading arrows are stripped first so repeated updates leave exactly one, e.g.
            // "▸Details" becomes "▾Details" when the control is shown.
            updatedText = arrowChar + updatedText.TrimStart( EXPANDED_ARROW_CHAR, COLLAPSED_ARROW_CHAR );
            panelHeading.Text = updatedText;
        }
    }
}
