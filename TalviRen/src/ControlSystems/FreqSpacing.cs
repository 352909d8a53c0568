/*
 * Builds lists of frequencies spaced evenly on a base-10 log scale between minFreq and maxFreq,
 * with both ends included. FreqGrowthFactor works from the same two end frequencies and returns a
 * constant ratio per step.
 */
using TalviRen.Maths;
using System;
using System.Collections.Generic;

namespace TalviRen.ControlSystems
{
    public class FreqSpacing
    {
        public static List<double> GetFreqs(int numPoints, double minFreq, double maxFreq)
        {
            List<double> frequencies = new List<double>();

            double lowFreq = Math.Log10(minFreq);
            double hiFreq = Math.Log10(maxFreq);

            double rangeFreq = hiFreq - lowFreq;
            for (int i = 0; i < numPoints; i++)
            {
                // Example: 3 points from 10 to 1000 Hz gives a log range of 1 to 3 in steps of 1,
                // so the list is 10, 100 and 1000 Hz.
                double freqHz = Math.Pow(10, lowFreq + rangeFreq * i / (numPoints - 1));
                frequencies.Add(freqHz);
            }

            return frequencies;
        }

        /// <summary>
        /// There are nPoints, logarithmically spaced between freq1 and freq2. Return the growth factor
        /// between each point.
        /// </summary>
        public static double FreqGrowthFactor(int numPoints, double minFreq, double maxFreq)
        {
            return Math.Pow(maxFreq / minFreq, 1.0 / numPoints);
        }
    }
}
