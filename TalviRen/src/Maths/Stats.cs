/*
 * Static helpers that compute the sum, mean, population variance, standard deviation and RMS of a
 * collection, plus the normal density function. VarianceP and Rms share SumSqr, which sums squared
 * deviations about a supplied mean. Each of these statistics divides by values.Count, so for an
 * empty collection every one of them except Sum yields NaN from 0/0.
 */
using System;
using System.Collections.Generic;

namespace TalviRen.Maths
{
    public class Stats
    {
        public static double Sum( ICollection<double> values )
        {
            double result = 0;
            foreach( double value in values )
            {
                result += value;
            }
            return result;
        }

        public static double Mean( ICollection<double> values )
        {
            return Sum( values ) / values.Count;
        }

        /// <summary>
        /// Returns the sum of squared deviations from mean, not of the raw values; with mean 0 it
        /// is the plain sum of squares.
        /// </summary>
        public static double SumSqr(
            ICollection<double> values,
            double              mean
        )
        {
            if ( values.Count == 0 )
            {
                return 0.0;
            }

            double result = 0;
            foreach( double value in values )
            {
                result += ( value - mean ) * ( value - mean );
            }
            return result;
        }

        public static double VarianceP(
            ICollection<double> values,
            double              mean
        )
        {
            return SumSqr( values, mean ) / values.Count;
        }

        public static double VarianceP( ICollection<double> values )
        {
            double mean = Mean( values );
            return VarianceP( values, mean );
        }

        public static double StdDevP( ICollection<double> values )
        {
            double variance = VarianceP( values );
            return Math.Sqrt( variance );
        }

        // RMS is StdDevP with mean forced to zero
        public static double Rms( ICollection<double> values )
        {
            // For example, values 3 and 4 give (9 + 16)/2 = 12.5 and an RMS of √12.5 ≈ 3.54.
            double variance = VarianceP( values , 0.0);
            return Math.Sqrt(variance);
        }

        /// <summary>
        /// Normal probability density at x. At x = mean with sigma = 1 it is 1/√(2π) ≈ 0.399, and a
        /// sigma of zero makes both divisors zero.
        /// </summary>
        public static double Gaussian( double x, double mean, double sigma )
        {
            double scale    =      1.0 / ( sigma * Math.Sqrt( 2.0 * Math.PI ) );
            double exponand =
                Math.Exp( - Math.Pow( x - mean, 2.0 ) / ( 2.0 * sigma * sigma ) );
            double result   = scale * exponand;
            return result;
        }
    }
}
