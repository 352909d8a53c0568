/*
 * A TextBox that shows a gray placeholder when empty by writing the cue into Text itself. Gaining
 * focus clears the cue and restores the normal text color. Losing focus puts the cue back if the
 * box is empty.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    public class ucTextBoxWithCue : System.Windows.Forms.TextBox
    {

        public ucTextBoxWithCue()
        {
            this.GotFocus += this_GotFocus;
            this.LostFocus += this_LostFocus;

            // Field initializers have already run, so the cue is "" here; an empty box counts as
            // showing the cue.
            ShowDefaultTextIfNeeded();
        }
        public bool IsShowingDefaultText { get; private set; }
        public string CueText
        {
            get { return _defaultText; }
            set
            {
                _defaultText = value;
                ShowDefaultTextIfNeeded(); // refresh to reflect changes
            }
        }

        public bool SelectAllTextWhenFocused { get; set; }

        private string _defaultText = "";

        private Color _cueTextColor = Color.Gray;
        public Color CueTextColor
        {
            get { return _cueTextColor; }
            set
            {
                _cueTextColor = value;
                ShowDefaultTextIfNeeded(); // refresh to reflect changes
            }
        }

        private void ShowDefaultTextIfNeeded()
        {
            // Text equal to the cue counts as showing the cue.
            if (this.Text == "" || this.Text == this.CueText)
            {
                this.Text = this.CueText;
                this.ForeColor = _cueTextColor;
                IsShowingDefaultText = true;
            }
            else
            {
                IsShowingDefaultText = false;
            }
        }

        private void this_LostFocus(object sender, EventArgs e)
        {
            ShowDefaultTextIfNeeded(); // show if there is no text
        }

        private void this_GotFocus(object sender, EventArgs e)
        {
            // Only the cue is cleared; text typed by the user stays.
            if (this.Text == this.CueText)
            {
                this.Text = "";
                IsShowingDefaultText = false;
                // SelectAll runs right after Text is set to "", inside the cue check.
                if (SelectAllTextWhenFocused)
                    this.SelectAll();
            }
            // The color reset runs on every focus gain, so text is typed in the inherited color
            // rather than CueTextColor.
            this.ResetForeColor();
        }
    }
}
