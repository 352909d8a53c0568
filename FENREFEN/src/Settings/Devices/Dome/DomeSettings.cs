using FENREFEN.Settings.Devices.Shared;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Dome
{
    /// <summary>
    /// Represents the base dome that holds a motion controller (which may or may not be physically integrated)
    /// and 0 or more shutter, window, and focus axes
    /// </summary>
    public class DomeSettings : SettingsGroup
    {
        /// <summary>
        /// defaultName is accepted but not stored; only the directory and the filename are set
        /// here.
        /// </summary>
        public DomeSettings(string filename, string defaultName)
        {
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;
            DefaultFilename = filename;
        }
    }
}
