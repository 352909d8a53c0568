/*
 * Adapts the shared controller-focuser panel to TalsaRen. BindSettings passes the group, with its
 * motor-enable and axis settings, to the base binding, and GrabSharedUI fills the controller
 * container with the shared TalsaRen controller control.
 */
using FENREFEN.Settings.Devices;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings panel for a TalsaRen focuser.
    /// </summary>
    public class TalsaRenFocuserSettingsPanel : ControllerFocuserSettingsPanel
    {
        public TalsaRenFocuserSettingsPanel() : base("TalsaRen")
        {
        }

        internal void BindSettings(TalsaRenFocuserSettings settings)
        {
            BindSettings(settings, settings.AutoEnableMotorsOnConnect, settings.Axis);
        }

        public override void GrabSharedUI()
        {
            SharedSettingsUI.PopulateSharedUI(ControllerSettingsContainer, SettingsForm.SharedUI.GetOrCreateUcTalsaRenControllerSettings);
        }
    }
}
