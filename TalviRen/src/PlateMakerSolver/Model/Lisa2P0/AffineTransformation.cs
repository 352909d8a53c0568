/*
 * Fits the least-squares affine map u = A·x + B·y + U0, v = C·x + D·y + V0 that takes points of
 * the first array to the matching points of the second. It exposes the map both as coefficients
 * and as scale, stretch, skew and rotation. The constructor runs the fit before the decomposition,
 * which reads AffineTransform, so that order is required. Transform and TransformInverse apply the
 * map and its inverse to single points.
 */
using System;
using System.Linq;

namespace PlateMakerSolver.Model.Lisa2P0
{
    public class AffineTransformation
    {
        public AffineTransformType AffineTransform { get; private set; }
        public GeometricTransformType GeometricTransform { get; private set; }
        public double Error { get; private set; }
        public double[] DistanceErrors { get; private set; }

        /// <summary>
        /// Arrays are paired by index, and the second needs at least as many entries as the first.
        /// Fewer than three pairs, or collinear points, make the normal matrix singular.
        /// </summary>
        public AffineTransformation(PlateCoordinate[] plateCoordinates1, PlateCoordinate[] plateCoordinates2)
        {
            CalculateAffineFit(plateCoordinates1, plateCoordinates2);
            CalculateGeometricTransform();
        }
        //compute affine Alignment between two star lists
        //Points from list1 must correspond to points in list 2

        private void CalculateAffineFit(PlateCoordinate[] plateCoordinates1, PlateCoordinate[] plateCoordinates2)
        {
            int i, j;
            double X1, Y1, X2, Y2;
            // Matrices and vectors are 1-based; index 0 is unused.
            double[,] A = new double[4, 4];
            double[,] B = new double[4, 4];
            double[] C = new double[4];
            double[] D = new double[4];
            
            AffineTransform = new AffineTransformType();
            // DistanceErrors holds one entry per point pair.
            DistanceErrors = new double[plateCoordinates1.Count()];
            int N;
            double SumX = 0, SumY = 0, SumX2 = 0, SumY2 = 0, SumXY = 0, SumU = 0, SumV = 0, SumUX = 0, SumUY = 0, SumVX = 0, SumVY = 0;
            N = 0;
            for (i = 0; i < plateCoordinates1.Count(); i++)
            {
                X1 = plateCoordinates1[i].x;
                Y1 = plateCoordinates1[i].y;
                X2 = plateCoordinates2[i].x;
                Y2 = plateCoordinates2[i].y;
                N++;
                SumX += X1;
                SumY += Y1;
                SumX2 += X1 * X1;
                SumY2 += Y1 * Y1;
                SumXY += X1 * Y1;
                SumU += X2;
                SumV += Y2;
                SumUX += X2 * X1;
                SumUY += X2 * Y1;
                SumVX += Y2 * X1;
                SumVY += Y2 * Y1;
            }

            // Normal equations: both fits share the same 3x3 matrix of sums over (x, y, 1). C and
            // D hold the right-hand sides for u and v.
            B[1, 1] = SumX2;
            B[1, 2] = SumXY;
            B[1, 3] = SumX;
            B[2, 1] = SumXY;
            B[2, 2] = SumY2;
            B[2, 3] = SumY;
            B[3, 1] = SumX;
            B[3, 2] = SumY;
            B[3, 3] = N;

            // Solve overwrites its matrix, so each call gets its own copy.
            for (i = 1; i <= 3; i++)
                for (j = 1; j <= 3; j++)
                    A[i, j] = B[i, j];

            C[1] = SumUX;
            C[2] = SumUY;
            C[3] = SumU;
            D[1] = SumVX;
            D[2] = SumVY;
            D[3] = SumV;


            Solve(ref A, ref C, 3);
            Solve(ref B, ref D, 3);
            AffineTransform.A = C[1];
            AffineTransform.B = C[2];
            AffineTransform.U0 = C[3];
            AffineTransform.C = D[1];
            AffineTransform.D = D[2];
            AffineTransform.V0 = D[3];

            SumXY = 0;
            N = 0;
            for (i = 0; i < plateCoordinates1.Count(); i++)
            {
                X1 = plateCoordinates1[i].x;
                Y1 = plateCoordinates1[i].y;
                X2 = plateCoordinates2[i].x;
                Y2 = plateCoordinates2[i].y;
                
                // Squared residual per pair. Their sum gives Error as an RMS, while DistanceErrors
                // keeps each pair's Euclidean distance; e.g. residuals 3 and 4 give 5.
                DistanceErrors[i] = Math.Pow(X2 - (AffineTransform.A * X1 + AffineTransform.B * Y1 + AffineTransform.U0), 2);
                DistanceErrors[i] = DistanceErrors[i] + Math.Pow(Y2 - (AffineTransform.C * X1 + AffineTransform.D * Y1 + AffineTransform.V0), 2);
                SumXY += DistanceErrors[i];
                N++;
                DistanceErrors[i] = Math.Sqrt(DistanceErrors[i]);
            }

            Error = Math.Sqrt(SumXY / N);
        }

