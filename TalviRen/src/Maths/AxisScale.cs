/*
 * Converts between raw axis counts and physical units using a fixed number of counts per one unit.
 * A read divides counts by CountsPer and builds an AxisDist, Angle or Distance in Unit, and
 * GetCounts goes the other way by taking the value in Unit and multiplying. Example:
 * FromCountsPerDeg(3600) turns 900 counts into 0.25 degrees.
 */
namespace TalviRen.Maths
{
    public struct AxisScale
    {
        /// <summary>
        /// Counts in one Unit; it is readonly, so a scale never changes after construction.
        /// </summary>
        public readonly double CountsPer;
        public readonly AxisUnit Unit;

        public AxisScale(double countsPer, AxisUnit unit)
        {
            this.CountsPer = countsPer;
            this.Unit = unit;
        }

        public static AxisScale FromCountsPerRev(double countsPerRev)
        {
            return new AxisScale(countsPerRev, AxisUnit.Revs);
        }
        public static AxisScale FromCountsPerDeg(double countsPerDeg)
        {
            return new AxisScale(countsPerDeg, AxisUnit.Degrees);
        }
        public static AxisScale FromCountsPerMicron(double countsPerMicron)
        {
            return new AxisScale(countsPerMicron, AxisUnit.Microns);
        }
        public AxisDist GetAxisDist(double counts)
        {
            return AxisDist.Create(counts / CountsPer, Unit);
        }
        public Angle GetAngle(double counts)
        {
            // The cast keeps the enum's integer value, so Unit must share its number with an
            // AngleUnit case, otherwise Angle.Create throws ArgumentException. GetDistance depends
            // on DistanceUnit in the same way.
            return Angle.Create(counts / CountsPer, (AngleUnit)Unit);
        }
        public Distance GetDistance(double counts)
        {
            return Distance.Create(counts / CountsPer, (DistanceUnit)Unit);
        }
        public double GetCounts(AxisDist axisDist)
        {
            return axisDist.Get(Unit) * CountsPer;
        }
        public double GetCounts(Angle angle)
        {
            return GetCounts(AxisDist.FromAngle(angle));
        }
        public double GetCounts(Distance distance)
        {
            return GetCounts(AxisDist.FromDistance(distance));
        }
        public override string ToString()
        {
            return $"{this.CountsPer} counts per {this.Unit.ShortName()}";
        }
    }
}
