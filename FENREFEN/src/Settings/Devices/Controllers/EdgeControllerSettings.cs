/*
 * Network controller settings holding an address and a bearer token; the constructor is private,
 * so General() is the only way to get an instance, always bound to EdgeController.Controller.cfg.
 */
using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Controllers
{
    public class EdgeControllerSettings : SettingsGroup
    {
        public readonly Setting<string> IPAddress;
        public readonly Setting<string> BearerToken;

        private EdgeControllerSettings(string filename)
        {
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;
            DefaultFilename = filename;
            Add(ref IPAddress, "IPAddress", "172.22.251.201");
            Add(ref BearerToken, "BearerToken", "");
        }

        public static EdgeControllerSettings General()
        {
            var ec = new EdgeControllerSettings("EdgeController.Controller.cfg");
            return ec;
        }
    }
}
