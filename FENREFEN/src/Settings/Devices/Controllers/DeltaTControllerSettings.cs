using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Controllers
{
    /// <summary>
    /// Settings for a standalone Delta-T controller: serial port or IP, baud rates, etc.
    /// </summary>
    public class DeltaTControllerSettings : SettingsGroup
    {
        // used to connect to the controller.
        public readonly Setting<string> SerialPort;
        // use this all the time
        public readonly Setting<bool> AutoConnect;

        /// <summary>
        /// The serial port defaults to COM1, and the service reads it when it connects.
        /// </summary>
        public DeltaTControllerSettings(string filename)
        {
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;
            DefaultFilename = filename;
            Add(ref SerialPort, "SerialPort", "COM1");
            Add(ref AutoConnect, "AutoConnect", false);
        }
    }
}
