/*
 * Reads the old LMount.cfg as eleven typed settings: an IP address string, seven angles in
 * degrees, and flags for OS UTC and a custom polar altitude. Migrate40To41 loads it and, when the
 * file exists, copies the IP address into the Elmo controller settings. It copies the limit, home,
 * unwrap and polar altitude values into each L-mount group.
 */
using TalviRen.Config;

namespace FENREFEN.Settings.Migrations
{
    class LMountCustomSettings_V1 : SettingsGroup
    {
        public readonly Setting<string> IpAddress;
        public readonly Setting<double> Axis0NegativeLimitDegs;
        public readonly Setting<double> Axis0PositiveLimitDegs;
        public readonly Setting<double> Axis0HomePositionDegs;
        public readonly Setting<double> Axis1NegativeLimitDegs;
        public readonly Setting<double> Axis1PositiveLimitDegs;
        public readonly Setting<double> Axis1HomePositionDegs;
        public readonly Setting<double> UnwrapPositionDegs;
        public readonly Setting<bool> UseUtcFromOS;
        public readonly Setting<bool> UseCustomPolarAltitudeDegs;
        public readonly Setting<double> CustomPolarAltitudeDegs;

        public LMountCustomSettings_V1() : base()
        {
            DefaultFilename = "LMount.cfg";
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

            Add(ref IpAddress, "IpAddress", "192.168.1.42");
            // These zero defaults are not carried over, because Migration copies a value only when
            // ValueHasBeenSet is true for it.
            Add(ref Axis0NegativeLimitDegs, "Axis0NegativeLimitDegs", 0);
            Add(ref Axis0PositiveLimitDegs, "Axis0PositiveLimitDegs", 0);
            Add(ref Axis0HomePositionDegs, "Axis0HomePositionDegs", 0);
            Add(ref Axis1NegativeLimitDegs, "Axis1NegativeLimitDegs", 0);
            Add(ref Axis1PositiveLimitDegs, "Axis1PositiveLimitDegs", 0);
            Add(ref Axis1HomePositionDegs, "Axis1HomePositionDegs", 0);
            Add(ref UnwrapPositionDegs, "UnwrapPositionDegs", 0);
            Add(ref UseUtcFromOS, "UseUtcFromOS", false);
            Add(ref UseCustomPolarAltitudeDegs, "UseCustomPolarAltitudeDegs", false);
            Add(ref CustomPolarAltitudeDegs, "CustomPolarAltitudeDegs", 0);
        }
    }
}
