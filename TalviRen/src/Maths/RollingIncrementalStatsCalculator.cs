/*
 * Keeps running statistics over only the values added within the last MaxAgeSeconds, which is 1
 * second by default. Each Add feeds an IncrementalStatsCalculator and appends a timestamped point
 * to a list in arrival order. Every statistic getter first removes expired points from the head of
 * that list, subtracts them from the calculator, and then reads the result. Points expire only
 * when a statistic is read, so repeated Add calls alone let the list grow.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace TalviRen.Maths
{
    /// <summary>
    /// Pairs a value with a Stopwatch started when the point is created, so the elapsed time is the
    /// point's age. Stopwatch is a reference type, so copies of this struct share the same timer.
    /// </summary>
    internal struct DatapointWithAge
    {
        public DatapointWithAge(double value)
        {
            Age = Stopwatch.StartNew();
            Value = value;
        }

        public Stopwatch Age;
        public double Value;
    }

    public class RollingIncrementalStatsCalculator
    {
        public double MaxAgeSeconds { get; set; }

        /// <summary>
        /// Kept oldest first because Add appends at the end, which lets PurgeOldData stop at the
        /// first point that is young enough.
        /// </summary>
        LinkedList<DatapointWithAge> _dataPoints;
        IncrementalStatsCalculator   _statsCalculator;

        public RollingIncrementalStatsCalculator()
        {
            _dataPoints      = new LinkedList<DatapointWithAge>();
            _statsCalculator = new IncrementalStatsCalculator();
            MaxAgeSeconds    = 1.0;
        }

        public void Add( double value )
        {
            _statsCalculator.Add( value );

            _dataPoints.AddLast( new DatapointWithAge( value ) );
        }

        public double Sum
        {
            get
            {
                PurgeOldData();
                return _statsCalculator.Sum;
            }
        }

        public double Mean
        {
            get
            {
                PurgeOldData();
                return _statsCalculator.Mean;
            }
        }

        public double StdDevP
        {
            get
            {
                PurgeOldData();
                return _statsCalculator.StdDevP;
            }
        }

        public double VarianceP
        {
            get
            {
                PurgeOldData();
                return _statsCalculator.VarianceP;
            }
        }

        public double Rms
        {
            get
            {
                PurgeOldData();
                return _statsCalculator.Rms;
            }
        }

        public double NumSamples
        {
            get
            {
                PurgeOldData();
                return _statsCalculator.NumSamples;
            }
        }

        void PurgeOldData()
        {
            // Removing the same value from the calculator keeps its totals equal to those of the
            // points still in the list.
            while (_dataPoints.Count > 0)
            {
                var oldest = _dataPoints.First.Value;
                if (oldest.Age.Elapsed.TotalSeconds < MaxAgeSeconds)
                {
                    return; // oldest point is recent enough
                }

                //remove it
                _statsCalculator.Remove(oldest.Value);
                _dataPoints.RemoveFirst();
            }
        }
    }
}
