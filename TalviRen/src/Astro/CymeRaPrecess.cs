/*
 * Converts equatorial coordinates between epochs and applies small apparent-place corrections for
 * nutation and aberration, with all angles in radians. The public Precess overloads turn calendar
 * dates into Julian days, then rotate RA/Dec through three precession angles whose polynomials
 * depend on the start epoch and the interval. The internal Aberrate and Nutate change a caller's
 * mutable Coordinates in place. Both rely on Obliquity, which evaluates a power series through
 * EvalPoly. Each also fills a scratch Coordinates of its own from a sun or nutation helper. No
 * instance state exists, and the shown code only reads the static coefficient arrays.
 */
using System;

namespace TalviRen.Astro
{
	/// <summary>
	/// CymeRa precession library port.
	/// </summary>
	public class CymeRaPrecess
	{
		private const double AbConst = 9.936508497454117E-05;
		/// <summary>
		/// Obliquity series coefficients in arcseconds, lowest power first; the 11 entries make a
		/// degree-10 polynomial for EvalPoly.
		/// </summary>
		private static double[] OblPoly = new[] { 84381.448, -4680.93, -1.55, 1999.25, -51.38, -249.67, -39.05, 7.12, 27.87, 5.79, 2.45 };
		/// <summary>
		/// Cubic coefficients in degrees, lowest power first, for the node argument pOm, evaluated
		/// at T in Julian centuries.
		/// </summary>
		private static double[] POm = new[] { 125.0445222, -1934.1362608, 0.0020783300000000002, 2.22E-06 };
		// The nutation series takes pMoon as the sun's mean anomaly M and pSun as the moon's mean
		// anomaly M', so PMMoon holds the sun's polynomial and PMSun the moon's.
		private static double[] PMMoon = new[] { 357.5277233, 35999.05034, -0.00016029999999999999, -3.33E-06 };
		private static double[] PMSun = new[] { 134.9629814, 477198.8673981, 0.0086972, 1.778E-05 };
		/// <summary>
		/// Cubic coefficients in degrees for pF, in the same layout as the other argument arrays.
		/// </summary>
		private static double[] PF = new[] { 93.2719103, 483202.0175381, -0.0036825, 3.056E-06 };
		private static double[] PD = new[] { 297.8503631, 445267.11148, -0.0019142, 5.278E-06 };

		/// <summary>
		/// Precess from one time to another.
		/// </summary>
		/// <param name="fromRaRads">Start RA</param>
		/// <param name="fromDecRads">Start DEC</param>
		/// <param name="toRaRads">End RA</param>
		/// <param name="toDecRads">End DEC</param>
		/// <param name="fromTime">UTC time at Start</param>
		/// <param name="toTime">UTC time at End</param>
		public static void Precess(double fromRaRads, double fromDecRads, out double toRaRads, out double toDecRads, DateTime fromTime, DateTime toTime)
		{
			// Only Year, Month and Day are read, so each result is the Julian day at 0h of that
			// date; the hour and DateTime.Kind have no effect.
			double d = fromTime.Year;
			double d2 = fromTime.Month;
			double num = fromTime.Day;
			// January and February are counted as months 13 and 14 of the previous year, so the
			// 30.6001 term counts days from March and the leap day falls at the end of the year.
			if (d2 <= 2.0)
			{
				d -= 1.0;
				d2 += 12.0;
			}
			double num2 = Math.Floor(d / 100.0);
			// Gregorian correction B = 2 - A + floor(A/4), where A is the century; for the year
			// 2000, A = 20 and B = 2 - 20 + 5.
			double num3 = 2.0 - num2 + Math.Floor(num2 / 4.0);
			double num4 = Math.Floor(365.25 * d);
			double num5 = Math.Floor(30.6001 * (d2 + 1.0));
			// For 2000 January 1 the sum is -13 + 730134 + 1 + 428 + 1720994.5, which gives
			// 2451544.5.
			double fromJd = num3 + num4 + num + num5 + 1720994.5;
			// The end date goes through exactly the same steps, so both Julian days share one
			// convention.
			d = toTime.Year;
			d2 = toTime.Month;
			num = toTime.Day;
			if (d2 <= 2.0)
			{
				d -= 1.0;
				d2 += 12.0;
			}
			num2 = Math.Floor(d / 100.0);
			num3 = 2.0 - num2 + Math.Floor(num2 / 4.0);
			num4 = Math.Floor(365.25 * d);
			num5 = Math.Floor(30.6001 * (d2 + 1.0));
			double toJd = num3 + num4 + num + num5 + 1720994.5;
			Precess(fromRaRads, fromDecRads, out toRaRads, out toDecRads, fromJd, toJd);
		}

