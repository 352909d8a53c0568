/*
 * Builds a synthetic star-field image from the optical and detector settings held in the public
 * fields, which MakeImage reads only when it runs. It fills the image header, derives the counts
 * scale, sky and read noise, and pixel scale, then projects UCAC4 stars around the given RA/Dec
 * onto the pixel grid. Each star is added as a 2D Gaussian. After the stars, noise is added to
 * every pixel, and saturation clipping comes last.
 */
using System;

namespace ValleRa
{
    public class SimulatedImage
    {
        public Int32 Xpixels;
        public Int32 Ypixels;
        public Double PixSize;
        public Double FocalLength;
        public Double ApDiam;  //Milimeters
        public Double ThroughPut;  //Percent
        public Double Saturation;  //Electrons
        public Double Gain;  //Electrons per ADU
        public Double QE; //Percent
        public Double ReadNoise;  // Electrons RMS
        public Double SkyBackGround;  //Magnitudes per square arcsecond
        public Double Exposure;  //seconds
        public Double RMS;


        public SimulatedImage()
        {
            Xpixels = 1000;
            Ypixels = 1000;
            PixSize = 9;
            FocalLength = 1000;
            ApDiam = 100;
            ThroughPut = 60;
            Saturation = 65000;
            Gain = 1.6;
            QE = 50;
            ReadNoise = 10;
            SkyBackGround = 20;
            Exposure = 10;
            RMS = 2;
    }

        public void MakeImage(ref ImageLib.ImageType Im, Double RARad, Double DecRad, Double AngleRad)
        {
            double TimeCoef = 4 * Math.Pow(10, 6);
            double Collecting;
            double CountsExp;
            double SkyNoise;
            double Eff;
            double QEFrac;
            double Amp2;
            double Resolution;
            double RMSpix;
            double XWidthRad;
            double YWidthRad;
            double NPixSq;
            double Screen;
            double MaxStars;
            UCAC4.UC4Type[] U;
            Int32 N1 = 0;
            Int32 NN = 0;
            double FullWidthRad;
            Boolean IsVisible = false;
            Projection Proj = new Projection(false);
            MathLib.Vect2 Coord;
            double Epoch;
            double RAJ2000 = 0;
            double DecJ2000 = 0;
            double Inten;
            Boolean OnScreen;
            Int32 i;

            Im.BitsPerPix = -32;
            Im.NAxis = 2;
            Im.N1 = Xpixels;
            Im.N2 = Ypixels;
            Im.Simple = true;
            Im.XPixSize = PixSize;
            Im.YPixSize = PixSize;
            Im.XBinning = 1;
            Im.YBinning = 1;
            Im.AptDiam = ApDiam;
            Im.BScale = 1;
            Im.BZero = 0;
            Im.FocalLength = FocalLength;
            Im.EGain = Gain;
            Im.Exposure = Exposure;
            Im.RARad = RARad;
            Im.DecRad = DecRad;
            // Indices run 0..N1 and 0..N2, but every loop in this class touches only 0..N1-1 and
            // 0..N2-1.
            Im.Data = new float[Im.N1 + 1, Im.N2 + 1];

            Epoch = 2015;
            // ApDiam/20 turns the diameter in millimeters into a radius in centimeters: 100 mm
            // gives 5 cm, so about 78.5 square centimeters.
            Collecting = Math.PI * Math.Pow((ApDiam / 20), 2);  // Square centimeters
            Eff = ThroughPut / 100;
            QEFrac = QE / 100;
            // Total electrons for a magnitude-0 source: with defaults, 10 × 78.54 × 4e6 × 0.6 ×
            // 0.5 ≈ 9.42e8.
            CountsExp = Exposure * Collecting * TimeCoef * Eff * QEFrac;
            // Arcseconds per pixel: micrometers to millimeters, divided by focal length for
            // radians, times arcseconds per radian; defaults give about 1.856.
            Resolution = PixSize / 1000 / FocalLength * 206264.80624709636;
            // Sky electrons per pixel are pixel area × 10^(-0.4 × sky magnitude) × CountsExp,
            // about 3.445 × 1e-8 × 9.42e8 ≈ 32.5, and the noise is its square root, about 5.7.
            SkyNoise = Math.Sqrt(Math.Pow(Resolution, 2) * Math.Pow(10, -0.4 * SkyBackGround) * CountsExp);
            // Sky and read noise add in quadrature: sqrt(32.5 + 100) ≈ 11.5 electrons.
            Amp2 = Math.Sqrt(Math.Pow(SkyNoise, 2) + Math.Pow(ReadNoise, 2));
            // Gaussian sigma in pixels for DrawStar; defaults give 2 / 3.712 ≈ 0.54.
            RMSpix = RMS / (2*Resolution);
            // Pixels per radian, about 111,111 with defaults, so 1000 pixels span about 0.009 rad.
            Screen = (206264.80624709636 / Resolution);
            XWidthRad = (double)(Im.N1) / Screen;
            YWidthRad = (double)(Im.N2) / Screen;
            FullWidthRad = Math.Sqrt(Math.Pow(XWidthRad, 2) + Math.Pow(YWidthRad, 2));
            NPixSq = XWidthRad * YWidthRad;
            Proj.SetScreen((double)Im.N1 / 2, (double)Im.N2 / 2, Screen);
            Proj.SetProjectionJ2000(RARad, DecRad, -AngleRad);
            // Stars are drawn only when this area test passes; defaults give 8.1e-5 × 3249 ≈ 0.26.
            // Otherwise the image holds only noise.
            if ((NPixSq * 3249) < 50)
            {
                // The buffer holds 250001 entries while 250000 is passed as its capacity, and
                // MaxStars caps the stars requested; NN receives the count returned.
                U = new UCAC4.UC4Type[250001];
                MaxStars = 20000;
                UCAC4.MakeUC4Catalog(RARad, DecRad, FullWidthRad, (Int32)(Math.Round(MaxStars)), U, ref NN, 250000);
                if (NN > 0)
                {
                    for (i = 0; i <= NN - 1; i++)
                    {
                        double Mag;
                        UCAC4.UC4ToRad(U[i], Epoch, ref RAJ2000, ref DecJ2000);
                        // Catalog magnitudes are integers scaled by 1000, so 12345 becomes 12.345.
                        Mag = (double)U[i].Mag / 1000;
                        Coord = Proj.J2000ToScreen(RAJ2000, DecJ2000, ref IsVisible);
                        // The test is strict, so stars exactly on row or column 0 or on the far
                        // edge are skipped.
                        OnScreen = ((Coord.X > 0) && (Coord.Y > 0) && (Coord.X < Im.N1) && (Coord.Y < Im.N2));
                        if (IsVisible && OnScreen)
                        {
                            // Total star flux in ADU: a magnitude-10 star gives 9.42e8 × 1e-4 /
                            // 1.6 ≈ 5.9e4.
                            Inten = CountsExp * Math.Pow(10, -0.4 * Mag) / Gain;
                            DrawStar(ref Im, Inten, Coord.X, Coord.Y, RMSpix);
                            N1 = N1 + 1;
                        }
                    }
                }
            }
            // Noise is converted to ADU here, about 11.5 / 1.6 ≈ 7.2.
            AddGaussianNoise(ref Im, Amp2 / Gain);
            // Clipping runs after the noise step, so no pixel ends above Saturation.
            Saturate(ref Im, Saturation);
        }

