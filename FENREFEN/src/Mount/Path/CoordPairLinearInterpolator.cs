using TalviRen;
using TalviRen.Maths;

namespace FENREFEN.Mount.Path
{
    /// <summary>
    /// Linear interpolation between two path points by factor, with factors at or beyond 0 and 1
    /// returning the end points unchanged so a null neighbour is never read.
    /// </summary>
    public class CoordPairLinearInterpolator
    {
        public double JulianDay;
        public CoordPair PreviousPoint;
        public CoordPair NextPoint;
        public double InterpolationFactor;

        public Angle Coord0
        {
            get
            {
                if (InterpolationFactor <= 0)
                {
                    return PreviousPoint.Coord0;
                }
                else if (InterpolationFactor >= 1)
                {
                    return NextPoint.Coord0;
                }
                else
                {
                    // We have to combine the angle ranges so that we don't interpolate the long
                    // way around when crossing the top or bottom.
                    //
                    // That has to be done either as a correction at the start or at the end.
                    // We'll do it at the start.
                    Angle coord = NextPoint.Coord0 - PreviousPoint.Coord0;
                    // Example: previous 350 and next 10 degrees give a difference of -340,
                    // reranged to +20, so halfway is 360 rather than 180.
                    coord.RerangeDegs(-180, 180);
                    return PreviousPoint.Coord0 + coord * InterpolationFactor;
                }
            }
        }

        public Angle Coord1
        {
            get
            {
                if (InterpolationFactor <= 0)
                {
                    return PreviousPoint.Coord1;
                }
                else if (InterpolationFactor >= 1)
                {
                    return NextPoint.Coord1;
                }
                else
                {
                    // We have to combine the angle ranges so that we don't interpolate the long
                    // way around when crossing the top or bottom.
                    //
                    // That has to be done either as a correction at the start or at the end.
                    // We'll do it at the start.
                    Angle coord = NextPoint.Coord1 - PreviousPoint.Coord1;
                    // Same shortest-way correction as Coord0, applied to the second coordinate.
                    coord.RerangeDegs(-180, 180);
                    return PreviousPoint.Coord1 + coord * InterpolationFactor;
                }
            }
        }
    }
}
