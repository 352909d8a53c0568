using System;

namespace TalviRen.Astro
{
	/// <summary>Constants and time conversions of the ephemeris code (OrbitalElements, TopcentricOffsetStuff).</summary>
	public static class Ephem
	{
		public const double PI = Math.PI;

		/// <summary>The DateTime (UTC) of a Julian day.</summary>
		public static DateTime JulDayToLT(double jd) => AstroTime.JulianDayToDateTimeUtc(jd);
	}
}
