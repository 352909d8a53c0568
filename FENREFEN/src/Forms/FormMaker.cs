/*
 * Wraps a control in a new SingleInstanceForm with the given title, inside an auto-scrolling panel
 * that fills the form.
 */
using AltaNix;
using System.Windows.Forms;

namespace FENREFEN.Forms
{
    class FormMaker
    {
        public static SingleInstanceForm MakeSingleInstanceForm(string titleText, Control control)
        {
            var singleInstanceForm = new SingleInstanceForm();
            singleInstanceForm.Text = titleText;

            Panel panel = new Panel();
            panel.AutoScroll = true;
            singleInstanceForm.Controls.Add(panel);
            // Filling the form lets the panel show scroll bars when the form is shrunk below the
            // control.
            panel.Dock = DockStyle.Fill;            
            panel.Controls.Add(control);

            // Opens the form with its client area sized to the control.
            singleInstanceForm.ClientSize = control.Size;

            return singleInstanceForm;

        }
    }
}
