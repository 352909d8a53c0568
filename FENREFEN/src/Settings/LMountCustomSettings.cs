/*
 * Declares a group of named, typed settings for the mount, each with a default value. The group is
 * tied by default to a file named LMount.cfg in a settings directory. It covers the network
 * address, negative and positive limits plus a home position for two axes, an unwrap position, and
 * two on/off flags. One flag is paired with a polar altitude value.
 */
using TalviRen.Config;

namespace FENREFEN.Settings
{
    internal class LMountCustomSettings : SettingsGroup
    {
        public readonly Setting<string> IpAddress;
        public readonly Setting<double> Axis0NegativeLimitDegs;
        public readonly Setting<double> Axis0PositiveLimitDegs;
        public readonly Setting<double> Axis0HomePositionDegs;
        public readonly Setting<double> Axis1NegativeLimitDegs;
        public readonly Setting<double> Axis1PositiveLimitDegs;
        public readonly Setting<double> Axis1HomePositionDegs;
        public readonly Setting<double> UnwrapPositionDegs;
        public readonly Setting<bool>   UseUtcFromOS;
        public readonly Setting<bool>   UseCustomPolarAltitudeDegs;
        public readonly Setting<double> CustomPolarAltitudeDegs;

        public LMountCustomSettings()
        {
            this.DefaultFilename  = "LMount.cfg";
            this.DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

            // Each readonly field is passed by ref. C# permits this only inside a constructor,
            // which lets Add assign the field. All numeric defaults are zero and both flags
            // default to false.
            Add(ref IpAddress,                  "IpAddress", "192.168.1.42");
            Add(ref Axis0NegativeLimitDegs,     "Axis0NegativeLimitDegs", 0);
            Add(ref Axis0PositiveLimitDegs,     "Axis0PositiveLimitDegs", 0);
            Add(ref Axis0HomePositionDegs,      "Axis0HomePositionDegs", 0);
            Add(ref Axis1NegativeLimitDegs,     "Axis1NegativeLimitDegs", 0);
            Add(ref Axis1PositiveLimitDegs,     "Axis1PositiveLimitDegs", 0);
            Add(ref Axis1HomePositionDegs,      "Axis1HomePositionDegs", 0);
            Add(ref UnwrapPositionDegs,         "UnwrapPositionDegs", 0);
            Add(ref UseUtcFromOS,               "UseUtcFromOS", false);
            Add(ref UseCustomPolarAltitudeDegs, "UseCustomPolarAltitudeDegs", false);
            Add(ref CustomPolarAltitudeDegs,    "CustomPolarAltitudeDegs", 0);
        }
    }
}
