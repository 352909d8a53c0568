/*
 * Holds one set of orbital elements together with the position, rates, distances, magnitude and
 * elongation computed from them at JulDayOfCalculation. ToString formats the computed values as a
 * multi-line report.
 */
using System;
using System.Text;
using TalviRen.Maths;

namespace TalviRen.Astro
{
    public class OrbitalElements
    {
        // elements predominantly used in the orbit calcs
        public double arg_per = 0;
        public double asc_node = 0;
        public double mean_anomaly = 0;
        public double Inclination = 0;
        public double PerihelionDistance = 0;
        public double Eccentricity = 0;
        public double MajorAxis = 0;
        public double lon_per = 0;
        public double minor_to_major = 0;
        /// <summary>
        /// Each instance allocates its own three-element arrays for these direction vectors.
        /// </summary>
        public double[] perih_vec = new double[3]; // unit vector to perihelion
        public double[] sideways = new double[3];  // unit vector in perihelion orbital plane
        public double angular_momentum = 0;

        public double t0 = 0;
        public double w0 = 0;

        // extra elements that are required for the distance, magnitude and elongation calcs
        public double abs_mag = 0;
        public double slope_param = 0;
        public double gm = 0;
        public bool is_asteroid = true;

        public double JulDayOfCalculation = 0;
        public double JulDayOfPerihelion = 0;
        public double JulDayOfEpoch = 0;

        /// <summary>
        /// The angles are stored in radians, and the rates in radians per minute.
        /// </summary>
        public double Ra2000Rads = 0;
        public double Dec2000Rads = 0;
        public double RaRateRadsPerMinute = 0;
        public double DecRateRadsPerMinute = 0;

        public double DistanceSunAU = 0;
        public double DistanceEarthAU = 0;
        public double Magnitude = 0;
        public double Elongation = 0;

        public string ElementLine = "";

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            DateTime utcDt = Ephem.JulDayToLT(JulDayOfCalculation);

            sb.AppendLine(string.Format("Time: {0:yyyy-MM-dd HH:mm:ss.fff}", utcDt));
            // Positive once the calculation time is after the epoch, in fractional days.
            sb.AppendLine(string.Format("Days since epoch: {0:0.00000}", (JulDayOfCalculation - JulDayOfEpoch)));
            sb.AppendLine("RA 2000: " + Angle.FromRads(Ra2000Rads).ToHms());
            sb.AppendLine("Dec 2000: " + Angle.FromRads(Dec2000Rads).ToDms());
            sb.AppendLine(string.Format("Distance from Earth: {0:0.00000} AU", DistanceEarthAU));
            sb.AppendLine(string.Format("Distance from Sun: {0:0.00000} AU", DistanceSunAU));
            sb.AppendLine(string.Format("Magnitude: {0:0.00}", Magnitude));
            // Elongation is stored in radians and printed in degrees.
            sb.AppendLine(string.Format("Elongation: {0:0.000} degrees from sun", Angle.FromRads(Elongation).Degs));

            // Also: rates of change of RA & decs...
            sb.AppendLine(string.Format("RA Rate: {0:0.0000} arcsec/min", Angle.FromRads(RaRateRadsPerMinute).TotalArcsec));
            sb.AppendLine(string.Format("Dec Rate: {0:0.0000} arcsec/min", Angle.FromRads(DecRateRadsPerMinute).TotalArcsec));

            return sb.ToString();
        }
    }
}
