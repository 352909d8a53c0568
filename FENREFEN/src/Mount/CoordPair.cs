/*
 * Holds two angles tagged with a coordinate type and an optional Julian day, all set only through
 * the constructor; Clone returns a memberwise copy of the four values.
 */
namespace FENREFEN.Mount
{
    public class CoordPair
    {
        public CoordPair(CoordType type, TalviRen.Maths.Angle coord0, TalviRen.Maths.Angle coord1, double jd = 0.0)
        {
            CoordType = type;
            Coord0 = coord0;
            Coord1 = coord1;
            // Stays 0.0 when the caller passes no Julian day.
            JulianDay = jd;
        }

        public double JulianDay { get; private set; }
        public CoordType CoordType { get; private set; }
        public TalviRen.Maths.Angle Coord0 { get; private set; }
        public TalviRen.Maths.Angle Coord1 { get; private set; }

        public CoordPair Clone()
        {
            return (CoordPair)this.MemberwiseClone();
        }
    }
}
