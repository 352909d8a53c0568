/*
 * Static helpers that set which of a page's advanced controls are visible, along with the button
 * that reveals them.
 */
using AltaNix;
using System.Runtime.Remoting.Lifetime;
using System.Windows.Forms;

namespace FENREFEN.GUI.Settings
{
    public class SettingsPanelHelper
    {
        /// <summary>
        /// Reveals only the controls whose bound settings differ from their defaults and leaves the
        /// others as they are. The button is hidden only if every control was revealed, so an empty
        /// array hides it too.
        /// </summary>
        public static void ShowAdvancedControlsWithNonDefaultValues(Control[] _advancedControls, SettingsBinder _binder, Control buttonShowAdvanced)
        {
            bool noAdvancedDefaultSettingsVisible = false;
            foreach (Control c in _advancedControls)
            {
                if (SettingsBinder.HasNonDefaultSettingsWithinControl(c, new SettingsBinder[] { _binder }))
                {
                    c.Visible = true;
                }
                else
                {
                    // At least one advanced control may still be hidden, so the button stays.
                    noAdvancedDefaultSettingsVisible = true;
                }
            }
            if (!noAdvancedDefaultSettingsVisible)
            {
                //All advanced controls are already visible
                buttonShowAdvanced.Visible = false;
            }
        }


        public static void ShowAdvancedControls(Control[] advancedControls, Button buttonShowAdvanced)
        {
            foreach (Control c in advancedControls)
            {
                c.Visible = true;
            }
            buttonShowAdvanced.Visible = false;
        }

        /// <summary>
        /// The show button's visibility is left unchanged.
        /// </summary>
        public static void HideAdvancedControls(Control[] advancedControls)
        {
            foreach (Control c in advancedControls)
            {
                c.Visible = false;
            }
        }
    }
}
