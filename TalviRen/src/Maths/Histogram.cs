using System;
using System.Linq;

namespace TalviRen.Maths
{
    /// <summary>
    /// Accumulates plot items for histograms.
    /// </summary>
    public class Histogram
    {
        /// <summary>
        /// Count of values per bin. Bin i covers [FirstBinMinValue + i * BinWidth, FirstBinMinValue
        /// + (i + 1) * BinWidth).
        /// </summary>
        private int[] _bins;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="numBins">The number of bins in the histogram.</param>
        /// <param name="firstBinMinValue">The minimum value of the first bin.</param>
        /// <param name="lastBinMaxValue">The maximum value of the last bin.</param>
        public Histogram(int numBins, double firstBinMinValue, double lastBinMaxValue)
        {
            _bins = new int[numBins];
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
            get
            {
                // Example: 4 bins from -2 to 2 give a width of 1.
                return (LastBinMaxValue - FirstBinMinValue) / NumBins;
            }
        }

        /// <summary>
        /// Gets the number of bins in the histogram.
        /// </summary>
        public int NumBins { get; private set; }

        /// <summary>
        /// Adds an item to the histogram.
        /// </summary>
        /// <param name="value">The value used for binning the item.</param>
        public void AddValue(double value)
        {
            // Floor keeps values just below the first edge negative. Example: with min -2 and
            // width 1, -2.5 gives -1 (too small). Exactly 2 gives 4, which is too large because
            // the top edge is exclusive.
            int index = (int)Math.Floor((value - FirstBinMinValue) / BinWidth);

            if (index < 0)
                NumTooSmall++;
            else if (index >= _bins.Length)
                NumTooLarge++;
            else
                _bins[index]++;
        }

        /// <summary>
        /// Gets the range of a bin.
        /// </summary>
        /// <param name="index">The bin index to get the range for.</param>
        /// <param name="minValue">The minimum x value for the bin.</param>
        /// <param name="maxValue">The maximum x value for the bin.</param>
        public void GetBinRange(int index, out double minValue, out double maxValue)
        {
            // Not range-checked, so indices outside 0..NumBins-1 give extrapolated ranges.
            minValue = FirstBinMinValue + (index * BinWidth);
            maxValue = minValue + BinWidth;
        }

        /// <summary>
        /// Gets the accumulated value for a bin.
        /// </summary>
        /// <param name="bin">The bin index to get the value for.</param>
        /// <returns>The accumulated value for the bin.</returns>
        public int GetValue(int bin)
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

            // Bin layout stays as constructed; only the counts are reset.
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
                int va;
                double minValue, maxValue;

                va = GetValue(i);
                // Empty bins are skipped. The below and above lines are written even when their
                // counts are zero.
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