        /// <summary>
        /// Only values above SatVal are clamped; negative values left by the noise stay as they
        /// are.
        /// </summary>
        public void Saturate(ref ImageLib.ImageType Im, double SatVal)
        {
            for (int i = 0; i <= Im.N1 - 1; i++)
            {
                for (int j = 0; j <= Im.N2 - 1; j++)
                {
                    if (Im.Data[i, j] > SatVal) Im.Data[i, j] = (float)SatVal;
                }
            }
        }

        /// <summary>
        /// Adds a normalized Gaussian whose pixel sum approaches Inten, so overlapping stars
        /// accumulate. The window is ±4 sigma, clamped to the image, and flux outside it or off the
        /// edge is dropped.
        /// </summary>
        private void DrawStar(ref ImageLib.ImageType Im, double Inten, double X, double Y, double Sigma)
        {
            double R2;
            double A;
            double Amp;

            // Only draw over a range of plus/minus 4 Sigma

            int Min1 = (int)(Math.Round(X - 4 * Sigma));
            if (Min1 < 0) Min1 = 0;
            int Max1 = (int)(Math.Round(X + 4 * Sigma));
            if (Max1 >= Im.N1) Max1 = Im.N1 - 1;
            int Min2 = (int)(Math.Round(Y - 4 * Sigma));
            if (Min2 < 0) Min2 = 0;
            int Max2 = (int)(Math.Round(Y + 4 * Sigma));
            if (Max2 >= Im.N2) Max2 = Im.N2 - 1;

            // Draw the star according to the Gaussian Model

            Amp = Inten / (2 * Math.PI * Math.Pow(Sigma, 2));
            for (int m1 = Min1; m1 <= Max1; m1++)
            {
                for (int m2 = Min2; m2 <= Max2; m2++)
                {
                    R2 = Math.Pow((X - m1), 2) + Math.Pow((Y - m2), 2);
                    A = Amp * Math.Exp(-R2 / (2 * Math.Pow(Sigma, 2)));
                    Im.Data[m1, m2] += (Single)A;
                }
            }
        }

        /// <summary>
        /// Each pixel gets its own draw from MathLib.GaussianRandomVariable, passed the variance
        /// and RMS, added to the existing value.
        /// </summary>
        private void AddGaussianNoise(ref ImageLib.ImageType Im, double RMS)
        {
            double Val;

            double Variance = Math.Pow(RMS, 2);
            for (int m = 0; m <= Im.N1 - 1; m++)
            {
                for (int n = 0; n <= Im.N2 - 1; n++)
                {
                    Val = MathLib.GaussianRandomVariable(Variance, RMS);
                    Im.Data[m, n] += (float)Val;
                }
            }
        }


    }
}
