/*
 * Classifies AxisUnit values by integer range, 32 to 47 as rotary and 48 to 63 as linear, and
 * converts them to AngleUnit or DistanceUnit by cast. It also supplies short unit labels for
 * display. AxisScale.GetAngle and GetDistance use the same kind of cast without this range check.
 */
namespace TalviRen.Maths
{
    public static class AxisUnitExtensions
    {
        public static bool IsRotary(this AxisUnit unit)
        {
            return (int)unit >= 32 && (int)unit < 48;
        }
        public static bool IsRotary(this AxisUnit axisUnit, out AngleUnit angleUnit)
        {
            // Explicit cast since we've guarded the enum range.
            if (IsRotary(axisUnit))
            {
                // The cast keeps the integer value, so the result is whichever AngleUnit member
                // has that number; outside the range the out value is Undefined and the method
                // returns false.
                angleUnit = (AngleUnit)axisUnit;
                return true;
            }
            angleUnit = AngleUnit.Undefined;
            return false;
        }
        public static bool IsLinear(this AxisUnit unit)
        {
            return (int)unit >= 48 && (int)unit < 64;
        }
        public static bool IsLinear(this AxisUnit axisUnit, out DistanceUnit distanceUnit)
        {
            // Explicit cast since we've guarded the enum range.
            if (IsLinear(axisUnit))
            {
                // Same cast rule as IsRotary, mapping onto DistanceUnit numbers in the 48 to 63
                // range.
                distanceUnit = (DistanceUnit)axisUnit;
                return true;
            }
            distanceUnit = DistanceUnit.Undefined;
            return false;
        }
        public static string ShortName(this AxisUnit unit)
        {
            switch (unit)
            {
                case AxisUnit.Counts: return "counts";
                case AxisUnit.Revs: return "revs";
                case AxisUnit.Radians: return "rads";
                case AxisUnit.Hours: return "hrs";
                case AxisUnit.Degrees: return "degs";
                case AxisUnit.Arcminutes: return "arcmin";
                case AxisUnit.Arcseconds: return "arcsec";
                case AxisUnit.Inches: return "in";
                case AxisUnit.Millimeters: return "mm";
                case AxisUnit.Microns: return "um";
            }
            // Values without a case, including any unlisted enum number, fall through to
            // "invalid".
            return "invalid";
        }
    }
}
