using System;
using TalviRen.Maths;

namespace TalviRen.Astro
{
    /// <summary>
    /// Computes the observer's offset from Earth's centre in AU, rotated by precession and
    /// Greenwich sidereal time. Every matrix is a 9-element row-major array with rows at indices
    /// 0-2, 3-5 and 6-8.
    /// </summary>
    internal class TopcentricOffsetStuff
    {
        /// <summary>
        /// Compute cartesian coordinates of site in Earth.
        /// Cannot use accepted Vallado formulae since describes solar system
        /// topocentric offsets with reference to center of SUN!
        /// </summary>
        /// <param name="earthVector"></param>
        /// <param name="lat"></param>
        /// <param name="lon">longi in OUR conventions; easterly is negative
        ///     BTW: this function will convert to Meeus conventions</param>
        /// <param name="altMeters"></param>
        /// <param name="jd"></param>
        internal static void compute_topocentric_offset(double[] earthVector, double lat, double lon, double altMeters, double jd)
        {
            // lat and lon are in radians, since they go straight into Math.Sin/Cos. earthVector
            // needs at least 3 elements, and its first three are overwritten.
            var matrix = new double[9];
            double rho_cos_phi = 0;
            double rho_sin_phi = 0;

            // Both parallax terms come back already scaled to AU.
            lat_alt_to_parallax(lat, altMeters, ref rho_cos_phi, ref rho_sin_phi);

            CalcEarthOrientation(jd, matrix);
            // Row 1 is copied out so the longitude turn rotates row 0 against the copy. The
            // matrix's own row 1 stays as it was, and only rows 0 and 2 are read below.
            var lonV = new double[3];
            lonV[0] = matrix[3];
            lonV[1] = matrix[4];
            lonV[2] = matrix[5];

            spin_matrix(ref matrix, ref lonV, lon);

            for (var i = 0; i < 3; i++)
            {
                // Site vector = rho*cos(phi') along the rotated meridian row plus rho*sin(phi')
                // along the axis row (row 2).
                earthVector[i] = rho_cos_phi * matrix[i] + rho_sin_phi * matrix[i + 6];
            }
        }

        /// <summary>
        /// marked as FROM meeus
        /// </summary>
        /// <param name="lat"></param>
        /// <param name="htInMeters"></param>
        /// <param name="rho_cos_phi"></param>
        /// <param name="rho_sin_phi"></param>
        /// <returns></returns>
        private static int lat_alt_to_parallax(double lat, double htInMeters, ref double rho_cos_phi, ref double rho_sin_phi)
        {
            // first figure out a new earth radius from the test altitude
            const double a = 6.37814E6;
            // Equatorial and polar radii in metres. flattening holds the ratio b/a (about
            // 0.996647), and the formulas below rely on that ratio, not on 1 - b/a.
            const double b = 6.356755E6;
            var flattening = b / a;

            // compute geocentric latitude:
            var u = Math.Atan(Math.Sin(lat) * flattening / Math.Cos(lat));

            // u satisfies tan u = (b/a)*tan(lat). Both terms are first in equatorial radii, then
            // multiplied by a/AU (about 4.2635e-5). Example: lat 0, height 0 gives rho_cos_phi of
            // about 4.2635e-5 AU and rho_sin_phi = 0.
            rho_sin_phi = flattening * Math.Sin(u) + htInMeters / a * Math.Sin(lat);
            rho_cos_phi = Math.Cos(u) + htInMeters / a * Math.Cos(lat);
            rho_sin_phi = rho_sin_phi * (a / AU_IN_METERS);
            rho_cos_phi = rho_cos_phi * (a / AU_IN_METERS);

            // Always 0, and the caller ignores it.
            return (0);
        }

        private const double AU_IN_METERS = 1.495978706910E+11;

        /// <summary>
        /// pi / (180 * 3600).
        /// </summary>
        private const double ARCSECONDS_TO_RADIANS = 4.84813681109536e-06;

        /*******************
         * calc_earth_orientation
         *
         * Make a 2x3 matrix that converts Mean of Date coordinates to ITRF.
         * First 3 columns get put into the earth's axis.
         * Second 3 columns get put into the prime meridian:
         *
         * this is the culmination of all this work here. result is left as rotatin matrix
         *
         * On input, matrix must contain the precession matrix that converts from the
         *  J2000 Mean Equatorial frame to the frame of date.
         *
         */
        private static int CalcEarthOrientation(double jd, double[] matrix)
        {
            // Steps, in order: precession from J2000 to the date, negation of row 1, then rotation
            // of rows 0 and 1 by Greenwich sidereal time. Whatever matrix holds on entry is
            // replaced, because precession from year 2000 starts from an identity matrix.
            int i;
            const double JD2000 = 2451545;
            // Julian centuries since JD 2451545. The target year is 2000 + 100t, so jd 2488070
            // gives t = 1 and year 2100.
            var t = (jd - JD2000) / 36525;

            // make a matrix which will precess from j2000 to frame of date
            setup_precession(matrix, 2000, 2000 + t * 100);

            // we need it backwards
            for (i = 3; i < 6; i++)
                matrix[i] = -matrix[i];

            // rotate about z by sidereal time
            spin_matrix(ref matrix, 0, ref matrix, 3, green_sidereal_time(jd));

            return (0);
        }

