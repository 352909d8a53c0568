/*
 * Keeps a control's initial text as a template and fills its {name} placeholders by regex
 * replacement.
 */
using System;
using System.Windows.Forms;
using System.Text.RegularExpressions;

namespace AltaNix {
    public class LabelTemplate {
        Control _control;
        string _textTemplate;
        public LabelTemplate(Control control) {
            _control = control;
            _textTemplate = control.Text;
        }
        /// <summary>
        /// Each call starts again from the stored template, so only this key is filled and any
        /// other placeholders show as written.
        /// </summary>
        public void Set(string key, string value) {
            if (_control.IsDisposed) return;
            var replacedText = Regex.Replace(_textTemplate, "{" + key + "}", value);
            _control.Text = replacedText;
        }
        public void Set(string value) {
            if (_control.IsDisposed) return;
            var replacedText = Regex.Replace(_textTemplate, "{[^}]*}", value);
            _control.Text = replacedText;
        }
    }
}