		/// <summary>
		/// Precess from one time to another.
		/// </summary>
		/// <param name="fromRaRads">Start RA</param>
		/// <param name="fromDecRads">Start DEC</param>
		/// <param name="toRaRads">End RA</param>
		/// <param name="toDecRads">End DEC</param>
		/// <param name="fromJd">Julian time at Start</param>
		/// <param name="toJd">Julian time at End</param>
		public static void Precess(double fromRaRads, double fromDecRads, out double toRaRads, out double toDecRads, double fromJd, double toJd)
		{
			// T locates the start epoch in Julian centuries from JD 2451545.0, and num is the
			// interval in centuries, which is negative when precessing backwards.
			double t = (fromJd - 2451545.0) / 36525.0;
			double t2 = t * t;
			double num = (toJd - fromJd) / 36525.0;
			double num2 = num * num;
			double num3 = num2 * num;
			// num4, num5 and num6 are the three rotation angles in arcseconds. For a start at JD
			// 2451545.0 and an end 36525 days later, T = 0 and num = 1, so num4 = 2306.2181 +
			// 0.30188 + 0.017988 = 2306.537878.
			double num4 = (2306.2181 + 1.39656 * t - 0.000139 * t2) * num + (0.30188 - 3.44E-05 * t) * num2 + 0.017988 * num3;
			double num5 = (2306.2181 + 1.39656 * t - 0.000138 * t2) * num + (1.09468 + 6.6E-05 * t) * num2 + 0.018203 * num3;
			double num6 = (2004.3109 - 0.8533 * t - 0.000217 * t2) * num - (0.42665 + 0.000217 * t) * num2 - 0.041833 * num3;
			num4 = TalviRen.Maths.MathUtil.ArcsecToRads(num4);
			num5 = TalviRen.Maths.MathUtil.ArcsecToRads(num5);
			num6 = TalviRen.Maths.MathUtil.ArcsecToRads(num6);
			// a, d and d2 are the rotated unit vector's components. When fromJd equals toJd, all
			// angles are 0, so a = cosδ·sinα, d = cosδ·cosα and d2 = sinδ, and the input comes
			// back unchanged apart from RA wrapping.
			double a = Math.Cos(fromDecRads) * Math.Sin(fromRaRads + num4);
			double d = Math.Cos(num6) * Math.Cos(fromDecRads) * Math.Cos(fromRaRads + num4) - Math.Sin(num6) * Math.Sin(fromDecRads);
			double d2 = Math.Sin(num6) * Math.Cos(fromDecRads) * Math.Cos(fromRaRads + num4) + Math.Cos(num6) * Math.Sin(fromDecRads);
			toRaRads = Math.Atan2(a, d) + num5;
			// Atan2 returns values in [-π, π] and the added angle is small, so one addition or
			// subtraction of 2π brings RA into [0, 2π].
			if (toRaRads < 0.0) { toRaRads = toRaRads + 2 * Math.PI; }
			if (toRaRads > 2 * Math.PI) { toRaRads = toRaRads - 2 * Math.PI; }
			toDecRads = Math.Asin(d2);
		}

		/// <summary>
		/// T is in Julian centuries; dividing by 100 gives the series variable in units of 10000
		/// years. At T = 0 only the constant term remains: 84381.448 arcseconds, about 23.44°.
		/// </summary>
		private static double Obliquity(double T)
		{
			var t = T / 100.0;
			return TalviRen.Maths.MathUtil.ArcsecToRads(EvalPoly(OblPoly, 10, t));
		}

		/// <summary>
		/// Horner evaluation with P[n] as the highest coefficient, so P needs n + 1 entries. With P
		/// = {1, 2, 3}, n = 2 and x = 10, ans goes 3, then 32, then 321.
		/// </summary>
		private static double EvalPoly(double[] P, int n, double x)
		{
			var ans = P[n];
			while (n-- > 0)
				ans = ans * x + P[n];
			return (ans);
		}
		
