/*
 * Settings for telemetry logging, kept in Telemetry.cfg: an on switch, the sampling interval,
 * limits on file size and file count, and the output folder, which defaults to the telemetry log
 * path.
 */
using TalviRen.Config;
using TalviRen;

namespace FENREFEN.Settings
{
    class TelemetrySettings : SettingsGroup
    {
        public readonly Setting<bool> EnableTelemetryLogging;
        public readonly Setting<int> IntervalMilliseconds;
        public readonly Setting<int> MaxFileSizeBytes;
        public readonly Setting<int> MaxNumFiles;
        public readonly PathSetting TargetDirectory;

        public TelemetrySettings() : base() {
            DefaultFilename = "Telemetry.cfg";
            DefaultDirectory = Paths.Fenrefen.Settings;

            Add(ref EnableTelemetryLogging, "EnableTelemetryLogging", true);
            Add(ref IntervalMilliseconds, "IntervalMilliseconds", 500);
            // Lower bounds: the interval and the file count must be at least 1, and the file size
            // at least 10000 bytes, against a default of 20000000.
            IntervalMilliseconds.Validators.AtLeast(1);
            Add(ref MaxFileSizeBytes, "MaxFileSizeBytes", 20000000);
            MaxFileSizeBytes.Validators.AtLeast(10000);
            Add(ref MaxNumFiles, "MaxNumFiles", 10);
            MaxNumFiles.Validators.AtLeast(1);
            Add(ref TargetDirectory, "TargetDirectory", Paths.Fenrefen.Logs_Telemetry);
        }
    }
}
