/*
 * Keeps a running sum, sum of squares and sample count so that mean, RMS and population variance
 * are computed in constant time without storing the samples. Add and Remove adjust the three
 * totals, and every statistic is derived from them when read. Reset zeroes all three, and the
 * constructor calls it.
 */
using System;
using System.Collections.Generic;

namespace TalviRen.Maths
{
    /// <summary>
    /// A class to caclculate statistics as you go along rather than
    /// requiring the entire collection of data to be analyzed all
    /// at once.
    /// 
    /// References for the "sum of squares" technique:
    /// https://en.wikipedia.org/wiki/Standard_deviation#Identities_and_mathematical_properties
    /// </summary>
    public class IncrementalStatsCalculator
    {
        public IncrementalStatsCalculator()
        {
            Reset();
        }

        public double Sum { get; private set; }
        /// <summary>
        /// The count is held as a double and is the divisor for every statistic; each getter
        /// returns 0.0 while it is zero.
        /// </summary>
        public double NumSamples { get; private set; }
        public double SumSqr { get; private set; }
        
        public double Mean
        {
            get
            {
                if ( NumSamples == 0 )
                {
                    return 0.0;
                }
                return Sum / NumSamples;
            }
        }

        public double Rms
        {
            get
            {
                if ( NumSamples == 0 )
                {
                    return 0.0;
                }
                return Math.Sqrt( SumSqr / NumSamples );
            }
        }

        public double VarianceP
        {
            get
            {
                if ( NumSamples == 0 )
                {
                    return 0.0;
                }
                // Expands the sum of (x - mean)² over n using only the totals, which reduces to
                // SumSqr/n - Mean². For 1, 2, 3 this gives (14 - 2·2·6 + 3·2·2)/3 = 2/3.
                double variance = ( SumSqr - 2.0 * Mean * Sum + NumSamples * Mean * Mean ) / NumSamples;
                return variance;
            }
        }

        public double StdDevP
        {
            get
            {
                return Math.Sqrt( VarianceP );
            }
        }

        public void Add( double value )
        {
            Sum    += value;
            SumSqr += value * value;
            ++NumSamples;
        }

        public void Add( IEnumerable<double> values )
        {
            foreach( var val in values )
            {
                Add( val );
            }
        }

        /// <summary>
        /// Undoes an earlier Add by subtracting the value from the totals; nothing here checks that
        /// the value was ever added.
        /// </summary>
        public void Remove( double value )
        {
            Sum    -= value;
            SumSqr -= value * value;
            --NumSamples;

            // If Remove is called more often than Add, or with values that were never added, a
            // total can go negative. It is then clamped to zero with a trace message, so the later
            // divisions and square roots stay defined.
            if ( SumSqr < 0.0 )
            {
                System.Diagnostics.Trace.WriteLine( "WARNING: IncrementalStatsCalculator.SumSqr less than zero: " + SumSqr.ToString() );
                SumSqr = 0.0;
            }
            if ( NumSamples < 0.0 )
            {
                System.Diagnostics.Trace.WriteLine( "WARNING: IncrementalStatsCalculator.NumSamples less than zero: " + NumSamples.ToString() );
                NumSamples = 0.0;
            }
        }

        public void Reset()
        {
            Sum        = 0.0;
            SumSqr     = 0.0;
            NumSamples = 0.0;
        }
    }
}
