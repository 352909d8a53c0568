using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.Mount.Path
{
    /// <summary>
    /// Holds the position, velocity, and other parameters at
    /// a given point in time along a trajectory.
    /// </summary>
    public class MountPathResult
    {
        /// <summary>
        /// The Julian Day of this point in the trajectory.
        /// </summary>
        public double JulianDay;

        /// <summary>
        /// The Previous Trajectory Point.
        /// </summary>
        public MountPathPoint PreviousPoint;

        /// <summary>
        /// The Next Trajectory Point.
        /// </summary>
        public MountPathPoint NextPoint;

        /// <summary>
        /// The Interpolation Factor.
        /// </summary>
        public double InterpolationFactor;

        /// <summary>
        /// The RA position, potentially interpolated from the whole points.
        /// </summary>
        public Angle RaApparent
        {
            get
            {
                // Factors at or beyond the ends return a stored point unchanged, so times outside
                // the segment clamp to its endpoints instead of extrapolating.
                if (InterpolationFactor <= 0.0)
                    return PreviousPoint.RaApparent;
                else if (InterpolationFactor >= 1.0)
                    return NextPoint.RaApparent;

                // Otherwise, we are time-interpolating.

                Angle difference = NextPoint.RaApparent - PreviousPoint.RaApparent;
                // Wrapping the difference into -180..180 interpolates the short way around the
                // circle. For example, 359 to 1 degrees gives +2, not -358, so a factor of 0.5
                // yields 360 rather than 180.
                difference.RerangeDegs(-180.0, 180.0);

                Angle interpolatedAmountInFullCircle = difference * InterpolationFactor;

                // The sum is not re-ranged here, so it can fall outside the range of either stored
                // point.
                Angle result = PreviousPoint.RaApparent + interpolatedAmountInFullCircle;

                return result;
            }
        }

        /// <summary>
        /// The Dec position, potentially interpolated from the whole points.
        /// </summary>
        public Angle DecApparent
        {
            get
            {
                if (InterpolationFactor <= 0.0)
                    return PreviousPoint.DecApparent;
                else if (InterpolationFactor >= 1.0)
                    return NextPoint.DecApparent;

                // Otherwise, we are time-interpolating.

                Angle difference = NextPoint.DecApparent - PreviousPoint.DecApparent;
                // This follows the same wrapping rule as RA, so both axes interpolate the same
                // way.
                difference.RerangeDegs(-180.0, 180.0);

                Angle interpolatedAmountInFullCircle = difference * InterpolationFactor;

                Angle result = PreviousPoint.DecApparent + interpolatedAmountInFullCircle;

                return result;
            }
        }

        /// <summary>
        /// The RA velocity in degrees per second, if available - only available with interpolating times.
        /// </summary>
        public Angle RaVelPerSec
        {
            get
            {
                // At or beyond the segment ends the rate is reported as zero, even though the path
                // may still be moving there.
                if (InterpolationFactor <= 0.0 || InterpolationFactor >= 1.0)
                    return Angle.Zero;

                Angle difference = NextPoint.RaApparent - PreviousPoint.RaApparent;
                difference.RerangeDegs(-180.0, 180.0);

                // The Julian Day span is in days. For example, 0.5 degrees over 0.001 days is 500
                // degrees per day, or about 0.00579 degrees per second after the division below.
                Angle amountPerDay = difference / (NextPoint.JulianDay - PreviousPoint.JulianDay);
                Angle amountPerSecond = amountPerDay / 86400.0;

                return amountPerSecond;
            }
        }

        /// <summary>
        /// The Dec velocity in degrees per second, if available - only available with interpolating times.
        /// </summary>
        public Angle DecVelPerSec
        {
            get
            {
                if (InterpolationFactor <= 0.0 || InterpolationFactor >= 1.0)
                    return Angle.Zero;

                Angle difference = NextPoint.DecApparent - PreviousPoint.DecApparent;
                difference.RerangeDegs(-180.0, 180.0);

                // This uses the same units and example as the RA rate above.
                Angle amountPerDay = difference / (NextPoint.JulianDay - PreviousPoint.JulianDay);
                Angle amountPerSecond = amountPerDay / 86400.0;

                return amountPerSecond;
            }
        }
    }
}
