/*
 * Connection, communication logging, timing and heater power settings shared by several
 * controllers, each stored in its own file. The private constructor registers every setting with a
 * common default. The four factories then change the ConnectionMethod and IPAddress defaults for
 * their controller and bind a distinct file name.
 */
using TalviRen.Config;


namespace FENREFEN.Settings.Devices.Controllers
{
    /// <summary>
    /// This class contains settings common to standalond WelteRia controllers
    /// OTA and dome must have additional settings
    /// </summary>
	public class WelteRiaControllerSettings : SettingsGroup
	{
        public readonly EnumSetting<ConnectionMethod> ConnectionMethod;
        public readonly Setting<string> IPAddress;
        public readonly Setting<bool> UsePortForwarding;
        public readonly Setting<string> SerialPort;
        public readonly Setting<bool> LogAllCommunication;
        public readonly PathSetting CommLogDirectory;
        public readonly Setting<int> MaxNumCommLogFiles;
        public readonly Setting<int> MaxCommLogFileSizeBytes;
        public readonly Setting<int> TimeoutMilliseconds;
        public readonly Setting<int> Retries;
        public readonly Setting<int> SleepBeforeReceiveMsec;
        public readonly Setting<int> M1HeaterMaxPower;
        public readonly Setting<int> M2HeaterMaxPower;
        public readonly Setting<int> M3HeaterMaxPower;
        /// <summary>
        /// Plain field, not registered through Add; it stays -1 for every factory except Base,
        /// which sets 2243.
        /// </summary>
        public int DefaultPortForward = -1;

        private WelteRiaControllerSettings(string filename)
        {
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;
            DefaultFilename = filename;

            // The Serial default here is replaced in each factory: StandardOta and
            // StandaloneMirrorCover keep Serial, while Base and LargeOta use Ethernet.
            Add(ref ConnectionMethod, "ConnectionMethod", Settings.ConnectionMethod.Serial, ConnectionMethodMapping.Serial_Ethernet);
            Add(ref IPAddress, "IPAddress", "192.168.10.60");
            Add(ref UsePortForwarding, "UsePortForwarding", false);
            // Only some settings are flagged to hide at their default; the connection method,
            // address, serial port and all four logging settings are not.
            UsePortForwarding.HideIfValueEqualsDefault = true;


            Add(ref SerialPort, "SerialPort", "COM1");

            Add(ref LogAllCommunication, "LogAllCommunication", false);
            Add(ref CommLogDirectory, "CommLogDirectory", TalviRen.Paths.Fenrefen.Logs_WelteRia());
            Add(ref MaxNumCommLogFiles, "MaxNumCommLogFiles", 20);
            // Defaults of 20 files and 20,000,000 bytes per file multiply to 400,000,000 bytes.
            Add(ref MaxCommLogFileSizeBytes, "MaxCommLogFileSizeBytes", 20000000);


            // Timeout, retries and the pre-receive sleep default to 1000 ms, 2 and 0 ms, and each
            // is hidden at that value.
            Add(ref TimeoutMilliseconds, "TimeoutMilliseconds", 1000);
            TimeoutMilliseconds.HideIfValueEqualsDefault = true;

            Add(ref Retries, "Retries", 2);
            Retries.HideIfValueEqualsDefault = true;

            Add(ref SleepBeforeReceiveMsec, "SleepBeforeReceiveMsec", 0);
            SleepBeforeReceiveMsec.HideIfValueEqualsDefault = true;

            // The three heater maximums all default to 100 and are hidden while left there.
            Add(ref M1HeaterMaxPower, "M1HeaterMaxPower", 100);
            M1HeaterMaxPower.HideIfValueEqualsDefault = true;

            Add(ref M2HeaterMaxPower, "M2HeaterMaxPower", 100);
            M2HeaterMaxPower.HideIfValueEqualsDefault = true;

            Add(ref M3HeaterMaxPower, "M3HeaterMaxPower", 100);
            M3HeaterMaxPower.HideIfValueEqualsDefault = true;
        }


        public static WelteRiaControllerSettings StandardOta()
        {
            var sc = new WelteRiaControllerSettings("WelteRia.StandardOTA.Controller.cfg");
            // Setting DefaultValue after construction is how each factory specialises the shared
            // defaults; only Base also gets a different address default.
            sc.ConnectionMethod.DefaultValue = FENREFEN.Settings.ConnectionMethod.Serial;
            sc.IPAddress.DefaultValue = "192.168.10.60";
            return sc;
        }

        public static WelteRiaControllerSettings Base()
        {
            var bc = new WelteRiaControllerSettings("WelteRia.Base.Controller.cfg");
            bc.ConnectionMethod.DefaultValue = FENREFEN.Settings.ConnectionMethod.Ethernet;
            bc.IPAddress.DefaultValue = "192.168.10.61";
            bc.DefaultPortForward = 2243;
            return bc;
        }

        public static WelteRiaControllerSettings LargeOta()
        {
            var lc = new WelteRiaControllerSettings("WelteRia.LargeOTA.Controller.cfg");
            lc.ConnectionMethod.DefaultValue = FENREFEN.Settings.ConnectionMethod.Ethernet;
            lc.IPAddress.DefaultValue = "192.168.10.60";
            return lc;
        }

        public static WelteRiaControllerSettings StandaloneMirrorCover()
        {
            var mc = new WelteRiaControllerSettings("WelteRia.MirrorCover.Controller.cfg");
            mc.ConnectionMethod.DefaultValue = FENREFEN.Settings.ConnectionMethod.Serial;
            mc.IPAddress.DefaultValue = "192.168.10.60";
            return mc;
        }

	}
}