		/// <summary>
		/// Writes the orbital eccentricity into c.DecAlt and the true longitude in radians into
		/// c.HrAz. The equation of the centre is a series in eccentricity: e(2 - e²/4)·sin M +
		/// 5/4·e²·sin 2M + 13/12·e³·sin 3M.
		/// </summary>
		private static void SunLonAndEcc(double T, Coordinates c)
		{
			double lRad, mRad;
			lRad = TalviRen.Maths.MathUtil.DegsToRads(280.46646 + T * (36000.76983 + T * (0.0003032)));    /* Mean longitude*/
			mRad = TalviRen.Maths.MathUtil.DegsToRads(357.5291 + T * (35999.05028 - T * 0.0001561));            /* Mean anomaly*/
			c.DecAlt = 0.016708617 - T * (4.204E-5 + T * (1.236E-7));           /* Eccentricity*/
			double e2 = c.DecAlt * c.DecAlt;
			var sun_eq_of_c = c.DecAlt * (2.0 - 0.25 * e2) * Math.Sin(mRad) + 1.25 * e2 * Math.Sin(2.0 * mRad)
				+ 1.0833333333 * c.DecAlt * e2 * Math.Sin(3 * mRad);
			c.HrAz = lRad + sun_eq_of_c;                   /* Longitude plus eq of ctr*/
		}
		
		internal static void Aberrate(Coordinates c, double T)
			/* Adjust accurate place, in RA and dec, for aberration. Meeus, p 172. c.T in
			big epochs, different from most other fn args.*/
		{
			// The sines and cosines of the original RA and Dec are cached before c is changed. The
			// Dec step below needs the unshifted RA, so reordering these lines would change the
			// result.
			double epi = Obliquity(T);
			double cose = Math.Cos(epi), sine = Math.Sin(epi);
			double eg;
			double dy;
			Coordinates sun = new Coordinates();

			/* Coordinates in FK5.*/
			double cosra = Math.Cos(c.HrAz);
			double sinra = Math.Sin(c.HrAz);
			double cosdec = Math.Cos(c.DecAlt);
			double sindec = Math.Sin(c.DecAlt);

			/* Compute sun's longitude and eccentricity.*/
			SunLonAndEcc(T, sun);

			var cossun = Math.Cos(sun.HrAz);
			var sinsun = Math.Sin(sun.HrAz);

			/* Get longitude of perihelion in radians (Meeus,p.173); T in big epochs.*/
			eg = TalviRen.Maths.MathUtil.DegsToRads((102.93735 + T * (1.71954 + T * 0.00046)));
			// Subtracting the eccentricity times the perihelion direction folds the eccentricity
			// part of aberration into the same two trigonometric factors used for the main term.
			cossun -= sun.DecAlt * Math.Cos(eg);
			sinsun -= sun.DecAlt * Math.Sin(eg);
			// The RA shift is divided by cos(Dec), so it grows without bound as Dec approaches
			// ±90°.
			c.HrAz -= AbConst * (cosra * cossun * cose + sinra * sinsun) / cosdec;
			dy = cossun * (sine * cosdec - sinra * sindec * cose) + cosra * sindec * sinsun;
			c.DecAlt -= AbConst * dy;

        }

		/// <summary>
		/// Adds nutation in longitude and obliquity, computed by NutationConst as nut.HrAz and
		/// nut.DecAlt in radians, to RA/Dec held in c.
		/// </summary>
		internal static void Nutate(Coordinates c, double T)
		{
			double ob;
			double cosob;
			double sinob;
			double cosra;
			double sinra;

			/* Get obliquity and nutation constants.*/
			ob = Obliquity(T);
			ob = Obliquity(T);

			Coordinates nut = new Coordinates();
			NutationConst(T, nut);

			// 1.54 radians is about 88.2°. Above it, the tan(Dec) factors in the first-order
			// formulas grow too large, so the position is rotated exactly instead.
			if (Math.Abs(c.DecAlt) < 1.54)
			{
				/* Typical case.*/
				cosob = Math.Cos(ob);
				sinob = Math.Sin(ob);
				cosra = Math.Cos(c.HrAz);
				sinra = Math.Sin(c.HrAz);
				// These lines read the cached cosra and sinra and the not-yet-updated c.DecAlt, so
				// Dec must be updated last.
				c.HrAz += (cosob + sinob * sinra * Math.Tan(c.DecAlt)) * nut.HrAz;
				c.HrAz -= cosra * Math.Tan(c.DecAlt) * nut.DecAlt;
				c.DecAlt += sinob * cosra * nut.HrAz + sinra * nut.DecAlt;
			}
			else
			{
				/* Near pole.*/
				EclToEqu(c.HrAz, c.DecAlt, -ob, c);
				EclToEqu(c.HrAz + nut.HrAz, c.DecAlt, ob + nut.DecAlt, c);
			}
		}

