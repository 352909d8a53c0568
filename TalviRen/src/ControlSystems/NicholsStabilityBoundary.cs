using TalviRen.Maths;
using System;

namespace TalviRen.ControlSystems
{
    public class NicholsStabilityBoundary
    {
        /// <summary>
        /// Offsets are zero unless the requested gain margin exceeds the contour's own margin at 0
        /// or 180 degrees.
        /// </summary>
        public static void GetUpperAndLowerOffsetsDb(double gainMarginDb, double radius, out double upperCurveOffsetDb, out double lowerCurveOffsetDb) 
        {
            double db0, zero;

            //determine phase gain of 0 deg, and rolloff at 0 dB
            NicholsChart.GetNicholsClosedLoopContourPoint(radius, 0, out db0, out zero);

            //determine gain at 180 degs
            double db180;
            // The phase output is discarded; only the dB value at alpha = π is needed.
            NicholsChart.GetNicholsClosedLoopContourPoint(radius, Math.PI,
                out db180, out zero);

            upperCurveOffsetDb = 0;
            if (gainMarginDb > db0)
                upperCurveOffsetDb = gainMarginDb - db0;

            lowerCurveOffsetDb = 0;
            if (gainMarginDb > -db180)
                lowerCurveOffsetDb = -gainMarginDb - db180;


        }

        /// <summary>
        /// Calculates M-Circle radii given a desired phase margin.
        /// </summary>
        /// <param name="phaseMarginDegs">Positive Phase margin in degrees</param>
        /// <returns>The radius of an M Circle that will pass through (0 dB, -(180-phaseMargin))</returns>
        public static double PhaseMarginToMCircleRadius(double phaseMarginDegs)
        {
            double phaseMarginRads = phaseMarginDegs * Math.PI / 180.0;

            // Chord length from 1 to the unit-circle point at the phase margin angle; reduces to
            // 2·sin(pm/2), e.g. 60° gives 1.
            double distFromRollOff = 1 - Math.Cos(phaseMarginRads);
            double distFromOrigin = Math.Sin(phaseMarginRads);

            double radius = Math.Sqrt(distFromRollOff * distFromRollOff + distFromOrigin * distFromOrigin);
            return radius;
        }

        public static double PhaseMarginToMCircleDb(double phaseMarginDegs)
        {
            double radius = PhaseMarginToMCircleRadius(phaseMarginDegs);

            //we have the radius.  Now convert to dB
            double lowScale = 1 / radius;
            
            //Lowscale, the length of M-Circle crossing the -180 degree axis, is now converted to dB
            double closedLoopDesiredLowDb = 20 * Math.Log10(lowScale);
            return closedLoopDesiredLowDb;
        }
    }
}
