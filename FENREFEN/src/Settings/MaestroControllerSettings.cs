/*
 * Defines the Maestro controller settings group, saved as Maestro.Controller.cfg. It holds the
 * controller's IP address, a switch for logging all status, which is off by default, and the
 * directory for that status log.
 */
using TalviRen;
using TalviRen.Config;

namespace FENREFEN.Settings
{
    public class MaestroControllerSettings : SettingsGroup
    {
        public readonly Setting<string> IPAddress;

        public readonly Setting<bool> LogAllStatus; // default=false
        public readonly PathSetting StatusLogDirectory; // default=Paths.Fenrefen.Logs_Maestro()

        public MaestroControllerSettings()
        {
            DefaultFilename = "Maestro.Controller.cfg";
            DefaultDirectory = Paths.Fenrefen.Settings;

            Add(ref IPAddress, nameof(IPAddress), "192.168.10.50");
            Add(ref LogAllStatus, nameof(LogAllStatus), false);
            // The default log directory comes from Paths.Fenrefen.Logs_Maestro() and is read when
            // the group is built.
            Add(ref StatusLogDirectory, nameof(StatusLogDirectory), Paths.Fenrefen.Logs_Maestro());
        }
    }
}
