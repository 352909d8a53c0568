/*
 * Performs radix-2 complex FFTs in one and two dimensions on power-of-two grids of MathLib.Vect2
 * values, and builds the fields that feed them: apodized pupil apertures with Zernike or supplied
 * phase, random phase screens and point sources. It then reduces transformed grids to magnitude,
 * intensity, real part, power spectrum or autocorrelation. Almost every method takes M and works
 * on a Px = 2^M square, so callers pass the same M through a chain such as
 * MakeApertureFromZernikes, CFFT2D, ReOrder and Intensity. CFFT2D drives CFFT slice by slice and
 * reports progress through the shared static FFTInProgress event.
 */
using System;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;

namespace ValleRa
{
    public class ComplexLib
    {
        public delegate void FFTInProgressEventHandler(string S);

        /// <summary>
        /// Static, so every subscriber hears progress from every CFFT2D call in the process; the
        /// string is a fraction from 0 to 1 formatted by Conversions.ToString.
        /// </summary>
        public static event FFTInProgressEventHandler FFTInProgress;
        /// <summary>
        /// In-place transform of the first N = 2^M entries of Data, which must hold at least N
        /// entries. A forward transform uses negative-angle twiddles and divides every result by N.
        /// The inverse uses positive angles and no scaling, so an inverse after a forward restores
        /// the input.
        /// </summary>
        public static void CFFT(bool ForwardDir, int M, ref MathLib.Vect2[] Data)
        {
            long N, I, J, K, L, L1, LE1, LE2;
            double C, S, T1, T2, U1, U2, Z;

            N = checked((long)Math.Round(Math.Pow(2.0, M)));
            J = 0;
            for (I = 0; I <= N - 2; I++)
            {
                if (I < J)
                {
                    MathLib.Vect2 T = Data[checked((int)I)];
                    Data[(int)I] = Data[(int)J];
                    Data[(int)J] = T;
                }
                K = checked((long)Math.Round(N / 2.0));
                while (K <= J)
                {
                    J = J - K;
                    K = checked((long)Math.Round(K / 2.0));
                }
                J = J + K;
            }
            // C and S hold the unit root for the current stage, starting at angle π for the
            // 2-point butterflies.
            C = -1.0;
            S = 0.0;
            LE2 = 1L;
            for (L = 0; L <= M - 1; L++)
            {
                LE1 = LE2;
                LE2 = 2 * LE2;
                U1 = 1.0;
                U2 = 0.0;
                for (J = 0L; J <= LE1 - 1; J++)
                {
                    // Butterfly: the element LE1 further on is rotated by the twiddle U, then
                    // subtracted from and added to element I.
                    for (I = J; I <= N - 1; I = checked(I + LE2))
                    {
                        L1 = checked(I + LE1);
                        T1 = U1 * Data[(int)L1].X - U2 * Data[(int)L1].Y;
                        T2 = U1 * Data[(int)L1].Y + U2 * Data[(int)L1].X;
                        Data[(int)L1].X = Data[(int)I].X - T1;
                        Data[(int)L1].Y = Data[(int)I].Y - T2;
                        Data[(int)I].X = Data[(int)I].X + T1;
                        Data[(int)I].Y = Data[(int)I].Y + T2;
                    }
                    // Multiplies U by C + iS, advancing the twiddle one step for the next J.
                    Z = U1 * C - U2 * S;
                    U2 = U1 * S + U2 * C;
                    U1 = Z;
                }
                // Half-angle update for the next stage; S must be computed before C is overwritten
                // because it reads the old C. After stage 0, C = −1 gives S = 1 (−1 when forward)
                // and C = 0, a quarter turn for the 4-point butterflies.
                S = Math.Sqrt((1.0 - C) / 2.0);
                if (ForwardDir)
                    S = -S;
                C = Math.Sqrt((1.0 + C) / 2.0);
            }
            if (ForwardDir)
            {
                for (I = 0L; I <= N - 1; I++)
                {
                    Data[(int)I].X = Data[(int)I].X / N;
                    Data[(int)I].Y = Data[(int)I].Y / N;
                }
            }
        }

