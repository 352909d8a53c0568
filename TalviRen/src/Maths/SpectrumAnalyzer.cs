using System;
using System.Collections.Generic;
using System.Linq;
using TalviRen;
using ValleRa;

namespace TalviRen.Maths
{
    /// <summary>
    /// Performs FFT on a regular samples of data that spans multiple orders of magnitude
    /// with respect to the time interval between samples.
    /// </summary>
    public class SpectrumAnalyzer
    {
        public class DataSample {
            public double TimeSeconds;
            public double Value;
        }

        public SpectrumAnalyzer()
        {
        }

        /// <summary>
        /// Rounds a value down to the power of two used for an exponent that
        /// matches the number.
        /// </summary>
        /// <param name="input">The input value</param>
        /// <param name="exponent">Sets the exponenet such that 2**exponent = input.</param>
        /// <returns>The power of two nearest to the input and less than input.</returns>
        /// <remarks>Note that if input is a power of two, the input is returned and
        /// the exponent is set properly.</remarks>
        public static int RoundDownToPowerOfTwo(int input, out int exponent)
        {
            // Example: 1000 returns 512 with exponent 9, and 1024 returns itself with exponent 10.
            // An input of 0 or less returns 0 with exponent -1.
            exponent = 0;
            int guess = 1; // 2 ** 0

            while (guess <= input)
            {
                exponent++;
                guess <<= 1; // guess *= 2
            }
            exponent--;

            return guess >> 1;
        }

        public static Spectrum Fft(
            List<DataSample> _samples, int startIndex, int numSamplesPerFft, bool applySineWindow)
        {
            // FFT requires a power of two number of samples.
            int nPowerOfTwo;
            int mPowerOfTwo;
            // Only the first nPowerOfTwo samples from startIndex are used, and the rest of
            // numSamplesPerFft is ignored. _samples must hold at least startIndex + nPowerOfTwo
            // items.
            nPowerOfTwo = RoundDownToPowerOfTwo(numSamplesPerFft, out mPowerOfTwo);

            // Figure out the width of a sample...
            double totalTime = _samples[startIndex + nPowerOfTwo - 1].TimeSeconds - _samples[startIndex].TimeSeconds;
            // Samples are taken as evenly spaced, so n samples span n - 1 gaps. Example: 8 samples
            // from 0 to 0.7 s give deltaTime 0.1 s and deltaF 1.25 Hz.
            double deltaTime = totalTime / ((double)(nPowerOfTwo - 1));
            double deltaF = 1 / (nPowerOfTwo * deltaTime);

            // Construct the data we intend to FFT.
            MathLib.Vect2[] cData = new MathLib.Vect2[nPowerOfTwo];

            double average = 0.0;

            for (int i = 0; i < nPowerOfTwo; i++)
            {
                cData[i].X = _samples[startIndex + i].Value;
                cData[i].Y = 0;
                // The input is real, so the imaginary part is zero.
                average += cData[i].X; // Accumulate the average value.
            }

            // Remove the DC component.
            average = average / nPowerOfTwo;

            // The mean is removed before windowing so the offset does not land in bin 0 and spread
            // into its neighbours.
            for (int i = 0; i < nPowerOfTwo; i++)
            {
                cData[i].X -= average;
            }

            // Apply the sine window...
            if (applySineWindow)
            {
                ApplySineWindow(cData);
            }

            // Get the FFT spectrum.
            ComplexLib.CFFT(true, mPowerOfTwo, ref cData);

            if (applySineWindow)
            {
                for (int h = 0; h < cData.Length; h++)
                {
                    // Scaling both parts by pi raises power by pi squared, about 9.94 dB.
                    cData[h].X *= Math.PI;
                    cData[h].Y *= Math.PI;
                }
            }

            // Every bin is kept, including the upper half above MaxFreq.
            double[] powerSpectrum = GetPowerSpectrum(cData);
            ConvertPowerToDb(powerSpectrum); // To dB.

            Spectrum spectrum = new Spectrum();
            spectrum.Power = powerSpectrum;
            spectrum.DeltaFreq = deltaF;

            // Done...
            return spectrum;
        }

        /// <summary>
        /// Applies the sine window to the samples.
        /// </summary>
        /// <param name="cData"></param>
        public static void ApplySineWindow(MathLib.Vect2[] cData)
        {
            double N = cData.Length;

            for (int i = 0; i < N; i++)
            {
                // The window is 0 at i = 0 and 1 at i = N / 2. Because it divides by N, it does
                // not return to 0 at i = N - 1.
                double sineWindow = Math.Sin((i * Math.PI) / N);

                cData[i].X *= sineWindow;
                cData[i].Y *= sineWindow;
            }
        }

        /// <summary>
        /// Removes the DC component from the data.
        /// </summary>
        public static void RemoveDCComponent(MathLib.Vect2[] cData)
        {
            // Same mean removal as done inline in Fft; only X is adjusted.
            double N = cData.Length;
            double sumX = 0;
            double averageX;

            // Eliminate the DC component from the data.
            for (int i = 0; i < N; i++)
            {
                sumX += cData[i].X;
            }

            averageX = sumX / N;

            for (int i = 0; i < N; i++)
            {
                cData[i].X -= averageX;
            }
        }

        public static double[] GetPowerSpectrum(MathLib.Vect2[] cData)
        {
            double[] ret = new double[cData.Length];

            // Convert the FFT sum to a "power" spectrum.
            for (int i = 0; i < cData.Length; i++)
            {
                // Squared magnitude, with no scaling by the number of points.
                ret[i] = cData[i].X * cData[i].X + cData[i].Y * cData[i].Y;
            }

            return ret;
        }

        public static double[] GetAmplitudes(MathLib.Vect2[] cData)
        {
            double[] ret = new double[cData.Length];

            // Convert the FFT sum to amplitudes.
            for (int i = 0; i < cData.Length; i++)
            {
                ret[i] = Math.Sqrt(cData[i].X * cData[i].X + cData[i].Y * cData[i].Y);
            }

            return ret;
        }

        /// <summary>
        /// Converts a power spectrum into decibels.
        /// </summary>
        /// <param name="powerSpectrum"></param>
        public static void ConvertPowerToDb(double[] powerSpectrum)
        {
            // Convert the power values to decibels.
            for (int i = 0; i < powerSpectrum.Length; i++)
            {
                // Zero bins stay 0, which reads as 0 dB, the same as a power of 1. Example: a
                // power of 100 gives 20 dB.
                if (powerSpectrum[i] > 0) // Don't take the log of zero...
                {
                    powerSpectrum[i] = 10.0 * Math.Log10(powerSpectrum[i]);
                }
            }
        }
    }
}
