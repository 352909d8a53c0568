/*
 * Settings group with a single string setting, DriverID, saved in the shared settings directory
 * under the file name the caller passes.
 */
using TalviRen.Config;


namespace FENREFEN.Settings.Devices.Cameras
{
	public class AscomCameraSettings : SettingsGroup
    {
        public readonly Setting<string> DriverID;

        public AscomCameraSettings(string filename)
        {
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;
            DefaultFilename = filename;
            Add(ref DriverID, "DriverID", "");
        }
	}
}
