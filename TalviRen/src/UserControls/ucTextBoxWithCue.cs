/*
 * Makes a TextBox show a cue string in CueTextColor while it holds no text of its own, using the
 * Text property itself as the display. IsShowingDefaultText records whether the current Text is
 * the cue. Getting focus clears the cue before typing, and losing focus puts it back if the box is
 * empty.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace TalviRen.UserControls
{
    public class ucTextBoxWithCue : TextBox
    {
        private string _defaultText = "";
        private Color _cueTextColor = Color.Gray;

        public ucTextBoxWithCue()
        {
            GotFocus += this_GotFocus;
            LostFocus += this_LostFocus;

            // CueText is still empty here, so the empty Text counts as the cue and the flag starts
            // true.
            ShowDefaultTextIfNeeded();
        }

        public bool IsShowingDefaultText { get; private set; }

        public string CueText
        {
            get
            {
                return _defaultText;
            }
            set
            {
                _defaultText = value;
                ShowDefaultTextIfNeeded();
            }
        }

        public bool SelectAllTextWhenFocused
        {
            get;
            set;
        }

        public Color CueTextColor
        {
            get
            {
                return _cueTextColor;
            }
            set
            {
                _cueTextColor = value;
                ShowDefaultTextIfNeeded();
            }
        }

        private void ShowDefaultTextIfNeeded()
        {
            // Text equal to the cue is treated as empty, so typing exactly the cue string reads as
            // no input.
            if (Text == "" || Text == CueText)
            {
                Text = CueText;
                ForeColor = _cueTextColor;
                IsShowingDefaultText = true;
            }
            else
            {
                // The colour is reset only when leaving cue mode, so a ForeColor set by code is
                // otherwise kept.
                if (IsShowingDefaultText)
                {
                    ResetForeColor();
                }
                IsShowingDefaultText = false;
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);

            // Text set by code while the hint is on display and the box has no focus.
            if (IsShowingDefaultText && !Focused && Text != CueText)
            {
                // This takes the else branch, which clears the flag and restores the normal
                // colour.
                ShowDefaultTextIfNeeded();
            }
        }

        private void this_LostFocus(object sender, EventArgs e)
        {
            ShowDefaultTextIfNeeded();
        }

        private void this_GotFocus(object sender, EventArgs e)
        {
            if (Text == CueText)
            {
                Text = "";
                IsShowingDefaultText = false;

                if (SelectAllTextWhenFocused)
                {
                    SelectAll();
                }
            }

            // Runs on every focus, so typed text is never shown in the cue colour.
            ResetForeColor();
        }
    }
}
