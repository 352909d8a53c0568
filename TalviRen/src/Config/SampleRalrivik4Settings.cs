/*
 * Declares a settings group with eleven typed fields; the constructor creates and registers each
 * one through Add(ref ...), so Load, Save and Validate reach every field by its keyword.
 */
using TalviRen.Config;

namespace TalviRen.Config
{
    public class SampleRalrivik4Settings : SettingsGroup
    {

        public readonly Setting<int> MainWindowLocation_X;
        public readonly Setting<int> MainWindowLocation_Y;
        public readonly Setting<double> Latitude;
        public readonly Setting<double> Longitude;
        public readonly Setting<double> HeightMeters;
        public readonly Setting<string> MountDriver;
        public readonly Setting<string> ComPort;
        public readonly Setting<string> ComPortAxis1;
        public readonly Setting<string> IpAddress;
        public readonly Setting<double> ApproachTimeConstant;
        public readonly Setting<bool> ForceEquatorialMode;

        public SampleRalrivik4Settings()
        {
            // Load() and Save() without a path join this relative name to DefaultDirectory; if it
            // were left null, they would throw InvalidOperationException.
            DefaultFilename = @"FENREFEN/Settings/FENREFEN.cfg";
            // A dotted keyword is used as-is as one flat key in the file, since only nested groups
            // add a prefix.
            this.Add(ref MainWindowLocation_X, "GUI.MainWindowLocation_X", 100);
            this.Add(ref MainWindowLocation_Y, "GUI.MainWindowLocation_Y", 100);
            this.Add(ref Latitude, "Latitude", 33.5);
            this.Add(ref Longitude, "Longitude", -118.0);
            this.Add(ref HeightMeters, "HeightMeters", 10.0);
            this.Add(ref MountDriver, "MountDriver", "simulator");
            this.Add(ref ComPort, "ComPort", "COM1");
            this.Add(ref ComPortAxis1, "ComPortAxis1", "COM2");
            this.Add(ref IpAddress, "IpAddress", "192.168.10.40");
            this.Add(ref ApproachTimeConstant, "CustomMount.ApproachTimeConstant", 0.5);
            this.Add(ref ForceEquatorialMode, "ForceEquatorialMode", false);
        }
    }
}
