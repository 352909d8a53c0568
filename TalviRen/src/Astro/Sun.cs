using System;
using TalviRen.Maths;

namespace TalviRen.Astro
{
	/// <summary>
	/// Positional Calculations for Sun.<br/>
	/// Meeus, Jean.  Mathematical Astronomy Morsels.  pp 80.<br/>
	/// </summary>
	public class Sun
	{
		/// <summary>
		/// Compute RA/Dec for a given Julian Date.
		/// </summary>
		/// <param name="jd">The current Julian Date</param>
		/// <returns>RA/Dec of the center of the sun at this date/time UTC</returns>
		public RaDec GetRaDec(double jd)
		{
			double lonRad;
			double epsilonRad;
			GetLonEpsilon(jd, out lonRad, out epsilonRad);

			// atan2 keeps RA in the correct quadrant, and the result may be negative before it is
			// wrapped.
			double raRad = Math.Atan2(Math.Cos(epsilonRad) * Math.Sin(lonRad), Math.Cos(lonRad));
			double decRad = Math.Asin(Math.Sin(epsilonRad) * Math.Sin(lonRad));

			Angle raAngle = Angle.FromRads(raRad);
			// The return value is discarded; if Angle is immutable, raAngle stays in the -180 to
			// 180 range.
			raAngle.RerangeDegs(0,360);
			Angle decAngle = Angle.FromRads(decRad);
			return new RaDec(raAngle, decAngle);
		}

		/// <summary>
		/// Astronomical unit
		/// https://en.wikipedia.org/wiki/Astronomical_unit
		/// </summary>
		public const double AstronomicalUnitKm = 149597871.0;//km

		/// <summary>
		/// TheSky5 rect position.
		/// </summary>
		/// <param name="jd">Current Julian Date</param>
		/// <returns>Rect position x,y,z in AstronomicalUnitKm units</returns>
		public Vector3 GetRect(double jd)
		{
			double lonRad;
			double epsilonRad;
			GetLonEpsilon(jd, out lonRad, out epsilonRad);

			// The distance is fixed at 1 AU, so only direction is modelled and eccentricity is
			// ignored.
			double x = Math.Cos(lonRad) * AstronomicalUnitKm;
			double y = Math.Cos(epsilonRad) * Math.Sin(lonRad) * AstronomicalUnitKm;
			double z = Math.Sin(epsilonRad) * Math.Sin(lonRad) * AstronomicalUnitKm;

			return new Vector3(x, y, z);
		}

		private void GetLonEpsilon(double jd, out double lonRad, out double epsilonRad)
		{
			// t is Julian centuries since J2000; for jd 2451545 it is 0, and the mean longitude is
			// then 280.46646 degrees.
			double t = (jd - 2451545.0)/36525;
			double t2 = t * t;

			// Mean longitude
			double l0 = 280.46646 + 36000.76983 * t + 0.0003032 * t2;
			// Mean anomaly
			double m = 357.52911 + 35999.05029 * t - 0.0001537 * t2;

			// Mean anomaly in radians
			double mRad = m * Math.PI / 180;

			// Equation of the center
			double equationCenter = (1.914602 - 0.004817 * t - 0.000014 * t2) * Math.Sin(mRad) +
									(0.019993 - 0.000101 * t) * Math.Sin(2 * mRad) +
									0.000289 * Math.Sin(3 * mRad);

			// True longitude is the mean longitude plus the equation of center
			double longTrue = l0 + equationCenter;

			// True longitude in radians
			lonRad = longTrue * Math.PI / 180;

			// Epsilon is derived from the obliquity
			epsilonRad = Obliquity.MeanObliquity(jd).Rads;
		}
	}
}
