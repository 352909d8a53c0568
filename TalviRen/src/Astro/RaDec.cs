using System;
using TalviRen.Maths;

namespace TalviRen.Astro
{
	/// <summary>
	/// Coordinates of an astronomical object: Right Ascension (hour angle) and
	/// declination.  This class is lighter-weight than the DordeTo class;
	/// it does not know how to produce strings, nor convert to other coordinate
	/// types.  Mainly used for holding intermediate coordinates during computations.
	/// </summary>
	public class RaDec
	{
		/// <summary>
		/// Construct a coordinate of (0, 0) with J2000 coordinates.
		/// </summary>
		public RaDec() : this(Angle.FromRads(0), Angle.FromRads(0))
		{
		}

		/// <summary>
		/// Construct a coordinate set with J2000 coordinates.
		/// </summary>
		/// <param name="ra">Right ascension</param>
		/// <param name="dec">Declination</param>
		public RaDec(Angle ra, Angle dec) : this(ra, dec, 2000)
		{

		}

		/// <summary>
		/// Construct a coordinate set with specified information.
		/// </summary>
		/// <param name="ra">Right ascension</param>
		/// <param name="dec">Declination</param>
		/// <param name="equinox">Equinox of these coordinates</param>
		public RaDec(Angle ra, Angle dec, double equinox)
		{
			// The equinox argument is never stored, so every instance behaves as J2000 regardless
			// of what is passed.
			Ra = ra;
			Dec = dec;
		}

		/// <summary>
		/// Construct a coordinate set with specified information.
		/// </summary>
		/// <param name="raRads">Right ascension, in radians</param>
		/// <param name="decRads">Declination, in radians</param>
		public static RaDec FromRads(double raRads, double decRads)
		{
			// Both values are taken as radians with no range check; callers normalise RA
			// themselves if they need it.
			return new RaDec(Angle.FromRads(raRads), Angle.FromRads(decRads));
		}

		/// <summary>
		/// Construct a coordinate set with specified information.
		/// </summary>
		/// <param name="raHours">Right ascension, in hours</param>
		/// <param name="decDegs">Declination, in degrees</param>
		public static RaDec FromHoursDegs(double raHours, double decDegs)
		{
			// RA is given in hours and declination in degrees, so 6.5 and -20 give 97.5 and -20
			// degrees.
			return new RaDec(Angle.FromHours(raHours), Angle.FromDegs(decDegs));
		}

		/// <summary>
		/// Right ascension
		/// </summary>
		public Angle Ra { get; set; }

		/// <summary>
		/// Declination
		/// </summary>
		public Angle Dec { get; set; }

		/// <summary>
		/// Convert to an equivalent HaDec, given a site and date.
		/// </summary>
		/// <param name="site">Observing location</param>
		/// <param name="jd">Date of conversion</param>
		/// <returns>Equivalent HA/Dec</returns>
		public HaDec ToHaDec(LatLon site, double jd)
		{
			// The sidereal time comes from the site's longitude, so the same jd gives different
			// hour angles at different sites.
			Angle lst = site.Lmst(jd);
			return ToHaDec(lst);
		}

		/// <summary>
		/// Convert to an equivalent HaDec, given a local sidereal time.
		/// </summary>
		/// <param name="lst">Local sidereal time</param>
		/// <returns>Equivalent HA/Dec</returns>
		public HaDec ToHaDec(Angle lst)
		{
			// Hour angle is LST minus RA, wrapped into 0 to 24 hours; LST 2h and RA 23h give 3h
			// rather than -21h.
			Angle ha = (lst - Ra).RerangeHours(0, 24);
			return new HaDec(ha, Dec);
		}

		/// <summary>
		/// Convert to an equivalent alt/az.
		/// </summary>
		/// <param name="site">Observing location</param>
		/// <param name="jd">Date of conversion</param>
		/// <returns>Equivalent altitude/azimuth</returns>
		public AltAz ToAltAz(LatLon site, double jd)
		{
			// The hour angle is computed first because the alt/az conversion needs both the site
			// latitude and the hour angle.
			HaDec hadec = ToHaDec(site, jd);
			return hadec.ToAltAz(site);
		}

		/// <summary>
		/// Convert from current epoch to J2000
		/// </summary>
		/// <returns>J2000 coordinates</returns>
		public RaDec NowToJ2000()
		{
			// The current Julian day is read at call time, so two calls a moment apart give
			// slightly different results.
			return JDToJ2000(AstroTime.JulianDay());
		}

		/// <summary>
		/// Convert from current epoch to J2000
		/// </summary>
		/// <param name="jd">Julian date of current epoch to precess from</param>
		/// <returns>J2000 coordinates</returns>
		public RaDec JDToJ2000(double jd)
		{
			double tra = 0, tdec = 0;
			// The work is done in radians; the result is rebuilt as a new RaDec and this instance
			// is left unchanged.
			ValleRa.ACT.FromJDToJ2000(jd, Ra.Rads, Dec.Rads, ref tra, ref tdec);
			return FromRads(tra, tdec);
		}

		/// <summary>
		/// Convert from J2000 to current epoch
		/// </summary>
		/// <returns>Current epoch</returns>
		public RaDec J2000ToNow()
		{
			return J2000ToJD(AstroTime.JulianDay());
		}

		/// <summary>
		/// Convert from J2000 to JD
		/// </summary>
		/// <param name="jd">Julian date to precess to</param>
		/// <returns>Coordinates at the given epoch</returns>
		public RaDec J2000ToJD(double jd)
		{
			double tra = 0, tdec = 0;
			// This is the inverse of JDToJ2000 for the same jd, so a round trip should return
			// close to the start.
			ValleRa.ACT.FromJ2000ToJD(jd, Ra.Rads, Dec.Rads, ref tra, ref tdec);
			return FromRads(tra, tdec);
		}

		/// <summary>
		/// Make a copy of this
		/// </summary>
		/// <returns>Copy</returns>
		public RaDec Clone()
		{
			// This is a shallow copy; Ra and Dec are shared with the original if Angle is a
			// reference type.
			return (RaDec)MemberwiseClone();
		}

		/// <summary>
		/// To string
		/// </summary>
		/// <returns>To string</returns>
		public override string ToString()
		{
			return "RA: " + Ra.ToHms() + ", Dec: " + Dec.ToDms();
		}
	}
}
