using System;

namespace TalviRen.Maths
{
    public class Hermite
    {
        /// <summary>
        /// Hermite interpolation method.
        /// </summary>
        /// <param name="ityp">intepolation type = 0: evaluate the function only
        /// itype = 1: evaluate the first derivative of the function 
        /// itype = 2: evaluate the second derivative of the function</param>
        /// <param name="x">array of length 1xnmax = arguments of the function.</param>
        /// <param name="y">array of length 1xnmax = tabulated function values.</param>
        /// <param name="z">array of length 1xnmax = tabulated derivatives of the function.</param>
        /// <param name="nmax">dimension of x, y and z arrays, must be greater that nval</param>
        /// <param name="nval">number of arguments of the function for which the interpolation will be evaluated.</param>
        /// <param name="xp">the input x value to get the interpolated value for</param>
        /// <param name="yp">the output returned, evaluated interpolation value.</param>
        /// <param name="zp">the output returned, evaluated interpolation derivative.</param>
        /// <param name="ircode">exit code; ircode = 0 if normal return;
        /// ircode = 1 if x is out of range for this set of data points;
        /// ircode = 2 if xp is out of range of the original data.</param>
        public static void HermiteInterpolate(int ityp, double[] x, double[] y, double[] z, int nmax,
                            int nval, double xp, out double yp, out double zp, out int ircode)
        {
            ircode = 0;
            yp = 0;
            zp = 0;
            double dummy;

            // nval points are used, so the local polynomial has degree nm1.
            int nm1 = nval - 1;

            // Relies on x being sorted ascending; ircode 2 leaves both outputs at 0.
            var outOfRange = xp < x[0] || xp > x[nmax-1];
            if (outOfRange)
            {
                ircode = 2;
            }
            else
            {
                // locate the interval which contains the abscissa Xp.
                int i;
                // Finds the first tabulated x at or above xp; with xp in range this always breaks
                // before nmax.
                for (i = 0; i < nmax; i++)
                {
                    if (x[i] >= xp)
                    {
                        ircode = 0;     // ircode=0: normal return
                        break;
                    }
                }
                 
                // Centres the nval-point window on xp. Example: i = 5 and nval = 4 start at n = 3.
                int n = i - (nm1 + 1) / 2;    // choose the starting point for the interpolation

                // update the starting point of the interpolation according
                // to boundary effects, and set the return code if x is out of
                // the range of the set of tabulated points.
                if (n < 0)
                {
                    n = 0;
                    ircode = 1;     // ircode=1: x is out of range
                }
                // Window is shifted inward at either end; ircode 1 still returns a value, only
                // less centred. nval above nmax makes n negative here.
                if (n + nm1 >= nmax)
                {
                    n = nmax - nm1 - 1;
                    ircode = 1;
                }

                if (Math.Abs(ityp) == 1)
                {
                    for (i = 0; i < nm1 + 1; i++)
                    {
                        dummy = 1;
                        for (int j = 0; j < nm1 + 1; j++)
                        {
                            if (j != i)
                            {
                                // Lagrange basis weight L_i(xp); duplicate x values inside the
                                // window divide by zero.
                                dummy *= (xp - x[j + n]) / (x[i + n] - x[j + n]);
                            }
                        }
                        yp = yp + y[i + n] * dummy;
                    }

                    if (ityp == -1)
                    {
                        for (i = 0; i < nm1 + 1; i++)
                        {
                            double dummy1 = 0;
                            for (int M = 0; M < nm1 + 1; M++)
                            {
                                if (M != i)
                                {
                                    dummy = 1;
                                    for (int j = 0; j < nm1 + 1; j++)
                                    {
                                        if ((j != i) && (j != M))
                                        {
                                            dummy *= (xp - x[j + n]) / (x[i + n] - x[j + n]);
                                        }
                                    }
                                    // Derivative of L_i, summing the product without one factor
                                    // over each dropped factor.
                                    dummy1 += dummy / (x[i + n] - x[M + n]);
                                }
                            }
                            zp = zp + y[i + n] * dummy1;
                        }
                    }
                }
                else if (ityp == 2)
                {
                    for (i = 0; i < nm1 + 1; i++)
                    {
                        double dummy1 = 0;
                        for (int M = 0; M < nm1 + 1; M++)
                        {
                            if (M != i) { dummy1 = dummy1 + 1 / (x[i + n] - x[M + n]); }
                        }
                        // Hermite basis built from L_i squared, with the sum of 1/(x_i - x_m)
                        // being L_i'(x_i).
                        var p1 = 1 - 2 * (xp - x[i + n]) * dummy1;
                        var p2 = xp - x[i + n];
                        dummy = 1;
                        for (int j = 0; j < nm1 + 1; j++)
                        {
                            if (j != i) { dummy *= (xp - x[j + n]) / (x[i + n] - x[j + n]); }
                        }
                        yp = yp + (y[i + n] * p1 + z[i + n] * p2) * dummy * dummy;
                    }
                }
            }
        }
    }
}
