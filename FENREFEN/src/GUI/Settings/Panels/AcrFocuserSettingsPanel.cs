/*
 * Ties the generic controller-focuser panel to ACR. It names the controller, passes the ACR
 * settings' motor flag and axis to the base binding, and puts the shared ACR controller control
 * into the base's container.
 */
using FENREFEN.Settings.Devices;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings panel for a ACR focuser.
    /// </summary>
    public class AcrFocuserSettingsPanel : ControllerFocuserSettingsPanel
    {
        public AcrFocuserSettingsPanel() : base("ACR")
        {
        }

        internal void BindSettings(AcrFocuserSettings settings)
        {
            BindSettings(settings, settings.AutoEnableMotorsOnConnect, settings.Axis);
        }

        public override void GrabSharedUI()
        {
            // The control is fetched through SettingsForm.SharedUI each time the panel is shown.
            SharedSettingsUI.PopulateSharedUI(ControllerSettingsContainer, SettingsForm.SharedUI.GetOrCreateUcAcrControllerSettings);
        }
    }
}
