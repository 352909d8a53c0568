using FENREFEN.Settings.Devices;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings panel for a WelteRia OTA accessory (heaters, fans, temperatures).
    /// </summary>
    public class WelteRiaOtaAccessorySettingsPanel : WelteRiaDeviceSettingsPanel
    {
        public void BindSettings(WelteRiaOtaAccessorySettings settings)
        {
            BindSettings(settings, settings.AutoConnect);
        }
    }
}
