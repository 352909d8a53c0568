/*
 * Defines the solar-avoidance settings group, saved as SolarAvoidance.cfg. It holds two
 * independent features, avoidance and a proximity limit. Each has an enable switch, off by
 * default, and an angle in degrees.
 */
using TalviRen;
using TalviRen.Config;

namespace FENREFEN.Settings
{
    internal class SolarAvoidanceSettings : SettingsGroup
    {
        public readonly Setting<bool> EnableSolarAvoidance;
        public readonly Setting<double> SolarAvoidanceRadiusDegs;

        public readonly Setting<bool> EnableSolarProximityLimit;
        public readonly Setting<double> SolarProximityLimitDegs;

        public SolarAvoidanceSettings()
        {
            DefaultFilename = "SolarAvoidance.cfg";
            DefaultDirectory = Paths.Fenrefen.Settings;

            Add(ref EnableSolarAvoidance, nameof(EnableSolarAvoidance), false);
            // The avoidance default of 30 degrees is wider than the proximity default of 25 below.
            // Neither angle has a validator.
            Add(ref SolarAvoidanceRadiusDegs, nameof(SolarAvoidanceRadiusDegs), 30);

            Add(ref EnableSolarProximityLimit, nameof(EnableSolarProximityLimit), false);
            Add(ref SolarProximityLimitDegs, nameof(SolarProximityLimitDegs), 25);
        }
    }
}
