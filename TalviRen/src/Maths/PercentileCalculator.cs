/*
 * Copies and sorts the values once, then answers percentile queries by picking the element at a
 * truncated index, without interpolating between neighbours.
 */
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Maths
{
    public class PercentileCalculator
    {
        List<double> _sortedValues = null;

        public PercentileCalculator(IEnumerable<double> values)
        {
            _sortedValues = values.ToList();
            _sortedValues.Sort();
        }

        public double GetValue(double percentile0to1)
        {
            percentile0to1 = MathUtil.Clamp(percentile0to1, 0, 1);
            // Example: with 5 values, percentile 0.9 gives index (int)3.6 = 3, the fourth
            // smallest.
            int index = (int)(percentile0to1 * (_sortedValues.Count - 1));
            return _sortedValues[index];
        }
    }
}
