/*
 * Defines the settings group for the ACR controller. It is saved as ACR.Controller.cfg in the
 * Fenrefen settings directory and holds only the controller's IP address, which has a fixed
 * default.
 */
using TalviRen;
using TalviRen.Config;

namespace FENREFEN.Settings
{

    public class AcrControllerSettings : SettingsGroup
    {
        public readonly Setting<string> IPAddress;

        public AcrControllerSettings()
        {
            DefaultFilename = "ACR.Controller.cfg";
            DefaultDirectory = Paths.Fenrefen.Settings;

            Add(ref IPAddress, nameof(IPAddress), "192.168.10.40");
        }
    }
}