        /// <summary>
        /// Greenwich mean sidereal time in radians, not reduced to 0..2pi.
        /// </summary>
        private static double green_sidereal_time(double jd_ut)
        {
            jd_ut -= 2451545;
            var t = jd_ut / 36525;

            // Splitting whole days d from the fraction keeps precision. 360.98564736629*(d+f)
            // differs from 360.98564736629*f + 0.98564736629*d only by 360*d, a whole number of
            // turns.
            double d = Math.Floor(jd_ut);
            jd_ut -= d;

            // do it accurately as simple double on HMS-scaled earth
            var rads = 280.46061837 + 360.98564736629 * jd_ut + 0.98564736629 * d + t * t * (0.000387933 - t / 38710000);

            // Degrees to radians.
            return rads * Ephem.PI / 180;
        }

        /// <summary>
        /// Turns the ecliptic precession into equatorial form: columns 1 and 2 are rotated by the
        /// obliquity at year_from, and rows 1 and 2 by the obliquity at year_to. The two rotations
        /// commute, but both must come after setup_ecliptic_precession, which overwrites the
        /// matrix.
        /// </summary>
        private static int setup_precession(double[] matrix, double year_from, double year_to)
        {
            // setup pre and post precession matrice
            // sets up ecliptic precession as well as 
            var e1 = mean_obliquity((year_from - 2000) / 100);
            var e2 = mean_obliquity((year_to - 2000) / 100);

            setup_ecliptic_precession(matrix, year_from, year_to);
            pre_spin_matrix(ref matrix, 1, ref matrix, 2, e1);
            spin_matrix(ref matrix, 3, ref matrix, 6, e2);

            return (0);
        }

        private static void set_identity_matrix(double[] matrix)
        {
            // (i & 3) is zero only for i = 0, 4 and 8, the diagonal of a 3x3 row-major matrix.
            for (var i = 0; i < 9; i++)
                matrix[i] = (i & 3) != 0 ? 0 : 1;
        }

        private static int setup_ecliptic_precession_from_j2000(double[] matrix, double year)
        {
            var t = (year - 2000) / 100;
            // Holds the arcsecond-to-radian factor, so each coefficient below is in arcseconds per
            // century.
            var seconds_of_time = ARCSECONDS_TO_RADIANS;

            var p = t * (47.0029 * seconds_of_time + (-0.03302 * seconds_of_time + 0.000060 * seconds_of_time * t) * t);
            // pi here is an angle variable, not the circle constant.
            var pi = 3.0521686847819316 - t * (869.8089 * seconds_of_time - 0.03536 * seconds_of_time * t);
            var eps = t * (5029.0966 * seconds_of_time + (1.11113 * seconds_of_time - 0.000060 * seconds_of_time * t) * t);

            set_identity_matrix(matrix);

            // Starts from a z rotation by pi, then applies -p, -eps and pi in that order.
            // Rotations do not commute, so reordering these calls changes the result.
            matrix[0] = matrix[4] = Math.Cos(pi);
            matrix[1] = Math.Sin(pi);
            matrix[3] = -matrix[1];

            spin_matrix(ref matrix, 3, ref matrix, 6, -p);
            spin_matrix(ref matrix, 3, ref matrix, 0, -eps);
            spin_matrix(ref matrix, 0, ref matrix, 3, pi);
            return (0);
        }

        /// <summary>
        /// Rotates two 3-element rows starting at idx1 and idx2: v1' = v1*cos - v2*sin, v2' =
        /// v2*cos + v1*sin. temp lets v2's update still read the old v1. v1 and v2 may be the same
        /// array if the two rows don't overlap.
        /// </summary>
        private static void spin_matrix(ref double[] v1, int idx1, ref double[] v2, int idx2, double angle)
        {
            var sa = Math.Sin(angle);
            var ca = Math.Cos(angle);

            for (int i = 3, j = 0; i > 0; i--)
            {
                var temp = v1[j + idx1] * ca - v2[j + idx2] * sa;
                v2[j + idx2] = v2[j + idx2] * ca + v1[j + idx1] * sa;
                v1[idx1 + j++] = temp;
            }
        }

        /// <summary>
        /// Same rotation applied to columns: both indices step by 3, so v1I and v2I pick column
        /// numbers 0-2 of a row-major matrix.
        /// </summary>
        private static void pre_spin_matrix(ref double[] v1, int v1I, ref double[] v2, int v2I, double angle)
        {
            var sa = Math.Sin(angle);
            var ca = Math.Cos(angle);

            for (int i = 3; i > 0; i--)
            {
                var temp = v1[v1I] * ca - v2[v2I] * sa;
                v2[v2I] = v2[v2I] * ca + v1[v1I] * sa;
                v1[v1I] = temp;
                v1I += 3;
                v2I += 3;
            }
        }

