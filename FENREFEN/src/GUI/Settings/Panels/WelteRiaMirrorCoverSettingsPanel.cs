using FENREFEN.Settings.Devices;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Settings panel for a WelteRia mirror cover.
    /// </summary>
    public class WelteRiaMirrorCoverSettingsPanel : WelteRiaDeviceSettingsPanel
    {
        public void BindSettings(WelteRiaMirrorCoverSettings settings)
        {
            BindSettings(settings, settings.AutoConnect);
        }
    }
}