		/// <summary>
		/// With positive Obl these formulas rotate ecliptic longitude and latitude into RA and Dec,
		/// and a negative Obl rotates the other way. l and b are copied before c is written, so c's
		/// own fields may be passed in.
		/// </summary>
		private static void EclToEqu(double l, double b, double Obl, Coordinates c)
		{
			/* Does the actual conversion from equatorial to ecliptic coordinates for Nutate.*/
			double sobl;
			double cobl;
			double sinl;
			double cosl;
			double sinb;
			double cosb;

			sobl = Math.Sin(Obl);
			cobl = Math.Cos(Obl);
			sinl = Math.Sin(l);
			cosl = Math.Cos(l);
			sinb = Math.Sin(b);
			cosb = Math.Cos(b);

			c.HrAz = Math.Atan2(cosb * sinl * cobl - sinb * sobl, cosb * cosl);
			// Atan2 gives values in [-π, π]; adding 2π to negative results keeps HrAz in [0, 2π).
			if (c.HrAz < 0) { c.HrAz += 2 * Math.PI; }
			c.DecAlt = Math.Asin(sinb * cobl + cosb * sobl * sinl);
		}

		/// <summary>
		/// Reduces x to [0, 2π), including negative input. For example, x = -1 gives floor(-0.159)
		/// = -1, so the result is about 5.283.
		/// </summary>
		private static double modpi2(double x)
		{
			return (x - Math.Floor(x / (2 * Math.PI)) * Math.PI * 2);
		}

