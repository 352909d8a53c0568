using System;
using TalviRen.Maths;

namespace TalviRen.Astro
{
	/// <summary>
	/// Compute atmospheric refraction for a location at about 20 km elevation.
	/// </summary>
	public class Refraction
	{
		/// <summary>
		/// The amount of refraction added to the apparent altitude to compute he target altitude.
		/// </summary>
		/// <param name="altitudeDegs">Apparent altitude in degrees</param>
		/// <param name="pressureMbar">Atmospheric pressure in milibar at 20 km altitude, about 55 mb</param>
		/// <param name="tempC">Temperature at 20 km altitude, about -55 C</param>
		/// <returns>Refraction in degrees</returns>
		public static double RefractDeltaAlt(double altitudeDegs, double pressureMbar, double tempC)
		{
			// Apparent altitude goes in; the 7.31/(h+4.4) term keeps the cotangent finite near the
			// horizon, and at h=0 the result is about 34 arcminutes.
			var z = 1 / Math.Tan(MathUtil.DegsToRads(altitudeDegs + 7.31 / (altitudeDegs + 4.4)));
			z = z - 0.06 * Math.Sin(MathUtil.DegsToRads(14.7 * (z / 60.0) + 13));
			// This scales from the reference conditions of 1010 mbar and 10 C; at 55 mbar and -55
			// C the factor is about 0.07.
			z = z * (pressureMbar / 1010) * (283 / (273 + tempC));
			// The earlier steps work in arcminutes, so dividing by 60 gives degrees.
			z = z / 60;

			return z;
		}
	}
}
