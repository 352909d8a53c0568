/*
 * Settings for a family of two-axis mounts: geometry, homing, travel limits, motion rates,
 * connection behaviour and per-axis protection groups. Axis 1 has separate limit pairs for AltAz
 * and for other geometries, and the Effective properties pick one pair from the current Geometry
 * value. The private constructor registers shared defaults, and the L350, L500 and L600 factories
 * then change some DefaultValue entries and bind per-model file names.
 */
using FENREFEN.Settings.Devices.Shared;
using System.Linq;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Mounts
{
    /// <summary>
    /// Common settings for the ZenbeTro L350/L500/L600 two-axis mounts
    /// </summary>
    public class LMountSettings : MountSettingsBase
    {
        // mutable
        public readonly EnumSetting<MountGeometry> Geometry;

        // mutable
        public readonly Setting<double> CustomPolarAltDegs;

        /// <summary>
        /// Both home positions default to the same -999.0 constant and are hidden while at it.
        /// </summary>
        public readonly Setting<bool> Axis0HomingUseInput2;
        public readonly Setting<double> Axis0HomePositionDegs;
        public readonly Setting<double> Axis1HomePositionDegs;

        /// <summary>
        /// Axis 0 has one limit pair, while axis 1 has one pair per geometry, read through the
        /// Effective properties.
        /// </summary>
        public readonly Setting<double> Axis0NegativeLimitDegs;
        public readonly Setting<double> Axis0PositiveLimitDegs;
        public readonly Setting<double> AltAzAxis1NegativeLimitDegs;
        public readonly Setting<double> AltAzAxis1PositiveLimitDegs;
        public readonly Setting<double> EqAxis1NegativeLimitDegs;
        public readonly Setting<double> EqAxis1PositiveLimitDegs;

        public readonly Setting<double> MaxVelDegsPerSec;
        public readonly Setting<double> AccelDegsPerSecSqr;
        public readonly Setting<double> ApproachTimeConstantSec;

        public readonly Setting<bool> AutoConnect;
        public readonly Setting<bool> AutoEnableMotorsOnConnect;
        public readonly Setting<bool> AutoDisableMotorsOnDisconnect;
        public readonly Setting<bool> EnableExtraMotorProtections;
        public readonly ElmoProtectionSettings Axis0Protections;
        public readonly ElmoProtectionSettings Axis1Protections;




        /// <summary>
        /// AltAz returns the AltAz limit and any other geometry the Eq limit, so an L350 left at
        /// defaults gives 0.0 in AltAz and -48.0 otherwise.
        /// </summary>
        public double EffectiveAxis1NegativeLimitDegs
        {
            get
            {
                if (Geometry.Value == MountGeometry.AltAz)
                    return AltAzAxis1NegativeLimitDegs.Value;
                else
                    return EqAxis1NegativeLimitDegs.Value;
            }
        }

        /// <summary>
        /// Both positive limits default to 90.5, so Geometry only changes this result after one of
        /// them is edited.
        /// </summary>
        public double EffectiveAxis1PositiveLimitDegs
        {
            get
            {
                if (Geometry.Value == MountGeometry.AltAz)
                    return AltAzAxis1PositiveLimitDegs.Value;
                else
                    return EqAxis1PositiveLimitDegs.Value;
            }
        }

        public static LMountSettings L350()
        {
            var l350 = new LMountSettings("Elmo.L350.Mount.cfg");
            l350.EqAxis1NegativeLimitDegs.DefaultValue = -48.0;
            l350.AltAzAxis1NegativeLimitDegs.DefaultValue = 0.0;
            return l350;
        }

        public static LMountSettings L500()
        {
            var l500 = new LMountSettings("Elmo.L500.Mount.cfg");
            l500.EqAxis1NegativeLimitDegs.DefaultValue = -40.0;
            l500.AltAzAxis1NegativeLimitDegs.DefaultValue = 10.0;
            return l500;
        }

        /// <summary>
        /// L600 is the only model that also lowers acceleration and maximum velocity, from the
        /// shared 20.0 defaults to 10.0.
        /// </summary>
        public static LMountSettings L600()
        {
            var l600 = new LMountSettings("Elmo.L600.Mount.cfg");
            l600.EqAxis1NegativeLimitDegs.DefaultValue = -40.0;
            l600.AltAzAxis1NegativeLimitDegs.DefaultValue = 10.0;
            l600.AccelDegsPerSecSqr.DefaultValue = 10.0;
            l600.MaxVelDegsPerSec.DefaultValue = 10.0;
            return l600;
        }

        /// <summary>
        /// Registers the shared defaults; factories overwrite some DefaultValue entries afterwards,
        /// so EqAxis1NegativeLimitDegs goes from -35.0 to -40.0 for L500 and L600.
        /// </summary>
        private LMountSettings(string filename)
        {
            DefaultFilename = filename;
            DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

            // Geometry defaults to AltAz, so the Effective properties use the AltAz pair until it
            // is changed.
            Add(ref Geometry, "Geometry", MountGeometry.AltAz, MountGeometryMapping.All);
            Add(ref CustomPolarAltDegs, "CustomPolarAltDegs", 0.0);
            Add(ref AutoConnect, "AutoConnect", false);
            Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
            Add(ref AutoDisableMotorsOnDisconnect, "AutoDisableMotorsOnDisconnect", false);
            Add(ref EnableExtraMotorProtections, "EnableExtraMotorProtections", false);
            // Each axis gets its own nested protection group, added by instance rather than by
            // name and default.
            Add(ref Axis0Protections, new ElmoProtectionSettings("Axis0Protections"));
            Add(ref Axis1Protections, new ElmoProtectionSettings("Axis1Protections"));


            Add(ref Axis0HomingUseInput2, "Axis0HomingUseInput2", false);
            Axis0HomingUseInput2.HideIfValueEqualsDefault = true;
            const double defaultHomePositionDegs = -999.0;

            Add(ref Axis0HomePositionDegs, "Axis0HomePositionDegs", defaultHomePositionDegs);
            Axis0HomePositionDegs.HideIfValueEqualsDefault = true;
            
            Add(ref Axis1HomePositionDegs, "Axis1HomePositionDegs", defaultHomePositionDegs);
            Axis1HomePositionDegs.HideIfValueEqualsDefault = true;


            // Axis 0 defaults to a range of -140.0 to 500.0 degrees, a 640-degree span.
            Add(ref Axis0NegativeLimitDegs, "Axis0NegativeLimitDegs", -140.0);
            Axis0NegativeLimitDegs.HideIfValueEqualsDefault = true;

            Add(ref Axis0PositiveLimitDegs, "Axis0PositiveLimitDegs", 500.0);
            Axis0PositiveLimitDegs.HideIfValueEqualsDefault = true;

            // The AltAz axis 1 defaults span 10.0 to 90.5 degrees, 80.5 in all; L350 lowers the
            // bottom to 0.0, which widens the span to 90.5.
            Add(ref AltAzAxis1NegativeLimitDegs, "AltAzAxis1NegativeLimitDegs", 10.0);
            AltAzAxis1NegativeLimitDegs.HideIfValueEqualsDefault = true;

            Add(ref AltAzAxis1PositiveLimitDegs, "AltAzAxis1PositiveLimitDegs", 90.5);
            AltAzAxis1PositiveLimitDegs.HideIfValueEqualsDefault = true;

            Add(ref EqAxis1NegativeLimitDegs, "EqAxis1NegativeLimitDegs", -35.0);
            EqAxis1NegativeLimitDegs.HideIfValueEqualsDefault = true;

            Add(ref EqAxis1PositiveLimitDegs, "EqAxis1PositiveLimitDegs", 90.5);
            EqAxis1PositiveLimitDegs.HideIfValueEqualsDefault = true;

            // Unlike the limits and rates around it, the approach time constant is not hidden at
            // its default.
            Add(ref ApproachTimeConstantSec, "ApproachTimeConstantSec", 0.5);
            Add(ref AccelDegsPerSecSqr, "AccelDegsPerSecSqr", 20.0);
            AccelDegsPerSecSqr.HideIfValueEqualsDefault = true;

            Add(ref MaxVelDegsPerSec, "MaxVelDegsPerSec", 20.0);
            MaxVelDegsPerSec.HideIfValueEqualsDefault = true;
        }
    }
}