        /// <summary>
        /// Same rotation applied to the first three elements of each array.
        /// </summary>
        private static void spin_matrix(ref double[] v1, ref double[] v2, double angle)
        {
            var sa = Math.Sin(angle);
            var ca = Math.Cos(angle);

            for (int i = 3, j = 0; i > 0; i--)
            {
                var temp = v1[j] * ca - v2[j] * sa;
                v2[j] = v2[j] * ca + v1[j] * sa;
                v1[j++] = temp;
            }
        }

        private static int setup_ecliptic_precession(double[] matrix, double year_from, double year_to)
        {
            int om;
            double[] temp1;

            // setup_precession is only called from CalcEarthOrientation with year_from = 2000, so
            // only this branch is reached from there.
            if (year_from == 2000)
            {
                om = + setup_ecliptic_precession_from_j2000(matrix, year_to);
            }
            else
            {
                om = + setup_ecliptic_precession_from_j2000(matrix, year_from);
                invert_orthonormal_matrix(matrix);

                if (year_to != 2000)
                {
                    temp1 = new double[9];
                    var temp2 = new double[9];
                    setup_ecliptic_precession_from_j2000(temp2, year_to);

                    for (var j = 0; j < 3; j++)
                        for (var i = 0; i < 3; i++)
                            temp1[i + j * 3] = matrix[j * 3] * temp2[i] +
                                               matrix[j * 3 + 1] * temp2[i + 3] +
                                               matrix[j * 3 + 2] * temp2[i + 6];
                }
            }

            return (om);
        }

        /// <summary>
        /// Since it's orthogonal, just swapping off diagonals is an easy inverse
        /// </summary>
        /// <param name="matrix"></param>
        private static void invert_orthonormal_matrix(double[] matrix)
        {
            // Swaps the off-diagonal pairs (1,3), (2,6) and (5,7), which transposes the matrix in
            // place.
            var temp = matrix[1];
            matrix[1] = matrix[3];
            matrix[3] = temp;
            temp = matrix[2];
            matrix[2] = matrix[6];
            matrix[6] = temp;
            temp = matrix[5];
            matrix[5] = matrix[7];
            matrix[7] = temp;
        }

        /////////////////////////////////////////////////////
        // These came from the XEphem source
        /////////////////////////////////////////////////////
        private static double mean_obliquity(double t_cen)
        {
            /* Meeus 22.3 T&T p246 
        * Note no ARCSECONDS_TO_RAD factors, since already arcseconds
        * Note Meeus gives it in C style, so chg to Fortran style
        */

            double year;
            // Fixed results used when |t_cen| > 100 centuries, beyond the range of the polynomial
            // below.
            const double low_value = 24.232841111 * Ephem.PI / 180;
            const double high_val = 22.611485556 * Ephem.PI / 180;
            // Arcseconds. Returned as is for t_cen == 0 and used as the constant term of the
            // series.
            const double DEFAULT_RETURN = 84381.448;
            const long eps_constants_MOHS_v_0 = -468093;
            const long eps_constants_MOHS_v_1 = -155;
            const long eps_constants_MOHS_v_2 = 199925;
            const long eps_constants_MOHS_v_3 = -5138;
            const long eps_constants_MOHS_v_4 = -24967;
            const long eps_constants_MOHS_v_5 = -3905;
            const long eps_constants_MOHS_v_6 = 712;
            const long eps_constants_MOHS_v_7 = 2787;
            const long eps_constants_MOHS_v_8 = 579;
            const long eps_constants_MOHS_v_9 = 245;


            var year_cached = 30000.0;
            var eps_cached = 0.0;

            var EPS_CONSTANTS = new long[] { eps_constants_MOHS_v_0, eps_constants_MOHS_v_1, eps_constants_MOHS_v_2, eps_constants_MOHS_v_3, eps_constants_MOHS_v_4, eps_constants_MOHS_v_5, eps_constants_MOHS_v_6, eps_constants_MOHS_v_7, eps_constants_MOHS_v_8, eps_constants_MOHS_v_9 };

            if (t_cen == 0)
                return DEFAULT_RETURN * ARCSECONDS_TO_RADIANS;

            if (t_cen > 100)
                return high_val;

            if (t_cen < -100)
                return low_value;

            if (year_cached == t_cen)
                return eps_cached;

            eps_cached = DEFAULT_RETURN;
            year_cached = t_cen;

            // Series in U = t_cen/100: eps = 84381.448 + sum over j of EPS_CONSTANTS[j]/100 *
            // U^(j+1) arcseconds, then converted to radians. Example: t_cen = 1 gives U = 0.01, so
            // the first term is -4680.93 * 0.01 = -46.8093 arcsec.
            double mu = year = t_cen / 100;
            for (int j = 0; j < 10; j++, mu *= year)
                eps_cached += mu * EPS_CONSTANTS[j] / 100;

            eps_cached *= ARCSECONDS_TO_RADIANS;

            return eps_cached;
        }
    }
}
