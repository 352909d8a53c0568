/*
 * Builds lists of AltAz target points, in degrees, over a region of sky: a rectangular alt/az
 * grid, a golden-angle spiral sorted by azimuth, or uniform random samples. The grid and spiral
 * pass each computed angle through MathUtil.Rerange, and the random points keep their raw draws.
 * Each call returns a new list.
 */
using System;
using System.Collections.Generic;

namespace TalviRen.Astro
{
    public class CalPointSequencer
    {
        /// <summary>
        /// Maps a step index to a fraction from 0 to 1 that includes both ends; with 5 steps the
        /// indices give 0, 0.25, 0.5, 0.75 and 1. A single step returns 0, which avoids dividing by
        /// zero and puts that point at the minimum.
        /// </summary>
        private static double Equidistribute(int currentStep, int maxSteps)
        {
            if (maxSteps == 1)
            {
                return 0;
            }

            return (double)currentStep / (maxSteps - 1);
        }

        /// <summary>
        /// Azimuth is the outer loop, so the points come out in columns of numAltSteps per azimuth,
        /// numAzmSteps * numAltSteps in all; a step count of zero gives an empty list. With azimuth
        /// 0 to 90 and 4 steps the columns sit at 0, 30, 60 and 90.
        /// </summary>
        public static List<AltAz> GenerateAltAzPoints(double minAzmDegs, double maxAzmDegs, int numAzmSteps, double minAltDegs, double maxAltDegs, int numAltSteps)
        {
            var points = new List<AltAz>();
            double azRange = maxAzmDegs - minAzmDegs;
            double altRange = maxAltDegs - minAltDegs;
            for (int azIndex = 0; azIndex < numAzmSteps; ++azIndex)
            {
                var azInterpolate = Equidistribute(azIndex, numAzmSteps);
                var az = azRange * azInterpolate;
                var targetAzDegs = TalviRen.Maths.MathUtil.Rerange(minAzmDegs + az, 0, 360);

                for (int altIndex = 0; altIndex < numAltSteps; ++altIndex)
                {
                    var altInterpolate = Equidistribute(altIndex, numAltSteps);
                    var alt = altRange * altInterpolate;
                    var targetAltDegs = TalviRen.Maths.MathUtil.Rerange(minAltDegs + alt, 0, 360);
                    points.Add(AltAz.FromDegs(targetAltDegs, targetAzDegs));
                }
                
            }

            return points;
        }

        /// <summary>
        /// Generates points distributed along a golden-angle spiral over the sky.
        /// </summary>
        /// <param name="numPoints"></param>
        /// <param name="minAltDegs"></param>
        /// <param name="maxAltDegs"></param>
        /// <param name="equalSpacingOnSphere"></param>
        /// <returns></returns>
        public static List<AltAz> GenerateGoldenSpiralPoints(int numPoints, double minAltDegs, double maxAltDegs, bool equalSpacingOnSphere, double minAzmDegs = 0, double maxAzmDegs = 360)
        {
            // The golden angle, π(3 − √5) radians or about 137.5 degrees, is added once per point
            // to spread successive azimuths.
            double goldenAngle = TalviRen.Maths.MathUtil.RadsToDegs(Math.PI * (3 - Math.Sqrt(5)));
            var points = new List<AltAz>();
            // Works in zenith-distance fractions, so the highest altitude gives the smallest x;
            // for altitude 30 to 90, minX is 0 and maxX is 0.667.
            var minX = (90 - maxAltDegs) / 90;
            var maxX = (90 - minAltDegs) / 90;

            // and you can interpolate your $n$ points with $z$ instead
            if (equalSpacingOnSphere)
            {
                // Interpolating linearly in x² and taking the square root below makes the steps in
                // x shrink as x grows, so points crowd toward the lower-altitude end.
                minX = minX * minX;
                maxX = maxX * maxX;
            }

            // The fraction of the full circle that the azimuth span covers, e.g. 0.25 for a 90
            // degree span; a span that reduces to 0 is treated as a full circle.
            var distributionScale = TalviRen.Maths.MathUtil.Rerange(maxAzmDegs - minAzmDegs, 0, 360) / 360;
            if (distributionScale == 0)
            {
                distributionScale = 1;
            }

            for (int i = 0; i < numPoints; ++i)
            {
                // the angle between successive points
                double theta = goldenAngle * i;

                // the height relative to the z axis, an x co-ord in the fig
                double x = minX + (double)i / (numPoints - 1) * (maxX - minX);
                if (equalSpacingOnSphere)
                {
                    x = Math.Sqrt(x);
                }

                double height = x * 90;

                // final calcs
                double rho = 90 - height;
                // Shifts theta to start at minAzmDegs, compresses it into the span, then shifts it
                // back; with min 90 and scale 0.25, a theta of 200 becomes 110, then 27.5, then
                // 117.5.
                theta = TalviRen.Maths.MathUtil.Rerange(theta - minAzmDegs, 0, 360);
                theta *= distributionScale; // NOW includes trimming/expanding for FOVs of true range and non-360-based
                theta = TalviRen.Maths.MathUtil.Rerange(theta + minAzmDegs, 0, 360);
                points.Add(AltAz.FromDegs(rho, theta));
            }

            // sort by azimuth
            points.Sort((pt1, pt2) =>
            {
                // The sort key is each azimuth after Rerange into the 180 to 540 window, not the
                // raw 0 to 360 value.
                var az1 = TalviRen.Maths.MathUtil.Rerange(pt1.Az.Degs, 180, 540);
                var az2 = TalviRen.Maths.MathUtil.Rerange(pt2.Az.Degs, 180, 540);
                return az1.CompareTo(az2);
            });

            return points;
        }
        
        /// <summary>
        /// Altitude and azimuth are drawn independently from the shared RandomSingleton and are not
        /// wrapped.
        /// </summary>
        public static List<AltAz> GenerateRandomPoints(int numPoints, double minAltDegs, double maxAltDegs, 
            double minAzmDegs, double maxAzmDegs)
        {
            var points = new List<AltAz>();
            for (int i = 0; i < numPoints; ++i)
            {
                var alt = TalviRen.Maths.RandomSingleton.NextDouble(minAltDegs, maxAltDegs);
                var az = TalviRen.Maths.RandomSingleton.NextDouble(minAzmDegs, maxAzmDegs);
                points.Add(AltAz.FromDegs(alt, az));
            }

            return points;
        }
    }
}
