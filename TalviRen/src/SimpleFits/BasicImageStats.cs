/*
 * Computes the minimum, maximum, sum, mean, population variance and standard deviation of a 2-D
 * pixel array in a single pass over every element.
 */
using System;

namespace SimpleFits
{
    public class BasicImageStats
    {
        /// <summary>Min, max, sum, mean and (population) variance of every pixel.</summary>
        public BasicImageStats(double[,] pixels)
        {
            // Min and max start at the opposite extremes, so the first pixel replaces both of
            // them.
            double sum = 0, sumSq = 0, min = double.MaxValue, max = double.MinValue;
            foreach (double v in pixels)
            {
                sum += v;
                sumSq += v * v;
                if (v < min) min = v;
                if (v > max) max = v;
            }
            PixelCount = pixels.Length;
            // For an empty array only PixelCount is set, and every other statistic stays 0.
            if (PixelCount == 0)
                return;
            MinValue = min;
            MaxValue = max;
            Sum = sum;
            Mean = sum / PixelCount;
            // This is the population variance, computed as mean of squares minus square of mean.
            // For example, pixels 1, 2, 3 give 14/3 - 4 = 0.667. Math.Max stops rounding from
            // producing a small negative value, which would make Math.Sqrt return NaN.
            Variance = Math.Max(0, sumSq / PixelCount - Mean * Mean);
            StdDev = Math.Sqrt(Variance);
        }

        public double MinValue { get; private set; }
        public double MaxValue { get; private set; }
        public double Mean { get; private set; }
        public double Variance { get; private set; }
        public double StdDev { get; private set; }
        public double Sum { get; private set; }
        public int PixelCount { get; private set; }
    }
}
