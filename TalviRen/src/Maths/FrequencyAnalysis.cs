/*
 * Estimates the sine and cosine coefficients of evenly sampled data at chosen frequencies by
 * correlating the samples against basis waves. It also turns a coefficient pair into amplitude and
 * phase in degrees, and rebuilds a sampled sinusoid from a pair. ExtractSinusoidTerms calls
 * ExtractSingleSinusoidTerms once per frequency, and its outputs can feed GetAmplitudePhase or
 * MakeSinusoid. The methods share no state.
 */
using System;

namespace TalviRen.Maths
{
    public class FrequencyAnalysis
    {

        /// <summary>
        /// Input data is assumed to be evenly spaced 
        /// outputs sine and cosine coefficients
        ///		R = stat significance
        ///		Amplitude = sqrt(SIN_Coeff^2 + COS_Coeff^2)
        ///		Phase Lag = atan(COS_Coeff/ SIN_Coeff)
        /// sine period = 2 * pi * frequency * time
        /// </summary>
        public static void ExtractSinusoidTerms(double[,] xyValues, double[] frequenciesToExtractHz, out double[] sinCoeffs, out double[] cosCoeffs )
        {
            // Index i of both output arrays belongs to frequenciesToExtractHz[i]; an empty
            // frequency array gives two empty arrays.
            int numFreqs = frequenciesToExtractHz.Length;
            sinCoeffs = new double[numFreqs];
            cosCoeffs = new double[numFreqs];
            for( int idx = 0; idx < numFreqs; ++idx )
            {
                double freq = frequenciesToExtractHz[idx];
                double sinCoeff, cosCoeff;
                ExtractSingleSinusoidTerms(xyValues, freq, out sinCoeff, out cosCoeff);
                sinCoeffs[idx] = sinCoeff;
                cosCoeffs[idx] = cosCoeff;
            }
        }

        public static void ExtractSingleSinusoidTerms(double[,] xyValues, double basisFreq, out double sinCoeff, out double cosCoeff)
        {
            // Each row is one sample, with the time in column 0 and the value in column 1; any
            // other column count throws before any summing.
            int numCols = xyValues.GetLength(1);
            if (numCols != 2) { throw new ArgumentException("xyValues must have 2 columns"); }

            int dataSize = xyValues.GetLength(0);

            double sine_sum = 0;
            double cos_sum = 0;

            for (int i = 0; i < dataSize; ++i)
            {
                double nextTimeValue = xyValues[i, 0];
                double nextSample =xyValues[i, 1];

                // Each sum correlates the samples with a unit basis wave at basisFreq Hz; over
                // whole periods of evenly spaced data the cross terms cancel, leaving about N/2
                // times the matching coefficient.
                sine_sum += nextSample * Math.Sin(basisFreq * 2 * Math.PI * nextTimeValue);
                cos_sum += nextSample * Math.Cos(basisFreq * 2 * Math.PI * nextTimeValue);
            }

            // from eqn 8
            double t = 2;
            // At zero frequency the sine basis is 0 and the cosine basis is 1, so the cosine sum
            // is the plain sum and the factor drops to 1, making cosCoeff the mean; e.g. samples
            // 2, 4, 6 give 4.
            if (basisFreq == 0)
            {
                t = 1;
            }

            // For y = sin(2πt) sampled at t = 0, 0.25, 0.5, 0.75, sine_sum is 0+1+0+1 = 2, so
            // sinCoeff = 2·2/4 = 1; zero rows make 0/0, so both coefficients come out NaN.
            sinCoeff = (t * sine_sum) / (dataSize);
            cosCoeff = (t * cos_sum) / (dataSize);
        }
        /// <summary>
        /// from eqn 9
        /// </summary>
        public static void GetAmplitudePhase(double sinCoeff, double cosCoeff, out double amplitude, out double phaseDegs)
        {
            // E.g. sin 3 and cos 4 give an amplitude of 5.
            amplitude = Math.Sqrt(sinCoeff * sinCoeff + cosCoeff * cosCoeff);
            // Atan2 takes the cosine term as its y argument, so sinCoeff·sin(θ) + cosCoeff·cos(θ)
            // equals amplitude·sin(θ + phase); e.g. sin 0, cos 1 gives 90 degrees, and a negative
            // sine term lands in the right half of the circle.
            double phaseLeadRadians = Math.Atan2(cosCoeff, sinCoeff);
            phaseDegs = MathUtil.RadsToDegs(phaseLeadRadians);
        }

        /// <summary>
        ///  coeffs output by extractSinusoidTerms
        /// </summary>
        public static double[,] MakeSinusoid(double startX, double endX, double deltaX, double freq, double sinCoeff, double cosCoeff)
        {
            // The count includes both ends when the span is a whole multiple of deltaX: start 0,
            // end 1, delta 0.25 gives floor(4)+1 = 5 points; deltaX must be positive and endX not
            // below startX.
            int dataPointsToProduce = (int)Math.Floor((endX - startX) / deltaX) + 1;
            double[,] output = new double[dataPointsToProduce, 2];

            for (int idx = 0; idx < dataPointsToProduce; ++idx)
            {
                // X is recomputed from the index rather than summed step by step, so rounding in
                // deltaX does not pile up over many points.
                double nextX = startX + idx * deltaX;
                // Uses the same basis and coefficient roles as the extraction, so feeding in its
                // coefficients rebuilds that frequency's component.
                double nextY = sinCoeff * Math.Sin(freq * nextX * 2 * Math.PI) + cosCoeff * Math.Cos(freq * nextX * 2 * Math.PI);
                output[idx, 0] = nextX;
                output[idx, 1] = nextY;
            }

            return output;
        }
    }
}