        /// <summary>
        /// Separable 2D transform of the top-left Px by Px block. It first transforms along the
        /// first index for each second index, then along the second index for each first index, so
        /// a forward call divides every value by Px twice. Row is one scratch buffer reused for
        /// every slice; CFFT only touches its first Px entries.
        /// </summary>
        public static void CFFT2D(bool ForwardDir, int M, ref MathLib.Vect2[,] Cdata)
        {
            int R, c;
            int Px;
            MathLib.Vect2[] Row = new MathLib.Vect2[10001];
            Px = checked((int)Math.Round(Math.Pow(2.0, M)));
            for (R = 0; R <= Px - 1; R++)
            {
                // Progress every eighth slice, spread over both passes: with Px = 256 the first
                // pass reports 0, 0.015625 and so on, the second starts at 0.5, and a final 1
                // follows.
                if (R % 8 == 0L)
                {
                    FFTInProgress?.Invoke(Conversions.ToString(R / (double)(2 * Px)));
                }
                for (c = 0; c <= Px - 1; c++)
                    Row[c] = Cdata[c, R];
                CFFT(ForwardDir, M, ref Row);
                for (c = 0; c <= Px - 1; c++)
                    Cdata[c, R] = Row[c];
            }
            for (c = 0; c <= Px - 1; c++)
            {
                if (c % 8 == 0L)
                {
                    FFTInProgress?.Invoke(Conversions.ToString((Px + c) / (double)(2 * Px)));
                }
                for (R = 0; R <= Px - 1; R++)
                    Row[R] = Cdata[c, R];
                CFFT(ForwardDir, M, ref Row);
                for (R = 0; R <= Px - 1; R++)
                    Cdata[c, R] = Row[R];
            }
            FFTInProgress?.Invoke(Conversions.ToString(1));
        }

        /// <summary>
        /// Swaps the two halves along each axis, moving element [0,0] to [Half,Half] and back, so
        /// two calls restore the grid for even Px. With M = 0, Half rounds to 0 and nothing moves.
        /// </summary>
        public static void ReOrder(int M, ref MathLib.Vect2[,] Cdata)
        {
            int i, j, Px, Half;
            MathLib.Vect2 T;
            Px = checked((int)Math.Round(Math.Pow(2d, M)));
            Half = checked((int)Math.Round(Px / 2d));
            for (i = 0; i <= Half - 1; i++)
            {
                for (j = 0; j <= Px - 1; j++)
                {
                    T = Cdata[i, j];
                    Cdata[i, j] = Cdata[i + Half, j];
                    Cdata[i + Half, j] = T;
                }
            }

            for (j = 0; j <= Half - 1; j++)
            {
                for (i = 0; i <= Px - 1; i++)
                {
                    T = Cdata[i, j];
                    Cdata[i, j] = Cdata[i, j + Half];
                    Cdata[i, j + Half] = T;
                }
            }
        }

        /// <summary>
        /// Weight for an annulus: 1 between r1 = RCO + 1.1774·Sigma and r2 = Rap − 1.1774·Sigma,
        /// with a Gaussian fall-off of deviation Sigma outside. Example: Sigma = 2, Rap = 100, R =
        /// 100 gives Dif = 2.3548 and exp(−5.545/8) = 0.5, so the edge radius gets half weight.
        /// </summary>
        public static double Apodize(double R, double RCO, double Rap, double Sigma)
        {
            double r1, r2, Dif = default;
            double FWHM;

            FWHM = 1.1774 * Sigma;
            r1 = RCO + FWHM;
            r2 = Rap - FWHM;
            if (R >= r1 & R <= r2)
                return 1;
            else
            {
                // If r1 exceeds r2, no radius returns 1, and a radius both below r1 and above r2
                // takes the outer distance R − r2 because that assignment runs second.
                if (R < r1)
                    Dif = r1 - R;
                if (R > r2)
                    Dif = R - r2;
                return Math.Exp(-Math.Pow(Dif, 2d) / (2d * Math.Pow(Sigma, 2d)));
            }

        }

