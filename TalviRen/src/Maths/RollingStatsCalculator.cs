/*
 * Keeps the values added within the last MaxAgeSeconds and recomputes each statistic over all of
 * them on every read. Values and their Stopwatch timers live in two parallel linked lists that
 * Add, Clear and PurgeOldData change together. Every getter purges expired values first. Sum, mean
 * and the deviations then go through Stats, and Max and Min through LINQ.
 */
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace TalviRen.Maths
{
    public class RollingStatsCalculator
    {
        public double MaxAgeSeconds { get; set; }

        /// <summary>
        /// Must stay the same length and order as _dataAges, because PurgeOldData reads ages from
        /// one list and removes the matching values from the other.
        /// </summary>
        LinkedList<double> _dataValues;
        LinkedList<Stopwatch> _dataAges;

        public RollingStatsCalculator()
        {
            _dataValues = new LinkedList<double>();
            _dataAges = new LinkedList<Stopwatch>();
            MaxAgeSeconds = 1.0;
        }

        public void Add( double value )
        {
            _dataValues.AddLast( value );
            _dataAges.AddLast( Stopwatch.StartNew() );
        }

        public void Clear()
        {
            _dataValues.Clear();
            _dataAges.Clear();
        }

        public double Sum
        {
            get
            {
                PurgeOldData();
                return Stats.Sum( _dataValues );
            }
        }

        public double Max
        {
            get
            {
                PurgeOldData();
                // When no values are left in the window, LINQ's Max and Min throw
                // InvalidOperationException. In the same case Sum returns 0, and Mean and the
                // deviations return NaN from 0/0.
                return _dataValues.Max();
            }
        }

        public double Min
        {
            get
            {
                PurgeOldData();
                return _dataValues.Min();
            }
        }

        public double Mean
        {
            get
            {
                PurgeOldData();
                return Stats.Mean( _dataValues );
            }
        }

        public double StdDevP
        {
            get
            {
                PurgeOldData();
                return Stats.StdDevP( _dataValues );
            }
        }

        public double VarianceP
        {
            get
            {
                PurgeOldData();
                return Stats.VarianceP( _dataValues );
            }
        }

        public double Rms
        {
            get
            {
                PurgeOldData();
                return Stats.Rms( _dataValues );
            }
        }

        public double NumSamples
        {
            get
            {
                PurgeOldData();
                return _dataValues.Count;
            }
        }

        void PurgeOldData()
        {
            // Timers are started in Add order, so the head is always the oldest and the loop can
            // stop at the first one still under MaxAgeSeconds.
            while ( _dataValues.Count > 0 )
            {
                var oldest = _dataAges.First.Value;
                if ( oldest.Elapsed.TotalSeconds < MaxAgeSeconds )
                {
                    return; // oldest point is recent enough
                }

                //remove it
                _dataValues.RemoveFirst();
                _dataAges.RemoveFirst();
            }
        }
    }
}
