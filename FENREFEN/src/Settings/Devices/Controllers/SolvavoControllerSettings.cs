using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Controllers
{
    /// <summary>
    /// Settings for an SOLVAVO standalone controller
    /// </summary>
	public class SolvavoControllerSettings : SettingsGroup
	{
        // used to connect to the controller.
        // Should always be a serial port
        public readonly Setting<string> SerialPort;

        /// <summary>
        /// The only connection setting is a serial port, which defaults to COM1.
        /// </summary>
        public SolvavoControllerSettings(string filename)
        {
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;
            DefaultFilename = filename;
            Add(ref SerialPort, "SerialPort", "COM1");
        }
	}
}