        /// <summary>
        /// Same fall-off for a filled disc: 1 up to Rap − 1.1774·Sigma, Gaussian beyond it.
        /// </summary>
        public static double ApodizeCircle(double R, double Rap, double Sigma)
        {
            double r1;
            double FWHM;

            FWHM = 1.1774 * Sigma;

            r1 = Rap - FWHM;
            if (R <= r1)
                return 1;
            else
            {
                double Dif;
                Dif = R - r1;
                return Math.Exp(-Math.Pow(Dif, 2d) / (2d * Math.Pow(Sigma, 2d)));
            }
        }

        /// <summary>
        /// Copies the image into the top-left corner of a zero grid whose side is the next power of
        /// two at or above the larger image dimension, then runs a forward 2D transform. M is
        /// returned for later calls; a 300 by 200 image gives M = 9 and a 512 grid.
        /// </summary>
        public static void FFTOfImage(ref ImageLib.ImageType Im, ref MathLib.Vect2[,] Cdata, ref int M)
        {
            int NC, NR, r, c, Px;
            NC = Im.N1;
            NR = Im.N2;
            Px = Math.Max(NC, NR);
            M = GetM(Px);
            Px = checked((int)Math.Round(Math.Pow(2d, M)));
            // Px + 1 per side leaves an extra row and column; cells outside the image keep their
            // default zero value.
            Cdata = new MathLib.Vect2[Px + 1, Px + 1];
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                {
                    if (r < NC & c < NR)
                    {
                        Cdata[r, c].X = Im.Data[r, c];
                        Cdata[r, c].Y = 0.0;
                    }
                }
            }

            CFFT2D(true, M, ref Cdata);
        }
        /// <summary>
        /// Writes the magnitude of each transformed value into Im as a Px by Px float image, then
        /// calls ImageLib.AddImageInfo once the new data is in place.
        /// </summary>
        public static void ImageFromCdata(ref MathLib.Vect2[,] Cdata, ref ImageLib.ImageType Im, int M)
        {
            double[,] Data;
            int Px, r, c;
            Px = checked((int)Math.Round(Math.Pow(2.0, M)));
            Data = new double[Px + 1, Px + 1];
            Im.N1 = Px;
            Im.N2 = Px;
            Im.Data = new float[Px + 1, Px + 1];
            // Magnitude allocates its own array, replacing the Data created just above.
            Magnitude(M, Cdata, ref Data);
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                    Im.Data[r, c] = (float)Data[r, c];
            }

