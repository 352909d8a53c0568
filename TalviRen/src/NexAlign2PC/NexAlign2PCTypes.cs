/*
 * Holds the types used to match two star lists and fit an affine map between them, plus the
 * fitting routine. A MatchListType pairs an index into each list. The AffineFitCl constructor
 * takes the matches marked Used and solves least-squares normal equations for six coefficients
 * with the Gauss-Jordan routine GJ, writing them into the caller's AffineTransformType. It then
 * fills the caller's DistError with each match's residual distance and stores the root-mean-square
 * residual of the used matches in AffineFit. AffToGeo, AffineTransform and AffineTransformInverse
 * work on a fitted AffineTransformType afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace NexAlign2PC
{
    public class MatchListType
    {
        public int StarList1Index;
        public int StarList2Index;
        /// <summary>
        /// Not set by either constructor, so it starts at 0.
        /// </summary>
        public int Votes;
        public bool Used;

        public MatchListType(int index1, int index2, bool used)
        {
            StarList1Index = index1;
            StarList2Index = index2;
            Used = used;
        }
        public MatchListType()
        {
            StarList1Index = 0;
            StarList2Index = 0;
            Used = false;
        }
    }

    public class AffineFitCl
    {
        /// <summary>
        /// Root-mean-square distance, over used matches only, between each StarList2 position and
        /// the mapped StarList1 position.
        /// </summary>
        public double AffineFit;
        /************************************************************************
         *    AffineFit takes as input a STarlist1, an StarList2 and a Matchlist*
         *    and returns an affine mapping the U,V of STarlist1 into X,Y      *
         *    of Starlist2 for those entries that have bene USED in Matchlist. *
         ************************************************************************/
        public AffineFitCl(
                                List<StarListType> StarList1, List<StarListType> StarList2,
                                List<MatchListType> MatchList, int NumMatch, AffineTransformType Aff,
                                double[] DistError)
        {
	        // Arrays are one-based to match GJ: index 0 of every row, column and vector is never
	        // read.
	        double[,] C = new double[4,4];
	        double[,] D = new double[4,4];
	        double[] sx = new double[4];
            double[] sy = new double[4];
	        double sum2, Ucen, Vcen, Xcen, Ycen, n, Sx2, Sy2, Sxy, Ux, Uy, Vx, Vy,
		      sumx, sumy, sumXcen, sumYcen, NumUsed;
            int i, j, k, l;

            Sx2 = 0; Sy2 = 0; Sxy = 0; Ux = 0; Uy = 0; Vx = 0; Vy = 0; NumUsed = 0; sumx = 0; sumy = 0; sumXcen = 0; sumYcen = 0;

            // Only the first NumMatch entries are read, and each StarList1Index and StarList2Index
            // must be valid for its list.
            for (i = 0; i < NumMatch; i++)
                 if( MatchList[i].Used == true) {
                    k = MatchList[i].StarList1Index;
                    l = MatchList[i].StarList2Index;

                    Ucen = StarList1[k].Xcen;
                    Vcen = StarList1[k].Ycen;
                    Xcen = StarList2[l].Xcen;
                    Ycen = StarList2[l].Ycen;

                    NumUsed++;
                    sumx  +=  Ucen;
                    sumy  +=  Vcen;
                    Sx2 +=  Ucen*Ucen;
                    Sy2 +=  Vcen*Vcen;
                    Sxy +=  Ucen*Vcen;
                    sumXcen +=  Xcen;
                    sumYcen +=  Ycen;
                    Ux +=  Xcen*Ucen;
                    Uy +=  Xcen*Vcen;
                    Vx +=  Ycen*Ucen;
                    Vy +=  Ycen*Vcen;
                 }

            // Normal equations for X = A*U + B*V + U0 over the used pairs; the same matrix serves
            // Y = C*U + D*V + V0 with another right-hand side, and it is nonsingular only with at
            // least three used matches not all on one line.
            C[1,1] = Sx2; C[1,2] = Sxy;   C[1,3] = sumx;
            C[2,1] = Sxy;  C[2,2] = Sy2;   C[2,3] = sumy;
            C[3,1] = sumx; C[3,2] = sumy;  C[3,3] = NumUsed;
  
            for(j = 1; j <= 3; j++)
            {
                for (k = 1; k <= 3; k++)
                {
                    // GJ overwrites its matrix, so the second solve needs its own unreduced copy.
                    D[j,k] = C[j,k];
                }
            }

            // Ux, Uy and sumXcen are sums of X*U, X*V and X; Vx, Vy and sumYcen are the same for
            // Y.
            sx[1] = Ux; sx[2] = Uy; sx[3] = sumXcen;
            sy[1] = Vx; sy[2] = Vy; sy[3] = sumYcen;

            GJ(ref D, ref sx, 3);   
            GJ(ref C, ref sy, 3);      

            // Results reach the caller only through the Aff object it passed in.
            Aff.A = sx[1]; Aff.B = sx[2]; Aff.U0 = sx[3];
            Aff.C = sy[1]; Aff.D = sy[2]; Aff.V0 = sy[3];

            sum2 = 0; n = 0;

            // Residuals are computed for every match, used or not, but only used ones enter the
            // mean; DistError must have at least NumMatch entries.
            for (k = 0; k < NumMatch; k++)
            {
                i = MatchList[k].StarList1Index;
                j = MatchList[k].StarList2Index;

                Ucen = StarList1[i].Xcen;
                Vcen = StarList1[i].Ycen;
                Xcen = StarList2[j].Xcen;
                Ycen = StarList2[j].Ycen;

                DistError[k] = Math.Pow((Xcen - (Aff.A*Ucen + Aff.B*Vcen + Aff.U0)), 2);
                DistError[k] = DistError[k] +  Math.Pow((Ycen - (Aff.C*Ucen + Aff.D*Vcen + Aff.V0)), 2);

                if (MatchList[k].Used == true)
                {
                    sum2 = sum2 + DistError[k];
                    n = n + 1;
                }

                DistError[k] = Math.Sqrt(DistError[k]);
            }

            // e.g. used residuals of 3 and 4 give sqrt((9 + 16) / 2) ≈ 3.54; with no used match n
            // is 0 and the result is NaN.
            AffineFit = Math.Sqrt(sum2 / n);
        }

        /// <summary>
        /// Gauss-Jordan elimination with full pivoting on a one-based N x N matrix, returning false
        /// as soon as a pivot is exactly zero; the LIMIT-sized bookkeeping arrays allow N up to 49.
        /// </summary>
        bool GJ(ref double[,] Am, ref double[] BM, int N)
        {
            int L1;
            const int LIMIT = 50;
            int[] IRW = new int[LIMIT];
            int[] ICL = new int[LIMIT];
            int[] JCOL = new int[LIMIT];
            int i, j, k, l, ICOUNT, JROW = 0, LCOL = 0;
            double BIGA, RECIP, T;
            bool GJ;

            GJ = true;

            // JCOL marks columns already used as pivots.
            for (j = 1; j <= N; j++)
            {
                JCOL[j] = 0;
            }

            for (ICOUNT = 1; ICOUNT <= N; ICOUNT++)
            {
                BIGA = 0;
                // Searches every unpivoted row and column for the largest absolute entry; since
                // the test is >= and BIGA starts at 0, a pivot is always picked even when all
                // remaining entries are zero, and the zero check below catches that.
                for (j = 1; j <= N; j++)
                {
                    if (JCOL[j] != 1)
                    {
                        for (k = 1; k <= N; k++)
                        {
                            if (JCOL[k] == 0)
                            {
                                if (Math.Abs(Am[j, k]) >= BIGA)
                                {
                                    BIGA = Math.Abs(Am[j, k]);
                                    JROW = j;
                                    LCOL = k;
                                }
                            }
                        }// end k
                    }
                } //end j
                JCOL[LCOL] = JCOL[LCOL] + 1;
                if (JROW != LCOL)
                {
                    for (l = 1; l <= N; l++)
                    {
                        T = Am[JROW, l];
                        Am[JROW, l] = Am[LCOL, l];
                        Am[LCOL, l] = T;
                    } //end l
                    T = BM[JROW];
                } // end if Jrow
                // Records each pivot's row and column so the column interchanges can be undone at
                // the end.
                IRW[ICOUNT] = JROW;
                ICL[ICOUNT] = LCOL;
                if (Am[LCOL, LCOL] == 0) { return false; }
                RECIP = 1 / Am[LCOL, LCOL];
                // Setting the pivot to 1 before scaling leaves RECIP in its place, which builds
                // the inverse within Am.
                Am[LCOL, LCOL] = 1;
                for (l = 1; l <= N; l++)
                {
                    Am[LCOL, l] = Am[LCOL, l] * RECIP;
                } // end l
                BM[LCOL] = BM[LCOL] * RECIP;

                // Clears the pivot column from every other row, storing into the zeroed entry so
                // Am keeps accumulating the inverse.
                for (L1 = 1; L1 <= N; L1++)
                {
                    if (L1 != LCOL)
                    {
                        T = Am[L1, LCOL];
                        Am[L1, LCOL] = 0;
                        for (l = 1; l <= N; l++)
                        {
                            Am[L1, l] = Am[L1, l] - Am[LCOL, l] * T;
                        } // end l
                        BM[L1] = BM[L1] - BM[LCOL] * T;
                    }
                } //end L1
            }
            // Undoes the interchanges in reverse order by swapping columns of Am.
            for (i = N; i >= 1; i--)
            {
                if (IRW[i] != ICL[i])
                {
                    for (k = 1; k <= N; k++)
                    {
                        T = Am[k, IRW[i]];
                        Am[k, IRW[i]] = Am[k, ICL[i]];
                        Am[k, ICL[i]] = T;
                    }
                }
            }
            return GJ;
        }

        /********************************************************************
         *    This  method AffToGeo takes as input a full-fledged Affine and 
         *    returns the corresponding Geometric Transformation Alfa, Beta,
         *    Gamma, Theta, U0, V0 
         ********************************************************************/
        public GeometricTransformType AffToGeo(AffineTransformType Aff)
        {
            GeometricTransformType Geo = new GeometricTransformType();

            double Alfa, Gamma, Sinth, Costh, Theta, SinCostheta;

            // Alfa is the length of (A, B), Beta the determinant over Alfa squared, and Theta =
            // atan2(-B, A); A and B both zero make Alfa 0 and the divisions yield NaN or infinity.
            Alfa = Math.Sqrt(Aff.A*Aff.A + Aff.B*Aff.B);
            SinCostheta = (Aff.A*Aff.D - Aff.B*Aff.C)/(Alfa*Alfa);
            Theta = Math.Atan2(-Aff.B, Aff.A);
            Sinth =Math.Sin(Theta);
            Costh =Math.Cos(Theta);

            // Divides by whichever of sine and cosine is larger in size, avoiding a near-zero
            // divisor; e.g. A = D = 2, B = C = 0 give Alfa 2, Beta 1, Theta 0 and, via the cosine
            // branch, Gamma 0.
            if (Math.Abs(Sinth) > Math.Abs(Costh))
            {
				Gamma = (Costh - Aff.D/(Alfa*SinCostheta))/Sinth;
            }
            else
            {
				Gamma = (-Sinth + Aff.C/(Alfa*SinCostheta))/Costh;
			}

            Geo.Alfa = Alfa; 
            Geo.Beta = SinCostheta;
            Geo.Gamma = Gamma;
            Geo.Theta = Theta;
            Geo.U0 = Aff.U0; 
            Geo.V0 = Aff.V0;

            return Geo;
        }

        /************************************************************************
         *    This  method AffineTransform takes as input a full-fledged Affine
         *    and returns the values U, V for X and Y.
         ************************************************************************/
        public void AffineTransform(AffineTransformType Aff, double X, double Y, 
                         ref double U, ref double V)
        {
            // Same formula as the fit, so X, Y here take StarList1 coordinates and U, V come out
            // in StarList2 coordinates.
            U = Aff.A*X + Aff.B*Y + Aff.U0;
            V = Aff.C*X + Aff.D*Y + Aff.V0;
        }

        /************************************************************************
         *    This  method AffineTransformInverse takes as input a full-fledged Affine and
         *    returns the values X, Y for U and V, or 0, 0 if it cannot be inverted.
         ************************************************************************/
        public void AffineTransformInverse(AffineTransformType Aff, double U, double V,
                                 ref double X, ref double Y)
        {
            double C;

            // C is the determinant of the 2x2 part and the solution follows Cramer's rule, e.g. A
            // = D = 2, B = C = 0, U0 = 10, V0 = 0 and (U, V) = (14, 6) give C = 4 and (X, Y) = (2,
            // 3).
            C = Aff.A*Aff.D - Aff.C*Aff.B;
            if (C != 0)
            {
                X = (Aff.D*(U - Aff.U0) - Aff.B*(V - Aff.V0))/C;
                Y = (-Aff.C*(U - Aff.U0) + Aff.A*(V - Aff.V0))/C;
            }
            else
            {
                X = 0;
                Y = 0;
            }
        }
    }
		
	public class APMType
	{
		public double RARad;
        public double DecRad;
        public int Mag;

        public APMType()
        {
            RARad = 0;
            DecRad = 0;
            Mag = 0;
        }

	}

    public class QuadType
    {
        public int[] S;
        public double[] D;

        public QuadType()
        {
            S = new int[4];
            D = new double[6];
        }
    }

	public class GeometricTransformType
	{
		public double Alfa;
		public double Beta;
		public double Gamma;
		public double Theta;
		public double U0;
		public double V0;

        public GeometricTransformType()
        {
            Alfa = 0;
            Beta = 0;
            Gamma = 0;
            Theta = 0;
            U0 = 0;
            V0 = 0;
        }
    }

    public class AffineTransformType
    {

        public double A;
        public double B;
        public double U0;
        public double C;
        public double D;
        public double V0;

        public AffineTransformType()
        {
            A = 0;
            B = 0;
            U0 = 0;
            C = 0;
            D = 0;
            V0 = 0;
        }
    }

    public class StarListType
    {
        /// <summary>
        /// Xcen and Ycen are the only members AffineFitCl reads.
        /// </summary>
        public double Xcen;
        public double Ycen;
        public double Intensity;
        public double RARad;
        public double DecRad;

        public StarListType(double rarad, double decrad, double xcen, double ycen, double intensity)
        {
            Xcen = xcen; Ycen = ycen; RARad = rarad; DecRad = decrad; Intensity = intensity;
        }

        public StarListType()
        {
            Xcen = 0;
            Ycen = 0;
            Intensity = 0;
            RARad = 0;
            DecRad = 0;
        }
    }

    public class StarListCompareByBrightness : IComparer<StarListType>
    {
        /// <summary>
        /// Orders by ascending Intensity, so a list sorted with this comparer has the lowest
        /// Intensity first.
        /// </summary>
        public virtual int Compare(StarListType StarA, StarListType StarB)
        {
            if (StarA.Intensity < StarB.Intensity) return -1;
            else if (StarA.Intensity == StarB.Intensity) return 0;
            else return 1;
        }
    }
}
