/*
 * Computes summary statistics over numbers in two ways. RollingStatsCalculator keeps a time
 * window, and Stats works on a whole collection at once. Each Add goes both to an
 * IncrementalStatsCalculator and to a linked list that pairs the value with its own running
 * Stopwatch, in arrival order. Every statistic getter first purges from the list head each value
 * at least MaxAgeSeconds old, calling Remove on the calculator for it, and then reads the
 * calculator. A reading therefore reflects only the values younger than the window at the moment
 * of the read. Stats recomputes from scratch on each call and divides by Count, the population
 * form.
 */
using System;
using System.Collections.Generic;


namespace TalviRen
{
    /// <summary>
    /// 
    /// http://computing.coventry.ac.uk/docs/MathFuncs/Statistics/Information/popvssample.html
    /// </summary>
    public class RollingStatsCalculator
    {
        /// <summary>
        /// Values are added only with AddLast and removed only with RemoveFirst, so the head is
        /// always the oldest value; PurgeOldData relies on this to stop at the first young entry.
        /// </summary>
        private LinkedList<DatapointWithAge> _dataPoints; 
        private IncrementalStatsCalculator _statsCalculator;

        public RollingStatsCalculator()
        {
            _dataPoints = new LinkedList<DatapointWithAge>();
            _statsCalculator = new IncrementalStatsCalculator();
            // The window is one second unless the caller changes it; raising it later does not
            // bring back points already purged.
            MaxAgeSeconds = 1;
        }

        /// <summary>
        /// Values older than MaxAgeSeconds will be removed from the list of data points before the 
        /// calculation every time a stat is calculated.
        /// </summary>
        public double MaxAgeSeconds { get; set; }

        /// <summary>
        /// The value counts at once, and its age starts now, at the call, not when it was measured.
        /// </summary>
        public void Add(double value)
        {
            _statsCalculator.Add(value);
            _dataPoints.AddLast(new DatapointWithAge(value));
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

        public double StdDevP { 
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

        /// <summary>
        /// Walks from the head. With MaxAgeSeconds 1 and entries aged 2.5 s, 1.2 s and 0.4 s, the
        /// first two are removed and the loop returns at the 0.4 s entry without looking further.
        /// An empty list ends the loop.
        /// </summary>
        private void PurgeOldData()
        {
            while (_dataPoints.Count > 0)
            {
                DatapointWithAge datapoint = _dataPoints.First.Value;
                
                if (datapoint.Age.Elapsed.TotalSeconds < MaxAgeSeconds)
                    return;

                // Removing the value from the calculator before dropping the node keeps the
                // calculator's running state and the list holding the same set of values.
                _statsCalculator.Remove(datapoint.Value);
                _dataPoints.RemoveFirst();
            }
        }
    }

    /// <summary>
    /// Stopwatch is a reference type, so copies of this struct share one running stopwatch, and the
    /// age keeps counting after the struct is stored in the list.
    /// </summary>
    struct DatapointWithAge
    {
        public System.Diagnostics.Stopwatch Age;
        public double Value;

        public DatapointWithAge(double value) {
            Age = System.Diagnostics.Stopwatch.StartNew();
            Value = value;
        }
    }

    /// <summary>
    /// 
    /// http://computing.coventry.ac.uk/docs/MathFuncs/Statistics/Information/popvssample.html
    /// </summary>
    public class Stats
    {
        public static double Sum(System.Collections.Generic.ICollection<double> values)
        {
            double num = 0;

            foreach (double value in values)
                num = num + value;

            return num;
        }

        public static double Mean(System.Collections.Generic.ICollection<double> values)
        {
            // An empty collection gives 0/0, which is NaN for doubles.
            return (Sum(values) / values.Count);
        }

        /// <summary>
        /// Divides by Count, not Count-1: for {1, 3} with mean 2 the result is (1+1)/2 = 1.
        /// </summary>
        public static double Variance(System.Collections.Generic.ICollection<double> values, double mean)
        {
            double variance = 0;

            foreach (double value in values)
                variance = variance + ((value - mean) * (value - mean));

            return (variance / values.Count);
        }

        public static double VarianceP(System.Collections.Generic.ICollection<double> values)
        {
            double mean = Mean(values);

            return Variance(values, mean);
        }

        public static double StdDevP(System.Collections.Generic.ICollection<double> values)
        {
            return (Math.Sqrt(VarianceP(values)));
        }

        public static double Rms(System.Collections.Generic.ICollection<double> values)
        {
            // Passing 0 as the mean turns the variance into the mean of squares: for {3, 4} that
            // is (9+16)/2 = 12.5, and the root is about 3.54.
            return (Math.Sqrt(Variance(values, 0)));
        }
    }
}
