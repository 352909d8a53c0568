using TalviRen.Maths;
using System;
using System.Linq;

namespace TalviRen.ControlSystems
{
    public class NicholsChart
    {
        /// <summary>
        /// The Nichols Chart for a given open loop phase and closed loop radius contains zero, one, or two points.
        /// This function returns those points.
        /// </summary>
        /// <param name="radius">ClosedLoopMagnitude</param>
        public static void PhaseRadiusToOpenLoopDb(double openLoopPhaseRads, double radius, out double nearDistanceDb, out double farDistanceDb)
        {
            //standard error codes, unless situation proves otherwise
            nearDistanceDb = -1;
            farDistanceDb = -1;

            double cosOlPhase = Math.Cos(openLoopPhaseRads);
            // Discriminant of x² + 2x·cos(phase) + 1 - radius² = 0; negative means no real root.
            double preSqrtTerm = cosOlPhase * cosOlPhase + radius * radius - 1;
            if (preSqrtTerm < 0)
            {
                //no solutions--the closed loop contour will be a circle
                return;
            }

            double sqrtTerm = Math.Sqrt(preSqrtTerm);

            // The two roots differ by 2·sqrtTerm, so solution1 is always the smaller.
            double solution1 = -sqrtTerm - cosOlPhase;
            double solution2 = sqrtTerm - cosOlPhase;

            if (solution1 < 0)
            {
                //only one valid solution
                if (solution2 < 0)
                    return; //no valid solutions;
                nearDistanceDb = solution2;
                return;
            }
            else
            {
                if (solution2 < 0)
                {
                    //only one valid soludtion
                    nearDistanceDb = solution1;
                    return;
                }
            }

            //there are two valid solutions, we can return both
            nearDistanceDb = Math.Min(solution1, solution2);
            farDistanceDb = Math.Max(solution1, solution2);
        }

        /// <summary>
        /// Returns the point where a circle of the given radius about -1 lands, at angle alpha,
        /// mapped through 1 / z - 1 style inversion.
        /// </summary>
        public static void GetNicholsClosedLoopContourPoint(double radius, double alpha, out double db, out double phase)
        {
            // complexOut = 1 / complexIn - 1;
            double real = radius * Math.Cos(alpha) - 1;
            double imag = radius * Math.Sin(alpha);

            double magnitude = Math.Sqrt(real * real + imag * imag);
            double phaseRad = Math.Atan2(imag, real);

            //db is the magnitude in db, but negative because the magnitude is greater than 1
            db = -TransferFunction.RatioToDb(magnitude);

            //phase is the phase angle in degrees
            phase = MathUtil.RadsToDegs(phaseRad);
            // Keeps phase in (-360, 0); e.g. +90 becomes -270.
            if (phase >= 0)
                phase = phase - 360;
        }
    }
}
