/*
 * Offers a degree-to-radian conversion and an in-place Gauss-Jordan inversion with full pivoting.
 * MatrixInverse uses 1-based indexing throughout: it reads rows and columns 1..N of Am and entries
 * 1..N of Bm and leaves index 0 untouched. Its bookkeeping arrays limit N to 49. On return Am
 * holds the inverse and Bm the solution of Am·x = Bm, and the result is false if any pivot was
 * zero.
 */
using System;


namespace TalviRen.PointXP
{
    public static class MathCls
    {
        public static double DegToRad(double deg)
        {
            return (3.141592654 * deg / 180.0);
        }

        public static bool MatrixInverse(double[,] Am, double[] Bm, int N)
        {
          const int MaxN = 50;

          int[] j = new int[MaxN];
          int[] l = new int[MaxN];
          // m counts how often each column has served as pivot; only columns still at 0 are
          // candidates, so each column is pivoted once.
          int[] m = new int[MaxN];
          int M;
          int i = 0;
          int k = 0;
          int ii, kk, kl, ki, kj;
          double am, b, t, Temp;
          bool Singular = false;

          for(ii = 1; ii <= N; ii++) m[ii] = 0;
          // Each pass picks the largest-magnitude entry among unused rows and columns; because of
          // >=, a tie goes to the entry found later.
          for(kk = 1; kk <= N; kk++)
          {
            am = 0.0;
            for(ii = 1; ii <= N; ii++)
              if(m[ii] != 1)
                for(M = 1; M <= N; M++)
                  if(m[M] == 0)
                    if(Math.Abs(Am[ii,M]) >= am)
                    {
                      am = Math.Abs(Am[ii,M]);
                      k = ii;
                      i = M;
                    }
            m[i] = m[i] + 1;
            // Swaps rows k and i so the pivot lands on the diagonal at (i,i); j and l record the
            // pair for the column unscrambling at the end.
            if(k != i)
            {
              for(kl = 1; kl <= N; kl++)
              {
                Temp = Am[k,kl];
                Am[k,kl] = Am[i,kl];
                Am[i,kl] = Temp;
              }
              Temp = Bm[k];
              Bm[k] = Bm[i];
              Bm[i] = Temp;
            }

            j[kk] = k;
            l[kk] = i;
            if(Am[i,i] != 0.0)
            {
              b = 1.0 / Am[i,i];
            }
            else
            {
              Singular = true;
              b = 1.0e+12;
            }
            // Setting the pivot to 1 before scaling leaves b in its slot, which is how the inverse
            // is built in the same storage as the input.
            Am[i,i] = 1.0;
            for(kl = 1; kl <= N; kl++)
              Am[i,kl] = Am[i,kl] * b;
            Bm[i] = Bm[i] * b;
            for(ki = 1; ki <= N; ki++)
              if(ki != i)
              {
                t = Am[ki,i];
                Am[ki,i] = 0.0;
                for(kj = 1; kj <= N; kj++)
                  Am[ki,kj] = Am[ki,kj] - (Am[i,kj] * t);
                Bm[ki] = Bm[ki] - (Bm[i] * t);
              }
          }
          // Row swaps made during elimination appear as column swaps in the inverse and are undone
          // here in reverse order of the passes.
          for(kl = N; kl >= 1; kl--)
            if(j[kl] != l[kl])
              for(ki = 1; ki <= N; ki++)
              {
                Temp = Am[ki,j[kl]];
                Am[ki,j[kl]] = Am[ki,l[kl]];
                Am[ki,l[kl]] = Temp;
              }

          return !Singular;
        }
    }
}
