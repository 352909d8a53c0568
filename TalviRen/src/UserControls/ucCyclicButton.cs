/*
 * Keeps labels and values in parallel lists at the same index. Each click advances the index,
 * wrapping to 0 after the last entry, then shows the matching label and exposes the matching
 * value.
 */
using System.Collections.Generic;

namespace TalviRen.UserControls {
    /// <summary>
    /// Button that displays just one of its labels, in turn, when clicked.
    /// </summary>
    public class ucCyclicButton : System.Windows.Forms.Button {
        private List<string> _labels;
        private List<object> _values;
        private int _labelIndex = 0;

        public ucCyclicButton() {
            _labels = new List<string>();
            _values = new List<object>();
        }

        public int LabelIndex {
            get { return this._labelIndex; }
            set {
                // An index past the end, or any index while no labels exist, resets to 0.
                if (value >= this._labels.Count)
                    this._labelIndex = 0;
                else
                    this._labelIndex = value;
                this.RefreshLabelAndValue();
            }
        }

        public object Value {
            get;
            private set;
        }

        /// <summary>
        /// Refreshing here makes the first added label show immediately; later adds keep the
        /// current index.
        /// </summary>
        public void Add(string label, object value) {
            _labels.Add(label);
            _values.Add(value);
            RefreshLabelAndValue();
        }

        private void RefreshLabelAndValue() {
            if (_labels.Count == 0) {
                // Value keeps whatever it held before, which is null when nothing has been added.
                this.Text = "(not initialized)";
            } else {
                this.Text = _labels[_labelIndex];
                Value = _values[_labelIndex];
            }
        }

        protected override void OnClick(System.EventArgs e) {
            // The index advances before base.OnClick, so Click handlers already see the new Value.
            _labelIndex++;
            if (_labelIndex >= _labels.Count)
                _labelIndex = 0;
            RefreshLabelAndValue();
            base.OnClick(e);
        }
    }
}
