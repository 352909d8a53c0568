using System;

namespace TalviRen.Maths
{
    /// <summary>
    /// Fits a line to a list of X Y coordinates.
    /// </summary>
    public class LinearFit
    {
        /// <summary>
        /// Gets the y-intercept and slope for a line that best fits a list
        /// of xy coordinates.
        /// </summary>
        /// <param name="xVals">The x part of the list of inputs.</param>
        /// <param name="yVals">The y part of the list of inputs.</param>
        /// <param name="inclusiveStart">The index to start the fit.</param>
        /// <param name="exclusiveEnd">The index to end the fit.</param>
        /// <param name="rsquared">Passes back the rsquared value of the fit.</param>
        /// <param name="yintercept">Passes back the y-intercept of the fit.</param>
        /// <param name="slope">Passes back the slope of the fit.</param>
        public static void LinearRegression(
            double[] xVals, double[] yVals, 
            int inclusiveStart, int exclusiveEnd, 
            out double rsquared, out double yintercept, out double slope)
        {
            // Checked only in debug builds. Elsewhere, differing lengths surface only if the range
            // reads past the shorter array.
            System.Diagnostics.Debug.Assert(xVals.Length == yVals.Length);

            double sumOfX = 0;
            double sumOfY = 0;
            double sumOfXSq = 0;
            double sumOfYSq = 0;
            double ssX = 0;
            double ssY = 0;
            double sumCodeviates = 0;
            double sCo = 0;
            // Only indices inclusiveStart to exclusiveEnd - 1 are used. An empty range gives count
            // 0 and NaN outputs, since double division by zero does not throw.
            double count = exclusiveEnd - inclusiveStart;

            for (int ctr = inclusiveStart; ctr < exclusiveEnd; ctr++)
            {
                double x = xVals[ctr];
                double y = yVals[ctr];
                sumCodeviates += x * y;
                sumOfX += x;
                sumOfY += y;
                sumOfXSq += x * x;
                sumOfYSq += y * y;
            }
            // ssX is the sum of (x - meanX)^2. When all x are equal it is 0, and slope and
            // intercept become infinite or NaN.
            ssX = sumOfXSq - ((sumOfX * sumOfX) / count);
            ssY = sumOfYSq - ((sumOfY * sumOfY) / count);
            double RNumerator = (count * sumCodeviates) - (sumOfX * sumOfY);
            double RDenom = (count * sumOfXSq - (sumOfX * sumOfX)) 
             * (count * sumOfYSq - (sumOfY * sumOfY));
            // sCo is the sum of (x - meanX)(y - meanY).
            sCo = sumCodeviates - ((sumOfX * sumOfY) / count);

            double meanX = sumOfX / count;
            double meanY = sumOfY / count;
            double dblR = RNumerator / Math.Sqrt(RDenom);
            rsquared = dblR * dblR;
            yintercept = meanY - ((sCo / ssX) * meanX);
            // Example: (0,1), (1,3), (2,5) give ssX = 2, sCo = 4, slope 2, intercept 3 - 2 * 1 = 1
            // and rsquared 1.
            slope = sCo / ssX;
        }
    }
}
