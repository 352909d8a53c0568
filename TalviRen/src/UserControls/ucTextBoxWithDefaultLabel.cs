using System;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    /// <summary>
    /// TextBox derived class, also indicates a default value.
    /// </summary>
    public class ucTextBoxWithDefaultLabel : TextBox
    {
        /// <summary>
        /// The _default text
        /// </summary>
        private string _defaultText = "";

        /// <summary>
        /// The _default text color
        /// </summary>
        private System.Drawing.Color _defaultTextColor = System.Drawing.Color.Gray;

        /// <summary>
        /// Initializes a new instance of the <see cref="ucTextBoxWithDefaultLabel"/> class.
        /// </summary>
        public ucTextBoxWithDefaultLabel()
        {
            // Focus events swap the placeholder in and out: it is cleared on entry and put back on
            // exit if the box is empty.
            this.GotFocus += new EventHandler(this_GotFocus);
            this.LostFocus += new EventHandler(this_LostFocus);
            // Shows the placeholder at construction; the default placeholder is empty, so nothing
            // visible appears until DefaultText is set.
            ShowDefaultTextIfNeeded();
        }

        /// <summary>
        /// Gets or sets the default text - what gets shown when this textbox is constructed or pressed with no other input.
        /// </summary>
        /// <value>
        /// The default text.
        /// </value>
        public string DefaultText
        {
            get { return _defaultText; }
            set 
            { 
                _defaultText = value;
                // Setting the text again refreshes the display when the box is empty or already
                // shows the old placeholder.
                ShowDefaultTextIfNeeded();
            }
        }

        /// <summary>
        /// Gets or sets the color of the text in the textbox when it contains the default text.
        /// </summary>
        /// <value>
        /// The color of the default text.
        /// </value>
        public System.Drawing.Color DefaultTextColor
        {
            get { return _defaultTextColor; }
            set 
            { 
                _defaultTextColor = value;
                ShowDefaultTextIfNeeded();
            }
        }

        /// <summary>
        /// Shows the default text in the textbox if the user has left the box empty.
        /// </summary>
        private void ShowDefaultTextIfNeeded()
        {
            // Text that equals the placeholder counts as empty, so a user who types exactly the
            // placeholder text gets it greyed out and cleared on the next focus.
            if (this.Text == "" || this.Text == DefaultText)
            {
                this.Text = this.DefaultText;
                this.ForeColor = _defaultTextColor;
            }
        }

        /// <summary>
        /// Handles the LostFocus event of the this control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void this_LostFocus(object sender, EventArgs e)
        {
            ShowDefaultTextIfNeeded();
        }

        /// <summary>
        /// Handles the GotFocus event of the this control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void this_GotFocus(object sender, EventArgs e)
        {
            // Only the placeholder is cleared on focus; real text the user typed is kept.
            if (this.Text == this.DefaultText)
            {
                this.Text = "";
            }
            // Returns to the normal colour so typed text does not appear grey.
            this.ResetForeColor();
        }
    }
}
