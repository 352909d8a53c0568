using TalviRen.Astro;
using System;
using System.Linq;

namespace TalviRen.Maths {
    /// <summary>
    /// Calculates the mean direction of a series of angles.
    /// </summary>
    /// <remarks>
    /// For reference: http://en.wikipedia.org/wiki/Directional_statistics
    /// </remarks>
    public class MeanDirectionCalculator {
        /// <summary>
        /// The mean vector's length runs from 0 to 1; below this value GetMeanAngle reports no
        /// valid mean. Example: 0 and 180 degrees cancel to length 0.
        /// </summary>
        public double MinDistanceFromCenter = 0.2;
        private double _sumX = 0;
        private double _sumY = 0;
        private int _numAngles = 0;

        /// <summary>
        /// Constructor.
        /// </summary>
        public MeanDirectionCalculator() {
        }

        /// <summary>
        /// Adds an angle to the list of angles used in the calculation.
        /// </summary>
        /// <param name="angle">The angle to add to the calculation.</param>
        public void AddAngle(Angle angle) {
            double x;
            double y;

            // Angles are summed as unit vectors rather than as numbers, so 350 and 10 degrees
            // average to 0 rather than 180.
            AngleToXY(angle, out x, out y);
            _sumX += x;
            _sumY += y;
            _numAngles++;
        }

        /// <summary>
        /// Gets the current mean angle.
        /// </summary>
        /// <param name="angle">The calculated mean angle from the angles already added to 
        /// the calculation and returns whether the calculation is valid or not.</param>
        /// <returns>Whether the result is valid or not. The result may be invalid if the 
        /// vector of all directions ended up close to (0, 0).</returns>
        public bool GetMeanAngle(out Angle angle) {
            double x;
            double y;
            double d;

            // With no angles added, the result is reported invalid instead of dividing by zero.
            if (_numAngles == 0) {
                angle = Angle.Zero;
                return false;
            }

            x = _sumX / _numAngles;
            y = _sumY / _numAngles;

            // Distance from (0, 0) in XY space
            d = Math.Sqrt(x * x + y * y);
            // Example: 0 and 90 degrees sum to (1, 1) and average to (0.5, 0.5). The length is
            // about 0.707, so the mean of 45 degrees is accepted.
            if (d < MinDistanceFromCenter) {
                angle = Angle.Zero;
                return false;
            }

            angle = XYToAngle(x, y);
            return true;
        }

        /// <summary>
        /// Clears the data used in the calculation.
        /// </summary>
        public void Clear() {
            _sumX = 0;
            _sumY = 0;
            _numAngles = 0;
        }

        /// <summary>
        /// Converts from Angle to X/Y values (radians) assuming that the North angle is the +Y 
        /// axis and the angle is increasing as you rotate from North to East about the 
        /// zenith.
        /// </summary>
        /// <param name="angle">The angle to convert.</param>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        private void AngleToXY(Angle angle, out double x, out double y)
        {
            // Sine feeds x and cosine feeds y, so 0 maps to +Y (North) and 90 degrees to +X
            // (East).
            x = Angle.Sin(angle);
            y = Angle.Cos(angle);
        }

        /// <summary>
        /// Converts from X/Y back to an angle.
        /// </summary>
        /// <param name="x">The x value.</param>
        /// <param name="y">The y value.</param>
        /// <returns>The angle.</returns>
        private Angle XYToAngle(double x, double y)
        {
            // Arguments go in (x, y) order to undo the sine/cosine swap made in AngleToXY.
            return Angle.Atan2(x, y);
        }
    }
}