		/// <summary>
		/// Writes nutation in longitude to c.HrAz and in obliquity to c.DecAlt. Coefficients are in
		/// arcseconds with per-century terms in T, and both sums are converted to radians at the
		/// end.
		/// </summary>
		private static void NutationConst(double T, Coordinates c)
		{
			/* Compute series for low precision nutations from Meeus (pp. 144-145).*/

			/* compute main period arguments in r.p.di */
			var pOm = modpi2(TalviRen.Maths.MathUtil.DegsToRads(EvalPoly(POm, 3, T)));
			var pMoon = modpi2(TalviRen.Maths.MathUtil.DegsToRads(EvalPoly(PMMoon, 3, T)));
			var pSun = modpi2(TalviRen.Maths.MathUtil.DegsToRads(EvalPoly(PMSun, 3, T)));
			var pF = modpi2(TalviRen.Maths.MathUtil.DegsToRads(EvalPoly(PF, 3, T)));
			var pD = modpi2(TalviRen.Maths.MathUtil.DegsToRads(EvalPoly(PD, 3, T)));

			/* 20 principal terms for longitude, 16 for latitude.*/
			/* difference of longitude psi */
			c.HrAz = (-17.1996 - 0.01742 * T) * Math.Sin(pOm)
				+ (-1.3187 - 0.00016 * T) * Math.Sin(2 * pF - 2 * pD + 2 * pOm)
				+ (-0.2274 - 0.00002 * T) * Math.Sin(2 * pF + 2 * pOm)
				+ (0.2062 + 0.00002 * T) * Math.Sin(2 * pOm)
				+ (0.1426 - 0.00034 * T) * Math.Sin(pMoon)
				+ (0.0712 + 0.00001 * T) * Math.Sin(pSun);
			// The longitude sum continues over several += statements. Moving a term between
			// statements leaves the total unchanged, as long as its sign is kept.
			c.HrAz += (-0.0517 + 0.00012 * T) * Math.Sin(pMoon + 2 * pF - 2 * pD + 2 * pOm)
				+ (-0.0386 - 0.00004 * T) * Math.Sin(2 * pF + pOm)
				- 0.0301 * Math.Sin(pSun + 2 * pF + 2 * pOm)
				+ (0.0217 - 0.00005 * T) * Math.Sin(-pMoon + 2 * pF - 2 * pD + 2 * pOm)
				- 0.0158 * Math.Sin(pSun - 2 * pD)
				+ (0.0129 + 0.00001 * T) * Math.Sin(2 * pF - 2 * pD + pOm);
			c.HrAz += 0.0123 * Math.Sin(-pSun + 2 * pF + 2 * pOm)
				+ 0.0063 * Math.Sin(2 * pD) +
				(0.0063 + 0.00001 * T) * Math.Sin(pSun + pOm) -
				0.0059 * Math.Sin(-pSun + 2 * pF + 2 * pD + 2 * pOm) +
				(-0.0058 - 0.00001 * T) * Math.Sin(-pSun + pOm) -
				0.0051 * Math.Sin(pSun + 2 * pF + pOm);
			c.HrAz += 0.0048 * Math.Sin(2 * pSun - 2 * pD) +
				0.0046 * Math.Sin(-2 * pSun + 2 * pF + pOm) -
				0.0038 * Math.Sin(2 * pF + 2 * pD + 2 * pOm) -
				0.0031 * Math.Sin(2 * pSun + 2 * pF + 2 * pOm) +
				0.0029 * Math.Sin(2 * pSun) +
				0.0029 * Math.Sin(pSun + 2 * pF - 2 * pD + 2 * pOm);
			c.HrAz += 0.0026 * Math.Sin(2 * pF) -
				0.0022 * Math.Sin(2 * pF - 2 * pD) +
				0.0021 * Math.Sin(-pSun + 2 * pF + pOm) +
				(0.0017 - 0.00001 * T) * Math.Sin(2 * pMoon) +
				0.0016 * Math.Sin(-pSun + 2 * pD + pOm) +
				(-0.0016 + 0.00001 * T) * Math.Sin(2 * pMoon + 2 * pF - 2 * pD + 2 * pOm);
			c.HrAz += -0.0015 * Math.Sin(pMoon + pOm)
				- 0.0013 * Math.Sin(pSun - 2 * pD + pOm)
				- 0.0012 * Math.Sin(-pMoon + pOm) + 0.0011 * Math.Sin(2 * pSun - 2 * pF)
				- 0.0010 * Math.Sin(-pSun + 2 * pF + 2 * pD + pOm)
				- 0.0008 * Math.Sin(pSun + 2 * pF + 2 * pD + 2 * pOm);
			c.HrAz += 0.0007 * Math.Sin(pMoon + 2 * pF + 2 * pOm) -
				0.0007 * Math.Sin(pSun + pMoon - 2 * pD) -
				0.0007 * Math.Sin(-pMoon + 2 * pF + 2 * pOm)
				- 0.0007 * Math.Sin(2 * pF + 2 * pD + pOm) + 0.0006 * Math.Sin(pSun + 2 * pD)
				+ 0.0006 * Math.Sin(2 * pSun + 2 * pF - 2 * pD + 2 * pOm);
			c.HrAz += 0.0006 * Math.Sin(pSun + 2 * pF - 2 * pD + pOm) -
				0.0006 * Math.Sin(-2 * pSun + 2 * pD + pOm) -
				0.0006 * Math.Sin(2 * pD + pOm) + 0.0005 * Math.Sin(pSun - pMoon)
				- 0.0005 * Math.Sin(-pMoon + 2 * pF - 2 * pD + pOm) -
				0.0005 * Math.Sin(-2 * pD + pOm);
			c.HrAz += -0.0005 * Math.Sin(2 * pSun + 2 * pF + pOm)
				- 0.0003 * Math.Sin(-2 * pSun + 2 * pF + 2 * pOm)
				+ 0.0004 * Math.Sin(2 * pSun - 2 * pD + pOm)
				+ 0.0004 * Math.Sin(pMoon + 2 * pF - 2 * pD + pOm) -
				0.0003 * Math.Sin(pSun - pMoon + 2 * pF + 2 * pOm)
				- 0.0003 * Math.Sin(-pSun - pMoon + 2 * pF + 2 * pD + 2 * pOm);
			c.HrAz += -0.0003 * Math.Sin(3 * pSun + 2 * pF + 2 * pOm) -
				0.0003 * Math.Sin(-pMoon + 2 * pF + 2 * pD + 2 * pOm) -
				0.0003 * Math.Sin(pSun - pMoon - pD) -
				0.0004 * Math.Sin(pSun - pD) -
				0.0004 * Math.Sin(pMoon - 2 * pD) +
				0.0004 * Math.Sin(pSun - 2 * pF);
			c.HrAz += -0.0004 * Math.Sin(pD) -
				0.0003 * Math.Sin(pSun + pMoon) +
				0.0003 * Math.Sin(pSun + 2 * pF);

			/* Now c.HrAz & c.DecAlt series. */
			c.DecAlt =
				(9.2025 + 0.00089 * T) * Math.Cos(pOm)
				+ (0.5736 - 0.00031 * T) * Math.Cos(2 * pF - 2 * pD + 2 * pOm)
				+ (0.0977 - 0.00005 * T) * Math.Cos(2 * pF + 2 * pOm)
				+ (-0.0895 + 0.00005 * T) * Math.Cos(2 * pOm)
				+ (0.0054 - 0.00001 * T) * Math.Cos(pMoon)
				- 0.0007 * Math.Cos(pSun);
			c.DecAlt +=
				(0.0224 - 0.00006 * T) * Math.Cos(pMoon + 2 * pF - 2 * pD + 2 * pOm)
				+ 0.0200 * Math.Cos(2 * pF + pOm)
				+ (0.0129 - 0.00001 * T) * Math.Cos(pSun + 2 * pF + 2 * pOm)
				+ (-0.0095 + 0.00003 * T) * Math.Cos(-pMoon + 2 * pF - 2 * pD + 2 * pOm)
				- 0.0070 * Math.Cos(2 * pF - 2 * pD + pOm)
				- 0.0053 * Math.Cos(-pSun + 2 * pF + 2 * pOm);
			c.DecAlt += -0.0033 * Math.Cos(pSun + pOm) +
				0.0026 * Math.Cos(-pSun + 2 * pF + 2 * pD + 2 * pOm)
				+ 0.0032 * Math.Cos(-pSun + pOm) + 0.0027 * Math.Cos(pSun + 2 * pF + pOm)
				- 0.0024 * Math.Cos(-2 * pSun + 2 * pF + pOm)
				+ 0.0016 * Math.Cos(2 * pF + 2 * pD + 2 * pOm);
			c.DecAlt += 0.0013 * Math.Cos(2 * pSun + 2 * pF + 2 * pOm) -
				0.0012 * Math.Cos(pSun + 2 * pF - 2 * pD + 2 * pOm)
				- 0.0010 * Math.Cos(-pSun + 2 * pF + pOm) -
				0.0008 * Math.Cos(-pSun + 2 * pD + pOm) +
				0.0007 * Math.Cos(2 * pMoon + 2 * pF - 2 * pD + 2 * pOm)
				+ 0.0009 * Math.Cos(pMoon + pOm);
			c.DecAlt += 0.0007 * Math.Cos(pSun - 2 * pD + pOm) +
				0.0006 * Math.Cos(-pMoon + pOm)
				+ 0.0005 * Math.Cos(-pSun + 2 * pF + 2 * pD + pOm) +
				0.0003 * Math.Cos(pSun + 2 * pF + 2 * pD + 2 * pOm) -
				0.0003 * Math.Cos(pMoon + 2 * pF + 2 * pOm)
				+ 0.0003 * Math.Cos(-pMoon + 2 * pF + 2 * pOm);
			c.DecAlt += 0.0003 * Math.Cos(2 * pF + 2 * pD + pOm) -
				0.0003 * Math.Cos(2 * pSun + 2 * pF - 2 * pD + 2 * pOm)
				- 0.0003 * Math.Cos(pSun + 2 * pF - 2 * pD + pOm) +
				0.0003 * Math.Cos(-2 * pSun + 2 * pD + pOm) +
				0.0003 * Math.Cos(2 * pD + pOm) +
				0.0003 * Math.Cos(-pMoon + 2 * pF - 2 * pD + pOm);
			c.DecAlt += 0.0003 * Math.Cos(-2 * pD + pOm) +
				0.0003 * Math.Cos(2 * pSun + 2 * pF + pOm);
			/* Convert from arc seconds to radians */
			c.HrAz = TalviRen.Maths.MathUtil.ArcsecToRads(c.HrAz);
			c.DecAlt = TalviRen.Maths.MathUtil.ArcsecToRads(c.DecAlt);
		}
		
		/// <summary>
		/// Mutable pair of radian values. It holds RA and Dec for Aberrate and Nutate, but the
		/// helpers reuse it for longitude and eccentricity or for the two nutation values. Each
		/// call creates its own scratch instances.
		/// </summary>
		internal class Coordinates
		{
			internal double HrAz;
			internal double DecAlt;
		}
    }
}