        /// <summary>
        /// Gauss-Jordan elimination with full pivoting on 1-based arrays of size N, at most 49
        /// given the index arrays. BM is replaced by the solution and Am by the inverse. Returns
        /// false as soon as a pivot is exactly zero, leaving both partly reduced.
        /// </summary>
        private bool Solve(ref double[,] Am, ref double[] BM, int N)
        {
            var I = new int[50];
            var J = new int[50];
            var P = new int[50];
            int K1;
            int IJ = 0, K = 0, L, LL;
            double A, B, C, D;
            bool E = true;

            for (L = 1; L <= N; L++)
            {
                P[L] = 0;
            }

            // P marks columns already used as pivots. Each pass picks the largest element among
            // the unused rows and columns.
            for (K1 = 1; K1 <= N; K1++)
            {
                A = 0;
                for (L = 1; L <= N; L++)
                {
                    if (P[L] != 1)
                    {
                        for (LL = 1; LL <= N; LL++)
                        {
                            if (P[LL] != 0) continue;
                            if (Math.Abs(Am[L, LL]) >= A)
                            {
                                A = Math.Abs(Am[L, LL]);
                                K = L;
                                IJ = LL;
                            }
                        }
                    }
                }

                P[IJ]++;
                if (K != IJ)
                {
                    for (LL = 1; LL <= N; LL++)
                    {
                        D = Am[K, LL];
                        Am[K, LL] = Am[IJ, LL];
                        Am[IJ, LL] = D;
                    }
                    D = BM[K];
                    BM[K] = BM[IJ];
                    BM[IJ] = D;
                }
                I[K1] = K;
                J[K1] = IJ;
                if (Am[IJ, IJ] == 0)
                {
                    return false;
                }
                // Normalises the pivot row, then clears the pivot column in every other row.
                B = 1 / Am[IJ, IJ];
                Am[IJ, IJ] = 1;
                for (LL = 1; LL <= N; LL++)
                {
                    Am[IJ, LL] = Am[IJ, LL] * B;
                }
                BM[IJ] = BM[IJ] * B;

                for (L = 1; L <= N; L++)
                {
                    if (L == IJ) continue;
                    C = Am[L, IJ];
                    Am[L, IJ] = 0;
                    for (LL = 1; LL <= N; LL++)
                    {
                        Am[L, LL] = Am[L, LL] - Am[IJ, LL] * C;
                    }
                    BM[L] = BM[L] - BM[IJ] * C;

                }
            }

            // Undoes the row swaps as column swaps in reverse order to unscramble the inverse; BM
            // needs no change.
            for (LL = N; LL >= 1; LL -= 1)
            {
                if (J[LL] == I[LL]) continue;
                for (L = 1; L <= N; L++)
                {
                    D = Am[L, J[LL]];
                    Am[L, J[LL]] = Am[L, I[LL]];
                    Am[L, I[LL]] = D;
                }
            }

            return E;
        }

        /// <summary>
        /// Decomposes the fit as A = s·cosθ, B = −s·sinθ, C = s·k·(sinθ + t·cosθ), D = s·k·(cosθ −
        /// t·sinθ), with Scale s, Stretch k, Skew t and Rotation θ. Then AD − BC = s²k, which gives
        /// k.
        /// </summary>
        private void CalculateGeometricTransform()
        {
            GeometricTransform = new GeometricTransformType();

            double AA = Math.Sqrt(AffineTransform.A * AffineTransform.A + AffineTransform.B * AffineTransform.B);
            double S = (AffineTransform.A * AffineTransform.D - AffineTransform.B * AffineTransform.C) / (AA * AA);
            double T, co1, si1;

            double TH = Math.Atan2(-AffineTransform.B, AffineTransform.A);
            si1 = Math.Sin(TH);
            co1 = Math.Cos(TH);
            // Solves for t from D or from C, whichever divides by the larger of |sinθ| and |cosθ|.
            // E.g. A = 0, B = −2, C = 2, D = 0 give s = 2, k = 1 and θ = π/2, and the D form gives
            // t = 0.
            if (Math.Abs(si1) > Math.Abs(co1))
            {
                T = (co1 - (AffineTransform.D / (AA * S))) / si1;
            }
            else
            {
                T = (-si1 + (AffineTransform.C / (AA * S))) / co1;
            }

            GeometricTransform.Scale = AA;
            GeometricTransform.Stretch = S;
            GeometricTransform.Skew = T;
            GeometricTransform.Rotation = TH;
            GeometricTransform.U0 = AffineTransform.U0;
            GeometricTransform.V0 = AffineTransform.V0;
        }

        public PlateCoordinate Transform(PlateCoordinate coor)
        {
            double x = AffineTransform.A * coor.x + AffineTransform.B * coor.y + AffineTransform.U0;
            double y = AffineTransform.C * coor.x + AffineTransform.D * coor.y + AffineTransform.V0;

            return new PlateCoordinate(x, y);
        }

        public PlateCoordinate TransformInverse(PlateCoordinate coor)
        {
            double x, y;

            // Removes the offset, then inverts the 2x2 part by its determinant; a singular map
            // returns (0, 0).
            double a = AffineTransform.A * AffineTransform.D - AffineTransform.C * AffineTransform.B;
            if (a != 0)
            {
                x = (AffineTransform.D * (coor.x - AffineTransform.U0) - AffineTransform.B * (coor.y - AffineTransform.V0)) / a;
                y = (-AffineTransform.C * (coor.x - AffineTransform.U0) + AffineTransform.A * (coor.y - AffineTransform.V0)) / a;
            }
            else
            {
                x = 0;
                y = 0;
            }

            return new PlateCoordinate(x, y);
        }
    }
}
