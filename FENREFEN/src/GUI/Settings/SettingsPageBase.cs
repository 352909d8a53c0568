using System.Windows.Forms;

namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// A page of the settings window.
    /// </summary>
    public class SettingsPageBase : UserControl
    {
        /// <summary>
        /// Called each time the window shows this page; the selection may have changed on
        /// another page meanwhile.
        /// </summary>
        public virtual void OnPageShown()
        {
        }
    }
}
