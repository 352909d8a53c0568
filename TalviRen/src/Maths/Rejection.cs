using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Maths
{
    /// <summary>
    /// Different rejection routines.
    /// </summary>
    public class Rejection
    {
        /// <summary>
        /// Rejects items that are not within N sigma of the mean of the
        /// data set.
        /// </summary>
        /// <param name="data">The data to reject.</param>
        /// <param name="selector">Selector function to convert T to double.</param>
        /// <param name="sigma">The number of sigma to reject at.</param>
        /// <returns>The rejected collection of items.</returns>
        public static List<T> SigmaReject<T>(ICollection<T> data, Func<T, double> selector, double sigma)
        {
            // The selector runs once here and again per item below, so it must give the same value
            // for an item each time.
            double[] values = data.Select(selector).ToArray();
            double mean = Stats.Mean(values);
            double stdDev = Stats.StdDevP(values);
            List<T> ret = new List<T>();
            double minValue = mean - sigma * stdDev;
            double maxValue = mean + sigma * stdDev;

            foreach (T item in data)
            {
                double value;

                value = selector(item);
                // Only items strictly inside the band are returned, and a value on a limit is
                // dropped. With sigma 0 the limits meet and the result is empty.
                if (value > minValue && value < maxValue)
                    ret.Add(item);
            }

            return ret;
        }
    }
}
