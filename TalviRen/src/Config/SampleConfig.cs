/*
 * Declares the application's settings as readonly Cfg<T> fields. Its constructor creates each one
 * with its key and default and registers it with this configuration, which is backed by the file
 * path given to the base constructor.
 */
using NLog;
using System.Windows.Forms;

namespace TalviRen.Config
{
    public class SampleConfig : NewConfig
    {
        public readonly Cfg<int> MainWindowLocation_X;
        public readonly Cfg<int> MainWindowLocation_Y;
        public readonly Cfg<double> Latitude;
        public readonly Cfg<double> Longitude;
        public readonly Cfg<double> HeightMeters;
        public readonly Cfg<string> MountDriver;
        public readonly Cfg<string> ComPort;
        public readonly Cfg<string> ComPortAxis1;
        public readonly Cfg<string> IpAddress;

        public readonly Cfg<double> ApproachTimeConstant;
        public readonly Cfg<bool> ForceEquatorialMode;

        /// <summary>
        /// Each field holds its default until values are read from the file. The key names here are
        /// what the file must contain, so renaming one means an existing file's value for it is no
        /// longer read.
        /// </summary>
        public SampleConfig() : base("FENREFEN/Settings/FENREFEN.cfg")
        {
            Cfg(ref MainWindowLocation_X, "GUI.MainWindowLocation_X", 100);
            Cfg(ref MainWindowLocation_Y, "GUI.MainWindowLocation_Y", 100);
            Cfg(ref Latitude, "Latitude", 33.50);
            Cfg(ref Longitude, "Longitude", -118.0);
            Cfg(ref HeightMeters, "HeightMeters", 10.0);
            Cfg(ref MountDriver, "MountDriver", "simulator");
            Cfg(ref ComPort, "ComPort", "COM1");
            Cfg(ref ComPortAxis1, "ComPortAxis1", "COM2");
            Cfg(ref IpAddress, "IpAddress", "192.168.10.40");
            Cfg(ref ApproachTimeConstant, "CustomMount.ApproachTimeConstant", 0.5);
            Cfg(ref ForceEquatorialMode, "ForceEquatorialMode", false);
        }
    }
}
