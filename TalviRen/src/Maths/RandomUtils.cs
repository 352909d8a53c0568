/*
 * Extension methods on System.Random that draw uniform values in an interval and normally
 * distributed values, the latter built from two uniform draws.
 */
using System;

namespace TalviRen.Maths
{
    public static class RandomUtils
    {
        /// <summary>
        /// The bounds may come in either order, since the width is |max - min| and the lower bound
        /// is the smaller one. For example, (5, 2) yields values in [2, 5).
        /// </summary>
        public static double NextDouble( this Random rng, double min, double max )
        {
            double range = Math.Abs( max - min );
            min          = Math.Min( min, max );
            return ( rng.NextDouble() * range ) + min;
        }

        public static double NextNormal( this Random rng )
        {
            // Box-Muller transform (https://en.wikipedia.org/wiki/Box%E2%80%93Muller_transform)
            double u1   = 1.0 - rng.NextDouble( 0.0, 1.0 );
            // Both draws take 1.0 minus a value in [0, 1), so each lies in (0, 1] and Math.Log(u1)
            // below never sees zero.
            double u2   = 1.0 - rng.NextDouble( 0.0, 1.0 );
            double prob = Math.Sqrt( -2.0 * Math.Log( u1 ) );
            double ang  = 2.0 * Math.PI * u2;

            return prob * Math.Sin( ang );
        }

        public static double NextNormal( this Random rng, double mean, double standardDeviation )
        {
            if ( standardDeviation <= 0.0 )
            {
                string message;
                message = string.Format(
                    "Shape must be positive. Received {0}.",
                    standardDeviation
                );
                throw new ArgumentOutOfRangeException( message );
            }
            // Shifts and scales the standard normal draw; a standard deviation of zero or less
            // throws instead.
            return mean + standardDeviation * NextNormal( rng );
        }
    }
}
