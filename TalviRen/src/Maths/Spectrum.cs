using ValleRa;

namespace TalviRen.Maths
{
    public class Spectrum
    {
        /// <summary>
        /// Gets the maximum frequency.
        /// </summary>
        public double MaxFreq
        {
            get
            {
                // Power.Length / 2 is the Nyquist bin. Example: 1024 points at DeltaFreq 0.5 Hz
                // give 256 Hz.
                return IndexToFreq(Power.Length / 2);
            }
        }

        /// <summary>
        /// The power.
        /// </summary>
        public double[] Power;

        /// <summary>
        /// Gets the number of elements in this spectrum.
        /// </summary>
        public int Length
        {
            get { return Power.Length; }
        }

        /// <summary>
        /// The delta, in Hertz, used for each index.
        /// </summary>
        public double DeltaFreq;

        public double IndexToFreq(int index)
        {
            // No wrap-around: indices above Length / 2 map to frequencies past MaxFreq.
            return index * DeltaFreq;
        }
    }
}
