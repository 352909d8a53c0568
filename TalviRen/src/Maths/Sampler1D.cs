using System;
using System.Linq;

namespace TalviRen.Maths
{
    /// <summary>
    /// Accumulates values for a "height vs X" histogram. If the histogram contains values
    /// as its Y values (e.g. 0 to 100), percentages for each bin can be derived.
    /// </summary>
    public class Sampler1D
    {
        /// <summary>
        /// Bin i covers [FirstBinMinValue + i * BinWidth, FirstBinMinValue + (i + 1) * BinWidth). A
        /// value on a lower edge falls in that bin.
        /// </summary>
        private double[] _bins;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="numBins">The number of bins in the histogram.</param>
        /// <param name="firstBinMinValue">The minimum value of the first bin.</param>
        /// <param name="lastBinMaxValue">The maximum value of the last bin.</param>
        public Sampler1D(int numBins, double firstBinMinValue, double lastBinMaxValue)
        {
            _bins = new double[numBins];
            NumBins = numBins;
            FirstBinMinValue = firstBinMinValue;
            LastBinMaxValue = lastBinMaxValue;

            NumTooSmall = 0;
            NumTooLarge = 0;
        }

        /// <summary>
        /// Gets the number of samples with XValue less than the minimum value
        /// of any bin.
        /// </summary>
        public int NumTooSmall { get; private set; }

        /// <summary>
        /// Gets the number of samples with XValue larger than the maximum value
        /// of any bin.
        /// </summary>
        public int NumTooLarge { get; private set; }

        /// <summary>
        /// Gets the lowest X value shown in the plot's x axis.
        /// </summary>
        public double FirstBinMinValue { get; private set; }

        /// <summary>
        /// Gets the highest X value shown in the plot's x axis. The bins for the histogram are
        /// derived from the numBins, firstItemMinValue, and lastItemMinValue parameters passed
        /// into the Constructor.
        /// </summary>
        public double LastBinMaxValue { get; private set; }

        /// <summary>
        /// Gets the width of each bin;
        /// </summary>
        public double BinWidth {
            get {
                // Recomputed from the stored settings on every read. Example: 10 bins from 0 to
                // 100 give a width of 10.
                return (LastBinMaxValue - FirstBinMinValue) / NumBins;
            }
        }

        /// <summary>
        /// Gets the number of bins in the graph.
        /// </summary>
        public int NumBins { get; private set; }

        /// <summary>
        /// Accumulates a sample.
        /// </summary>
        /// <param name="xValue">The X value used for binning the sample.</param>
        /// <param name="contribution">The amount the X value contributes to the bin.</param>
        public void AccumulateValue(double xValue, double contribution)
        {
            int index = GetBin(xValue);

            // Out-of-range samples are only counted, and their contribution is not kept anywhere.
            // A value equal to LastBinMaxValue gives index NumBins and counts as too large.
            if (index < 0)
                NumTooSmall++;
            else if (index >= _bins.Length)
                NumTooLarge++;
            else
                _bins[index] += contribution;
        }

        /// <summary>
        /// Gets the bin that matches an x value.
        /// </summary>
        /// <param name="xValue">The x value to get the bin for.</param>
        /// <returns>The bin index for the x value.</returns>
        public int GetBin(double xValue)
        {
            // Floor is applied before the cast so that values just below the first bin give -1
            // instead of 0. Example: with min 0 and width 10, x = -3 gives Floor(-0.3) = -1, and x
            // = 25 gives 2.
            return (int)Math.Floor((xValue - FirstBinMinValue) / BinWidth);
        }

        /// <summary>
        /// Gets the range of a bin.
        /// </summary>
        /// <param name="index">The bin index to get the range for.</param>
        /// <param name="minValue">The minimum x value for the bin.</param>
        /// <param name="maxValue">The maximum x value for the bin.</param>
        public void GetBinRange(int index, out double minValue, out double maxValue)
        {
            // The index is not range-checked, so indices outside 0..NumBins-1 give ranges beyond
            // the plotted axis.
            minValue = FirstBinMinValue + (index * BinWidth);
            maxValue = minValue + BinWidth;
        }

        /// <summary>
        /// Gets the center value for a bin.
        /// </summary>
        /// <param name="index">The bin index to get the center value for.</param>
        /// <returns>The center value for the bin.</returns>
        public double GetBinCenterValue(int index)
        {
            double minValue, maxValue;
            GetBinRange(index, out minValue, out maxValue);
            return (minValue + maxValue) / 2.0;
        }

        /// <summary>
        /// Gets the accumulated value for a bin.
        /// </summary>
        /// <param name="bin">The bin index to get the value for.</param>
        /// <returns>The accumulated value for the bin.</returns>
        public double GetAccumulatedValue(int bin)
        {
            // Indices outside 0..NumBins-1 throw IndexOutOfRangeException.
            return _bins[bin];
        }

        /// <summary>
        /// Clears all accumulated values.
        /// </summary>
        public void Clear()
        {
            NumTooSmall = 0;
            NumTooLarge = 0;

            // Bin count and edges stay as set in the constructor; only the sums are reset.
            for (int i = 0; i < _bins.Length; i++)
                _bins[i] = 0;
        }

        /// <summary>
        /// Converts the bins to a string for display.
        /// </summary>
        /// <returns>The bins.</returns>
        public override string ToString()
        {
            string s;

            s = "";
            s += string.Format(" < {0}: {1}{2}", FirstBinMinValue, NumTooSmall, Environment.NewLine);
            for (int i = 0; i < NumBins; i++)
            {
                double va;
                double minValue, maxValue;

                va = GetAccumulatedValue(i);
                // Bins that sum to exactly zero are left out, including ones whose contributions
                // cancel. The below and above lines are always written.
                if (va == 0)
                    continue;

                GetBinRange(i, out minValue, out maxValue);
                s += string.Format(" {0} < x < {1}: {2}{3}", minValue, maxValue, va, Environment.NewLine);
            }
            s += string.Format(" > {0}: {1}{2}", LastBinMaxValue, NumTooLarge, Environment.NewLine);

            return s;
        }
    }
}
