/*
 * Defines the TalsaRen controller settings group, saved as TalsaRen.Controller.cfg. It holds the
 * IP address, a read timeout, high-frequency logging with its directory, and communication logging
 * with a directory and limits on file size and file count. The read timeout and all four
 * communication-logging settings are hidden while they equal their defaults. The two log
 * directories have defaults taken from Paths.Fenrefen.
 */
using TalviRen;
using TalviRen.Config;

namespace FENREFEN.Settings
{
    public class TalsaRenControllerSettings : SettingsGroup
    {
        public readonly Setting<string> IPAddress;
        public readonly Setting<int> ReadTimeoutMsec; // default=500

        public readonly Setting<bool> EnableHighFrequencyLogging; // default=false
        public readonly PathSetting HighFreqLogDirectory;

        public readonly Setting<bool> EnableCommLogging; // default=false, hideIfValueEqualsDefault=true
        public readonly PathSetting CommLogDirectory; // hideIfValueEqualsDefault=true
        public readonly Setting<int> CommLogMaxFileSizeBytes; // hideIfValueEqualsDefault=true
        public readonly Setting<int> CommLogMaxNumFiles; // hideIfValueEqualsDefault=true

        public TalsaRenControllerSettings()
        {
            DefaultFilename = "TalsaRen.Controller.cfg";
            DefaultDirectory = Paths.Fenrefen.Settings;

            Add(ref IPAddress, nameof(IPAddress), "192.168.10.70");

            Add(ref EnableHighFrequencyLogging, nameof(EnableHighFrequencyLogging), false);
            Add(ref HighFreqLogDirectory, nameof(HighFreqLogDirectory), Paths.Fenrefen.Logs_HighFreq());

            Add(ref EnableCommLogging, nameof(EnableCommLogging), false);
            // Each communication-logging setting gets this hide flag right after it is added, so
            // the flag applies to the setting just created.
            EnableCommLogging.HideIfValueEqualsDefault = true;
            Add(ref CommLogDirectory, nameof(CommLogDirectory), Paths.Fenrefen.Logs_TalsaRen());
            CommLogDirectory.HideIfValueEqualsDefault = true;
            // 100 * 1000 * 1000 is 100,000,000 bytes, a decimal 100 MB, which fits well within an
            // int. The default maximum number of files is 10.
            Add(ref CommLogMaxFileSizeBytes, nameof(CommLogMaxFileSizeBytes), 100 * 1000 * 1000);
            CommLogMaxFileSizeBytes.HideIfValueEqualsDefault = true;
            Add(ref CommLogMaxNumFiles, nameof(CommLogMaxNumFiles), 10);
            CommLogMaxNumFiles.HideIfValueEqualsDefault = true;

            // ReadTimeoutMsec is added last even though it is declared second, so the order of Add
            // calls sets the order of registration here.
            Add(ref ReadTimeoutMsec, nameof(ReadTimeoutMsec), 500);
            ReadTimeoutMsec.HideIfValueEqualsDefault = true;
        }
    }
}
