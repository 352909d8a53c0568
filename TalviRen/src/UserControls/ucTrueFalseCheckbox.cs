using System;
using System.Windows.Forms;

namespace TalviRen.UserControls
{
    /// <summary>Custom checkbox with extended checked/unchecked text properties.</summary>
    public partial class ucTrueFalseCheckbox : CheckBox
    {
        /// <summary>
        /// Both fields stay null until the constructor assigns the defaults.
        /// </summary>
        private string _checkedText;
        private string _uncheckedText;

        /// <summary>Initializes the ucTrueFalseCheckbox.</summary>
        public ucTrueFalseCheckbox()
        {
            InitializeComponent();

            //Default Properties
            CheckedText = "True";
            UncheckedText = "False";

            // Each text setter has already refreshed the caption; this call repeats it once both
            // texts are set.
            UpdateTextLabel();
        }

        /// <summary>Overridden OnCheckStateChanged to update text labels.</summary>
        /// <param name="e">EvnetArgs</param>
        protected override void OnCheckStateChanged(EventArgs e)
        {
            // The base raises CheckStateChanged before the caption changes, so handlers still read
            // the old Text.
            base.OnCheckStateChanged(e); //raise event

            //Update Label
            UpdateTextLabel();
        }

        /// <summary>Updates the text label to the checked/unchecked text.</summary>
        private void UpdateTextLabel()
        {
            // Checked is also true for the Indeterminate state, so that state shows CheckedText.
            if (Checked)
            {
                // Writes through base because the overridden Text setter discards every value.
                base.Text = CheckedText;
            }
            else
            {
                base.Text = UncheckedText;
            }
        }

        /// <summary>Overridden Text property.  Text is readonly and will be replaced with CheckedText and UncheckedText.</summary>
        public override string Text { get { return base.Text; } set { } }
        /// <summary>The Text associated with the checked state.  The checkbox text will be updated based on the checked state.</summary>
        public string CheckedText 
        { 
            get 
            {
                return _checkedText;
            }

            set 
            {
                //Update field
                _checkedText = value;

                //Force updtae of text label
                UpdateTextLabel();
            }
        }
        /// <summary>The Text associated with the unchecked state.  The checkbox text will be updated based on the checked state.</summary>
        public string UncheckedText 
        {
            get 
            {
                return _uncheckedText;
            }

            set 
            {
                //Update field
                _uncheckedText = value;

                //Force updtae of text label
                UpdateTextLabel();
            }
        }
    }
}
