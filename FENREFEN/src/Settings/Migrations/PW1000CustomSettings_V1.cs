/*
 * Maps WELVARIA_custom.cfg to typed settings, each registered with a default. They cover mount
 * axis velocity and acceleration, focuser motion, the Axis1 software limits and the first
 * focuser's homing values. Migrate40To41 loads it and keeps the load result.
 */
using TalviRen.Config;

namespace FENREFEN.Settings.Migrations
{
    /// <summary>
    /// Reader for the old WELVARIA_custom.cfg file. In the migration it is only loaded, and none of
    /// its values are carried over.
    /// </summary>
    class PW1000CustomSettings_V1 : SettingsGroup
    {
        Configuration _pw1000Config;

        /// <summary>
        /// The axis rates default to 15 degrees per second and 7 degrees per second squared, the
        /// same for both axes.
        /// </summary>
        public readonly Setting<double> Axis0VelDegsPerSec;
        public readonly Setting<double> Axis1VelDegsPerSec;
        public readonly Setting<double> Axis0AccelDegsPerSecSqr;
        public readonly Setting<double> Axis1AccelDegsPerSecSqr;

        public readonly Setting<double> FocuserVelMicronsPerSec;
        public readonly Setting<double> FocuserAccelMicronsPerSecSqr;

        public readonly Setting<double> Axis1PositiveSoftwareLimitDegs;
        public readonly Setting<double> Axis1NegativeSoftwareLimitDegs;

        public readonly Setting<double> Focuser1EncoderValueToSetAfterHoming;
        public readonly Setting<double> Focuser1NegativeLimitToSetAfterHoming;
        public readonly Setting<double> Focuser1PositiveLimitToSetAfterHoming;
        public readonly Setting<double> Focuser1TargetPositionAfterHoming;

        public PW1000CustomSettings_V1() : base()
        {
            DefaultFilename = "WELVARIA_custom.cfg";
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

            Add(ref Axis0VelDegsPerSec, "Axis0VelDegsPerSec", 15);
            Add(ref Axis1VelDegsPerSec, "Axis1VelDegsPerSec", 15);
            Add(ref Axis0AccelDegsPerSecSqr, "Axis0AccelDegsPerSecSqr", 7);
            Add(ref Axis1AccelDegsPerSecSqr, "Axis1AccelDegsPerSecSqr", 7);

            Add(ref FocuserVelMicronsPerSec, "FocuserVelMicronsPerSec", 800);
            Add(ref FocuserAccelMicronsPerSecSqr, "FocuserAccelMicronsPerSecSqr", 2000);

            // The defaults put the Axis1 software limits between 15 and 89.9 degrees.
            Add(ref Axis1PositiveSoftwareLimitDegs, "Axis1PositiveSoftwareLimitDegs", 89.9);
            Add(ref Axis1NegativeSoftwareLimitDegs, "Axis1NegativeSoftwareLimitDegs", 15);

            // These four fields are stored under key names that differ from the field names:
            // Focuser1HomePosition, Focuser1NegativeLimit, Focuser1PositiveLimit and
            // Focuser1GotoPositionAfterHoming. The keys, not the field names, must match the file
            // for values to load. The defaults are home 1000, limits from 0 to 28000, and a move
            // to 5000 after homing.
            Add(ref Focuser1EncoderValueToSetAfterHoming, "Focuser1HomePosition", 1000);
            Add(ref Focuser1NegativeLimitToSetAfterHoming, "Focuser1NegativeLimit", 0);
            Add(ref Focuser1PositiveLimitToSetAfterHoming, "Focuser1PositiveLimit", 28000);
            Add(ref Focuser1TargetPositionAfterHoming, "Focuser1GotoPositionAfterHoming", 5000);
        }
    }
}