            ImageLib.AddImageInfo(ref Im);
        }

        /// <summary>
        /// Point spread function of a Zernike-aberrated aperture with Sigma fixed at 1. It
        /// forward-transforms the pupil, uses ReOrder to put zero frequency at the centre pixel
        /// [Px/2, Px/2], takes the squared modulus, then divides by the total so the entries sum to
        /// 1. An all-zero intensity makes Sum zero and every entry NaN.
        /// </summary>
        public static void MakePSFfromZernikes(double Rap, double RCO, double[] Z, int NumZ, int M, ref double[,] PSF)
        {
            int Px;
            double Sum;
            int r, c;
            // Placeholder; MakeApertureFromZernikes allocates the working Px by Px grid through
            // the ref parameter.
            MathLib.Vect2[,] Cdata = new MathLib.Vect2[2, 2];
            Px = checked((int)Math.Round(Math.Pow(2.0, M)));
            MakeApertureFromZernikes(Rap, RCO, 1d, Z, NumZ, M, ref Cdata);
            CFFT2D(true, M, ref Cdata);
            ReOrder(M, ref Cdata);
            Intensity(M, Cdata, ref PSF);

            // NOrmalize
            Sum = 0d;
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                    Sum = Sum + PSF[r, c];
            }
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                    PSF[r, c] = PSF[r, c] / Sum;
            }

        }

        /// <summary>
        /// Adds Nap apodized circular sub-apertures of radius RSubAp, evenly spaced in angle on a
        /// ring of radius Rap − RSubAp about the grid centre. Each carries the supplied Phase plus
        /// a linear tilt. Contributions are summed, so overlapping circles add as complex values.
        /// Phase must be at least Px by Px.
        /// </summary>
        public static void MakeSubAperturesFromPhase(double Rap, double RSubAp, int Nap, double Sigma, int M, double[,] Phase, ref MathLib.Vect2[,] CData, double Xtilt = 0d, double Ytilt = 0d)

        {
            int Px;
            double cs, rs;
            double atilt;
            double SubRad, Aval;
            int Rsq;
            int c, r, k;
            double SubCentX, SubCentY;
            double a;
            double ApNormal;
            double TotalFlux;
            double Flux;
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            CData = new MathLib.Vect2[Px - 1 + 1, Px - 1 + 1];
            // Pixels farther than RSubAp + 5·Sigma from a sub-aperture centre are skipped.
            Rsq = checked((int)Math.Round(RSubAp + 5.0 * Sigma));
            double Radius;
            Radius = Rap - RSubAp;
            TotalFlux = Nap * Math.PI * Math.Pow(Rap, 2);
            Flux = 1100;
            // Amplitude scale shared with the other aperture builders; for Px = 256 and Rap = 25
            // it is √1100 ≈ 33.17.
            ApNormal = Math.Sqrt(Flux) * Math.Pow(Px / 256.0, 2d) * (625d / Math.Pow(Rap, 2d));
            for (k = 0; k <= Nap - 1; k++)
            {
                // Sub-aperture k sits at angle 2πk/Nap; its X offset is compared with the row
                // offset rs and its Y offset with the column offset cs.
                a = k * 2d * Math.PI / Nap;
                SubCentX = Radius * Math.Cos(a);
                SubCentY = Radius * Math.Sin(a);
                for (r = 0; r <= Px - 1; r++)
                {
                    rs = r - Px / 2d;
                    for (c = 0; c <= Px - 1; c++)
                    {
                        cs = c - Px / 2d;
                        SubRad = Math.Sqrt(Math.Pow((SubCentX - rs), 2d) + Math.Pow(SubCentY - cs, 2d));
                        if (SubRad <= Rsq)
                        {
                            Aval = ApNormal * ApodizeCircle(SubRad, RSubAp, Sigma);
                            atilt = rs * Xtilt + cs * Ytilt;
                            CData[r, c].X = CData[r, c].X + Aval * Math.Cos(Phase[r, c] + atilt);
                            CData[r, c].Y = CData[r, c].Y + Aval * Math.Sin(Phase[r, c] + atilt);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Annular pupil centred at [Px/2, Px/2] with apodized edges, phase read from Phase, plus a
        /// tilt of r·Xtilt + c·Ytilt. Only a square of half-width Rsq = round(Rap + 5·Sigma) is
        /// written at indices r + Px/2, so Rsq must not exceed Px/2 − 1; every other cell stays
        /// zero.
        /// </summary>
        public static void MakeApertureFromPhase(double Rap, double RCO, double Sigma, int M, double[,] Phase, ref MathLib.Vect2[,] CData, double Xtilt = 0.0, double Ytilt = 0.0)
        {
            int Rsq;
            int r, c;
            int Px;
            double ir;
            double tilt;
            double Aval;
            double ApNormal;
            double TotalFlux;
            double Flux;
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            CData = new MathLib.Vect2[Px - 1 + 1, Px - 1 + 1];
            TotalFlux = Math.PI * (Math.Pow(Rap, 2d) - Math.Pow(RCO, 2d));
            Flux = 1100;
            ApNormal = Math.Sqrt(Flux) * Math.Pow(Px / 256d, 2d) * (625d / (Math.Pow(Rap, 2d) - Math.Pow(RCO, 2d)));
            Rsq = checked((int)Math.Round(Rap + 5 * Sigma));
            for (r = -Rsq; r <= Rsq; r++)
            {
                for (c = -Rsq; c <= Rsq; c++)
                {
                    ir = Math.Sqrt(Math.Pow(r, 2d) + Math.Pow(c, 2d));
                    Aval = ApNormal * Apodize(ir, RCO, Rap, Sigma);
                    tilt = r * Xtilt + c * Ytilt;
                    CData[checked((int)Math.Round(r + Px / 2d)), checked((int)Math.Round(c + Px / 2d))].X = Aval * Math.Cos(Phase[checked((int)Math.Round(r + Px / 2d)), checked((int)Math.Round(c + Px / 2d))] + tilt);
                    CData[checked((int)Math.Round(r + Px / 2d)), checked((int)Math.Round(c + Px / 2d))].Y = Aval * Math.Sin(Phase[checked((int)Math.Round(r + Px / 2d)), checked((int)Math.Round(c + Px / 2d))] + tilt);
                }
            }
        }
        /// <summary>
        /// Same annular pupil, with phase 2π times the Zernike wavefront at U = r/Rap, V = c/Rap,
        /// so the outer rim lies at unit radius. Points of the square that fall outside the grid
        /// are skipped by the bounds test.
        /// </summary>
        public static void MakeApertureFromZernikes(double Rap, double RCO, double Sigma, double[] Z, int NumZern, int M, ref MathLib.Vect2[,] CData)
        {
            int Rsq;
            int r, c;
            int r1, r2, Px;
            double ir;
            double Aval;
            double ApNormal;
            double U, V;
            double TotalFlux;
            double Flux;
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            CData = new MathLib.Vect2[Px - 1 + 1, Px - 1 + 1];
            TotalFlux = Math.PI * (Math.Pow(Rap, 2d) - Math.Pow(RCO, 2d));
            Flux = 1100;
            ApNormal = Math.Sqrt(Flux) * Math.Pow(Px / 256d, 2d) * (625d / (Math.Pow(Rap, 2d) - Math.Pow(RCO, 2d)));
            Rsq = checked((int)Math.Round(Rap + 5 * Sigma));
            for (r = -Rsq; r <= Rsq; r++)
            {
                for (c = -Rsq; c <= Rsq; c++)
                {
                    ir = Math.Sqrt(Math.Pow(r, 2d) + Math.Pow(c, 2d));
                    Aval = ApNormal * Apodize(ir, RCO, Rap, Sigma);
                    U = r / Rap;
                    V = c / Rap;
                    r1 = checked((int)Math.Round(r + Px / 2d));
                    r2 = checked((int)Math.Round(c + Px / 2d));
                    if (r1 >= 0 & r1 < Px & r2 >= 0 & r2 < Px)
                    {
                        CData[r1, r2].X = Aval * Math.Cos(2 * Math.PI * Wavefront(Z, NumZern, U, V));
                        CData[r1, r2].Y = Aval * Math.Sin(2 * Math.PI * Wavefront(Z, NumZern, U, V));
                    }
                }
            }
        }

        /// <summary>
        /// Phase over the whole grid, not only the pupil: 2π times the wavefront at the offset from
        /// the centre divided by Rap. Pixels farther than Rap from the centre get a U, V radius
        /// beyond 1.
        /// </summary>
        public static void MakePhaseFromZernikes(double Rap, double[] Z, int NumZern, int M, ref double[,] Phase)
        {
            int Px;
            int R, c;
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            Phase = new double[Px - 1 + 1, Px - 1 + 1];
            for (R = 0; R <= Px - 1; R++)
            {
                for (c = 0; c <= Px - 1; c++)
                {
                    var U = (R - Px / 2.0) / Rap;
                    var V = (c - Px / 2.0) / Rap;
                    Phase[R, c] = 2 * Math.PI * Wavefront(Z, NumZern, U, V);
                }
            }
        }

        /// <summary>
        /// RMS of the wavefront over an annulus from radius CO to 1, sampled on a 201 by 201 grid
        /// with step 0.01 over [−1, 1]. No mean is removed. A CO above 1 leaves sum at 0 and
        /// returns NaN.
        /// </summary>
        public static double RMSFromZernikes(double[] Z, int NumZern, double CO)
        {
            double i, k;
            double Rsq, t, sum = 0d, tsum = 0d;
            double U, V;

            var loopTo = 100d;
            for (i = -100d; i <= loopTo; i++)
            {
                var loopTo1 = 100d;
                for (k = -100d; k <= loopTo1; k++)
                {
                    Rsq = Math.Sqrt(Math.Pow(i, 2) + Math.Pow(k, 2)) / 100d;
                    if (Rsq <= 1d & Rsq >= CO)
                    {
                        U = i/100d;
                        V = k/100d;
                        sum = sum + 1d;
                        t = Wavefront(Z, NumZern, U, V);
                        tsum = tsum + Math.Pow(t, 2);
                    }
                }
            }
            return Math.Sqrt(tsum / sum);
        }

        /// <summary>
        /// Sums NumZern + 1 terms, indices 0 through NumZern, so Z needs at least NumZern + 1
        /// entries.
        /// </summary>
        public static double Wavefront(double[] Z, int NumZern, double U, double V)
        {
            double r = 0d;
            int i;

            for (i = 0; i <= NumZern; i++)
                r = r + Z[i] * MathLib.Zernike(i, U, V);
            return r;
        }


        public static void Magnitude(int M, MathLib.Vect2[,] Cdata, ref double[,] Data)
        {
            int Px, r, c;
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            Data = new double[Px - 1 + 1, Px - 1 + 1];
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                    Data[r, c] = Math.Sqrt(Math.Pow(Cdata[r, c].X, 2) + Math.Pow(Cdata[r, c].Y, 2));
            }
        }

        /// <summary>
        /// Replaces each value in place with its conjugate divided by the squared modulus rounded
        /// to an integer, so 3 + 4i becomes 0.12 − 0.16i. Where that rounded value is 0, the entry
        /// becomes 1e60 + 0i.
        /// </summary>
        public static void Invert(int M, MathLib.Vect2[,] Cdata)

        {
            int Px, r, c;
            int M2;
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                {
                    M2 = checked((int)Math.Round(Math.Pow(Cdata[r, c].X, 2d) + Math.Pow(Cdata[r, c].Y, 2d)));
                    if (M2 > 0)
                    {
                        Cdata[r, c].X = Cdata[r, c].X / M2;
                        Cdata[r, c].Y = -Cdata[r, c].Y / M2;
                    }
                    else
                    {
                        Cdata[r, c].X = 1E+60d;
                        Cdata[r, c].Y = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Squared modulus of each value; Magnitude is its square root, and Real keeps only X.
        /// </summary>
        public static void Intensity(int M, MathLib.Vect2[,] Cdata, ref double[,] Data)
        {
            int Px;
            int r, c;
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            Data = new double[Px - 1 + 1, Px - 1 + 1];
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                    Data[r, c] = Math.Pow(Cdata[r, c].X, 2) + Math.Pow(Cdata[r, c].Y, 2);
            }
        }
        /// <summary>
        /// Raises each value to the power 1/Gamma, so Gamma = 2 takes square roots; a negative
        /// input with a fractional exponent yields NaN.
        /// </summary>
        public static void Gamma(int M, double Gamma, double[,] Din, ref double[,] Dout)
        {
            int Px;
            int r, c;
            double Expon;
            Expon = 1 / Gamma;
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            Dout = new double[Px - 1 + 1, Px - 1 + 1];
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                    Dout[r, c] = Math.Pow(Din[r, c], Expon);
            }
        }
        public static void Real(int M, MathLib.Vect2[,] Cdata, ref double[,] Data)
        {
            int Px;
            int r, c;
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            Data = new double[Px - 1 + 1, Px - 1 + 1];
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                    Data[r, c] = Cdata[r, c].X;
            }
        }

        /// <summary>
        /// Random phase screen: fills the frequency grid with random amplitudes falling off as
        /// distance^(−11/6) from the centre and with uniform random phases. ReOrder then moves the
        /// centre to [0,0], an unscaled inverse transform follows, and the real part is kept. The
        /// centre pixel is zero, so the screen has no constant offset. M is a double and is rounded
        /// wherever an int is needed.
        /// </summary>
        public static void MakeASD(double M, double DiamFried, ref double[,] Phase)
        {
            int Px;

            int R, c;
            double Rsq, Amp;
            Random R2 = new Random();
            MathLib.Vect2[,] Cdata;

            Px = checked((int)Math.Round(Math.Pow(2, M)));
            Phase = new double[Px - 1 + 1, Px - 1 + 1];
            Cdata = new MathLib.Vect2[Px - 1 + 1, Px - 1 + 1];
            for (R = 0; R <= Px - 1; R++)
            {
                for (c = 0; c <= Px - 1; c++)
                {
                    Rsq = Math.Sqrt(Math.Pow(R - Px / 2.0, 2d) + Math.Pow(c - Px / 2.0, 2d));
                    if (Rsq > 0d)
                    {
                        Amp = Math.Sqrt(Math.Pow(DiamFried, -1.6667) * R2.NextDouble() * Math.Pow(Rsq, -11.0 / 3.0));
                        Amp = Amp * (1.0 + Math.Exp(-Rsq / 2.5));
                        Amp = Amp * 57.0 * Math.Pow(Px / 512.0, 0.83335);
                        var ang = 2.0 * Math.PI * R2.NextDouble();
                        Cdata[R, c].X = Amp * Math.Cos(ang);
                        Cdata[R, c].Y = Amp * Math.Sin(ang);
                    }
                    else
                    {
                        Cdata[R, c].X = 0.0;
                        Cdata[R, c].Y = 0.0;
                    }
                }
            }

            ReOrder(checked((int)Math.Round(M)), ref Cdata);
            CFFT2D(false, checked((int)Math.Round(M)), ref Cdata);
            Real(checked((int)Math.Round(M)), Cdata, ref Phase);
        }

        /// <summary>
        /// Adds a zenbetro with per-pixel phase step Xpix and YPix radians, which transforms to a
        /// point source.
        /// </summary>
        public static void AddSource(int M, double Xpix, double YPix, double Intensity, ref MathLib.Vect2[,] CData)
        {
            int Px;
            int r, c;
            double ang;

            // Adds a plane wave in place to an already allocated grid. With Px = 256 and Xpix =
            // 2π·10/256, a forward CFFT2D gathers it into first index 10, second index 0, with
            // value Intensity, since the forward pass divides by Px along each axis.
            Px = checked((int)Math.Round(Math.Pow(2, M)));
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                {
                    ang = r * Xpix + c * YPix;
                    CData[r, c].X = CData[r, c].X + Intensity * Math.Cos(ang);
                    CData[r, c].Y = CData[r, c].Y + Intensity * Math.Sin(ang);
                }
            }
        }

        /// <summary>
        /// Circular autocorrelation through the spectrum: the real data goes through an unscaled
        /// inverse transform, each value becomes its squared modulus, and a forward transform
        /// (dividing by Px twice) brings it back. Zero shift sits at [0,0], and shifts wrap around
        /// the grid edges.
        /// </summary>
        public static void Autocorrelate(int M, double[,] Data, ref MathLib.Vect2[,] AC)
        {
            int Px;
            int r, c;


            Px = checked((int)Math.Round(Math.Pow(2, M)));
            AC = new MathLib.Vect2[Px - 1 + 1, Px - 1 + 1];
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                {
                    AC[r, c].X = Data[r, c];
                    AC[r, c].Y = 0d;
                }
            }

            CFFT2D(false, M, ref AC);
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                {
                    AC[r, c].X = Math.Pow(AC[r, c].X, 2d) + Math.Pow(AC[r, c].Y, 2d);
                    AC[r, c].Y = 0d;
                }
            }

            CFFT2D(true, M, ref AC);
        }

        /// <summary>
        /// Squared modulus of the forward transform, with zero frequency left at [0,0]. Because the
        /// forward pass divides by Px², a constant input a gives a² at [0,0] and 0 elsewhere.
        /// </summary>
        public static void PowerSpectrum(int M, double[,] Data, ref double[,] PowerSpectrum)
        {
            int Px;
            int r, c;
            MathLib.Vect2[,] Cdata;

            Px = checked((int)Math.Round(Math.Pow(2, M)));
            PowerSpectrum = new double[Px - 1 + 1, Px - 1 + 1];
            Cdata = new MathLib.Vect2[Px - 1 + 1, Px - 1 + 1];
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                {
                    Cdata[r, c].X = Data[r, c];
                    Cdata[r, c].Y = 0d;
                }
            }

            CFFT2D(true, M, ref Cdata);
            for (r = 0; r <= Px - 1; r++)
            {
                for (c = 0; c <= Px - 1; c++)
                    PowerSpectrum[r, c] = Math.Pow(Cdata[r, c].X, 2) + Math.Pow(Cdata[r, c].Y, 2);
            }
        }

        /// <summary>
        /// Smallest M with 2^M ≥ N: N = 256 gives 8, N = 300 gives 9, and N ≤ 1 gives 0.
        /// </summary>
        public static int GetM(int N)
        {
            int M = 0;
            while (Math.Pow(2d, M) < N)
                M = checked(M + 1);
            return M;
        }
    }
}
