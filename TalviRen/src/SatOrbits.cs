using System;
using System.Globalization;
using TalviRen.Astro;

namespace TalviRen
{
	/// <summary>
	/// Satellite positions from two-line elements, with the SGP4 model of Spacetrack Report No. 3
	/// (Hoots and Roehrich, 1980; WGS-72 constants). tle_t holds angles in radians, mean motion in
	/// radians per minute and its derivatives in radians per minute squared and cubed.
	/// Orbits of 225 minutes or more are marked IsDeep; the deep-space (SDP4) lunar, solar and
	/// resonance terms are not modelled, so those run on the near-Earth equations.
	/// </summary>
	public class SatOrbits
	{
		const double xke = 0.0743669161, ck2 = 5.413080e-4, ck4 = 0.62098875e-6, xj3 = -0.253881e-5;
		const double xkmper = 6378.135, qoms2t = 1.880279e-09, s0 = 1.012229, tothrd = 2.0 / 3.0;
		const double minPerDay = 1440.0, twoPi = 2 * Math.PI;

		/// <summary>Earth-centred (true equator, mean equinox) position of the satellite in km, after GetPosition.</summary>
		public double[] CurPos = new double[3];

		/// <summary>Earth-centred velocity in km/s, after GetPosition.</summary>
		public double[] CurVel = new double[3];

		/// <summary>
		/// Propagates the elements to jd (UT) and looks from the site (degrees, east longitude,
		/// metres above the ellipsoid): flags bit 1 gives topocentric RA and Dec (radians) in ra and dec,
		/// otherwise azimuth (from north through east) and altitude. Returns the mean height above
		/// the Earth in km.
		/// </summary>
		public double GetPosition(int flags, tle_t tle, double latDegs, double lonDegs, double heightMeters, double jd,
			ref double ra, ref double dec, ref double distanceKm)
		{
			double a = Sgp4(tle, (jd - tle.epoch) * minPerDay, CurPos, CurVel);

			// Observer on the WGS-72 ellipsoid, turned by the local sidereal angle into the same frame.
			double lat = latDegs * Math.PI / 180, theta = global::SatOrbits.SatUtils.ThetaG(jd) + lonDegs * Math.PI / 180;
			const double f = 1 / 298.26;
			double c = 1 / Math.Sqrt(1 + f * (f - 2) * Math.Sin(lat) * Math.Sin(lat));
			double sq = (1 - f) * (1 - f) * c, h = heightMeters / 1000.0;
			double rx = CurPos[0] - (xkmper * c + h) * Math.Cos(lat) * Math.Cos(theta);
			double ry = CurPos[1] - (xkmper * c + h) * Math.Cos(lat) * Math.Sin(theta);
			double rz = CurPos[2] - (xkmper * sq + h) * Math.Sin(lat);
			distanceKm = Math.Sqrt(rx * rx + ry * ry + rz * rz);

			if ((flags & 1) != 0)
			{
				ra = Math.Atan2(ry, rx);
				if (ra < 0)
					ra += twoPi;
				dec = Math.Asin(rz / distanceKm);
			}
			else
			{
				// South, east and zenith components of the range vector.
				double s = Math.Sin(lat) * Math.Cos(theta) * rx + Math.Sin(lat) * Math.Sin(theta) * ry - Math.Cos(lat) * rz;
				double e = -Math.Sin(theta) * rx + Math.Cos(theta) * ry;
				double z = Math.Cos(lat) * Math.Cos(theta) * rx + Math.Cos(lat) * Math.Sin(theta) * ry + Math.Sin(lat) * rz;
				ra = Math.Atan2(e, -s);
				if (ra < 0)
					ra += twoPi;
				dec = Math.Asin(z / distanceKm);
			}
			return (a - 1) * xkmper;
		}

		/// <summary>
		/// SGP4 position (km) and velocity (km/s) at tsince minutes from the epoch; returns the
		/// semi-major axis in Earth radii. Throws ArgumentException when the orbit has decayed.
		/// </summary>
		public static double Sgp4(tle_t tle, double tsince, double[] pos, double[] vel)
		{
			// Recover the original mean motion and semi-major axis from the elements.
			double eo = tle.eo, xincl = tle.xincl, omegao = tle.omegao, xmo = tle.xmo, bstar = tle.bstar;
			double a1 = Math.Pow(xke / tle.xno, tothrd);
			double cosio = Math.Cos(xincl), sinio = Math.Sin(xincl);
			double theta2 = cosio * cosio, x3thm1 = 3 * theta2 - 1, x1mth2 = 1 - theta2, x7thm1 = 7 * theta2 - 1;
			double eosq = eo * eo, betao2 = 1 - eosq, betao = Math.Sqrt(betao2);
			double del1 = 1.5 * ck2 * x3thm1 / (a1 * a1 * betao * betao2);
			double ao = a1 * (1 - del1 * (0.5 * tothrd + del1 * (1 + 134.0 / 81.0 * del1)));
			double delo = 1.5 * ck2 * x3thm1 / (ao * ao * betao * betao2);
			double xnodp = tle.xno / (1 + delo), aodp = ao / (1 - delo);

			// Perigee below 220 km: drag by the shorter equations.
			bool isimp = aodp * (1 - eo) < 220 / xkmper + 1;
			double s4 = s0, qoms24 = qoms2t, perige = (aodp * (1 - eo) - 1) * xkmper;
			if (perige < 156)
			{
				s4 = perige <= 98 ? 20 : perige - 78;
				qoms24 = Math.Pow((120 - s4) / xkmper, 4);
				s4 = s4 / xkmper + 1;
			}
			double pinvsq = 1 / (aodp * aodp * betao2 * betao2), tsi = 1 / (aodp - s4);
			double eta = aodp * eo * tsi, etasq = eta * eta, eeta = eo * eta, psisq = Math.Abs(1 - etasq);
			double coef = qoms24 * Math.Pow(tsi, 4), coef1 = coef / Math.Pow(psisq, 3.5);
			double c2 = coef1 * xnodp * (aodp * (1 + 1.5 * etasq + eeta * (4 + etasq))
				+ 0.75 * ck2 * tsi / psisq * x3thm1 * (8 + 3 * etasq * (8 + etasq)));
			double c1 = bstar * c2, a3ovk2 = -xj3 / ck2;
			double c3 = eo > 1e-4 ? coef * tsi * a3ovk2 * xnodp * sinio / eo : 0;
			double c4 = 2 * xnodp * coef1 * aodp * betao2 * (eta * (2 + 0.5 * etasq) + eo * (0.5 + 2 * etasq)
				- 2 * ck2 * tsi / (aodp * psisq) * (-3 * x3thm1 * (1 - 2 * eeta + etasq * (1.5 - 0.5 * eeta))
				+ 0.75 * x1mth2 * (2 * etasq - eeta * (1 + etasq)) * Math.Cos(2 * omegao)));
			double c5 = 2 * coef1 * aodp * betao2 * (1 + 2.75 * (etasq + eeta) + eeta * etasq);
			double theta4 = theta2 * theta2, temp1 = 3 * ck2 * pinvsq * xnodp, temp2 = temp1 * ck2 * pinvsq;
			double temp3 = 1.25 * ck4 * pinvsq * pinvsq * xnodp;
			double xmdot = xnodp + 0.5 * temp1 * betao * x3thm1 + 0.0625 * temp2 * betao * (13 - 78 * theta2 + 137 * theta4);
			double omgdot = -0.5 * temp1 * (1 - 5 * theta2) + 0.0625 * temp2 * (7 - 114 * theta2 + 395 * theta4)
				+ temp3 * (3 - 36 * theta2 + 49 * theta4);
			double xhdot1 = -temp1 * cosio;
			double xnodot = xhdot1 + (0.5 * temp2 * (4 - 19 * theta2) + 2 * temp3 * (3 - 7 * theta2)) * cosio;
			double omgcof = bstar * c3 * Math.Cos(omegao);
			double xmcof = eo > 1e-4 ? -tothrd * coef * bstar / eeta : 0;
			double xnodcf = 3.5 * betao2 * xhdot1 * c1, t2cof = 1.5 * c1;
			double xlcof = 0.125 * a3ovk2 * sinio * (3 + 5 * cosio) / (1 + cosio), aycof = 0.25 * a3ovk2 * sinio;
			double delmo = Math.Pow(1 + eta * Math.Cos(xmo), 3), sinmo = Math.Sin(xmo);

			// Secular gravity and drag.
			double xmdf = xmo + xmdot * tsince, omgadf = omegao + omgdot * tsince;
			double xnoddf = tle.xnodeo + xnodot * tsince, tsq = tsince * tsince;
			double omega = omgadf, xmp = xmdf, xnode = xnoddf + xnodcf * tsq;
			double tempa = 1 - c1 * tsince, tempe = bstar * c4 * tsince, templ = t2cof * tsq;
			if (!isimp)
			{
				double c1sq = c1 * c1, d2 = 4 * aodp * tsi * c1sq, t = d2 * tsi * c1 / 3;
				double d3 = (17 * aodp + s4) * t, d4 = 0.5 * t * aodp * tsi * (221 * aodp + 31 * s4) * c1;
				double delm = xmcof * (Math.Pow(1 + eta * Math.Cos(xmdf), 3) - delmo);
				double tcube = tsq * tsince, tfour = tsince * tcube;
				xmp = xmdf + omgcof * tsince + delm;
				omega = omgadf - omgcof * tsince - delm;
				tempa -= d2 * tsq + d3 * tcube + d4 * tfour;
				tempe += bstar * c5 * (Math.Sin(xmp) - sinmo);
				templ += (d2 + 2 * c1sq) * tcube + tfour * (0.25 * (3 * d3 + c1 * (12 * d2 + 10 * c1sq))
					+ tsince * 0.2 * (3 * d4 + 12 * c1 * d3 + 6 * d2 * d2 + 15 * c1sq * (2 * d2 + c1sq)));
			}
			double a = aodp * tempa * tempa, e = eo - tempe;
			if (a < 1 || e >= 1 || e < -0.001)
				throw new ArgumentException("Satellite orbit has decayed at " + tsince + " minutes from epoch");
			e = Math.Max(e, 1e-6);
			double xl = xmp + omega + xnode + xnodp * templ, beta = Math.Sqrt(1 - e * e), xn = xke / Math.Pow(a, 1.5);

			// Long-period periodics.
			double axn = e * Math.Cos(omega), tmp = 1 / (a * beta * beta);
			double ayn = e * Math.Sin(omega) + tmp * aycof, xlt = xl + tmp * xlcof * axn;

			// Kepler's equation for E + omega.
			double capu = (xlt - xnode) % twoPi, epw = capu, sinepw = 0, cosepw = 1;
			for (int i = 0; i < 10; i++)
			{
				sinepw = Math.Sin(epw);
				cosepw = Math.Cos(epw);
				double next = (capu - ayn * cosepw + axn * sinepw - epw) / (1 - axn * cosepw - ayn * sinepw) + epw;
				bool done = Math.Abs(next - epw) <= 1e-12;
				epw = next;
				if (done)
					break;
			}
			sinepw = Math.Sin(epw);
			cosepw = Math.Cos(epw);

			// Short-period preliminaries.
			double ecose = axn * cosepw + ayn * sinepw, esine = axn * sinepw - ayn * cosepw;
			double elsq = axn * axn + ayn * ayn, pl = a * (1 - elsq), r = a * (1 - ecose);
			double rdot = xke * Math.Sqrt(a) * esine / r, rfdot = xke * Math.Sqrt(pl) / r;
			double betal = Math.Sqrt(1 - elsq), t3 = 1 / (1 + betal);
			double cosu = a / r * (cosepw - axn + ayn * esine * t3), sinu = a / r * (sinepw - ayn - axn * esine * t3);
			double u = Math.Atan2(sinu, cosu), sin2u = 2 * sinu * cosu, cos2u = 2 * cosu * cosu - 1;
			double tp1 = ck2 / pl, tp2 = tp1 / pl;

			// Short-period periodics.
			double rk = r * (1 - 1.5 * tp2 * betal * x3thm1) + 0.5 * tp1 * x1mth2 * cos2u;
			double uk = u - 0.25 * tp2 * x7thm1 * sin2u;
			double xnodek = xnode + 1.5 * tp2 * cosio * sin2u;
			double xinck = xincl + 1.5 * tp2 * cosio * sinio * cos2u;
			double rdotk = rdot - xn * tp1 * x1mth2 * sin2u;
			double rfdotk = rfdot + xn * tp1 * (x1mth2 * cos2u + 1.5 * x3thm1);

			// Orientation vectors, then position and velocity.
			double sinuk = Math.Sin(uk), cosuk = Math.Cos(uk), sinik = Math.Sin(xinck), cosik = Math.Cos(xinck);
			double sinnok = Math.Sin(xnodek), cosnok = Math.Cos(xnodek), xmx = -sinnok * cosik, xmy = cosnok * cosik;
			double[] uv = { xmx * sinuk + cosnok * cosuk, xmy * sinuk + sinnok * cosuk, sinik * sinuk };
			double[] vv = { xmx * cosuk - cosnok * sinuk, xmy * cosuk - sinnok * sinuk, sinik * cosuk };
			for (int i = 0; i < 3; i++)
			{
				pos[i] = rk * uv[i] * xkmper;
				vel[i] = (rdotk * uv[i] + rfdotk * vv[i]) * xkmper / 60;
			}
			return a;
		}

		/// <summary>Reading and writing the two data lines of a TLE.</summary>
		public static class TLEStrings
		{
			/// <summary>
			/// Fills tle from the two data lines. Returns 0 if all is well, 1, 2 or 3 if the checksum of
			/// line 1, line 2 or both is wrong (the elements are still read), and -1 if the lines are
			/// not element lines or a field cannot be read.
			/// </summary>
			public static int parse_elements(string line1, string line2, ref tle_t tle)
			{
				if (line1 == null || line2 == null || line1.Length < 68 || line2.Length < 68
					|| !line1.StartsWith("1 ") || !line2.StartsWith("2 ") || line1.Substring(2, 5) != line2.Substring(2, 5))
					return -1;
				var t = new tle_t();
				try
				{
					t.norad_number = int.Parse(line1.Substring(2, 5).Trim(), CultureInfo.InvariantCulture);
					t.classification = line1[7];
					t.intl_desig = line1.Substring(9, 8).Trim();
					int year = int.Parse(line1.Substring(18, 2).Trim(), CultureInfo.InvariantCulture);
					year += year < 57 ? 2000 : 1900;
					t.epoch = AstroTime.JulianDay(year, 1, 0) + Field(line1, 20, 12);
					const double rpd = twoPi / minPerDay;
					t.xndt2o = Field(line1, 33, 10) * rpd / minPerDay;
					t.xndd6o = Exponent(line1.Substring(44, 8)) * rpd / (minPerDay * minPerDay);
					t.bstar = Exponent(line1.Substring(53, 8));
					t.ephemeris_type = line1[62];
					t.bulletin_number = int.Parse(line1.Substring(64, 4).Trim(), CultureInfo.InvariantCulture);
					t.xincl = Field(line2, 8, 8) * Math.PI / 180;
					t.xnodeo = Field(line2, 17, 8) * Math.PI / 180;
					t.eo = double.Parse("0." + line2.Substring(26, 7).Trim(), CultureInfo.InvariantCulture);
					t.omegao = Field(line2, 34, 8) * Math.PI / 180;
					t.xmo = Field(line2, 43, 8) * Math.PI / 180;
					double revsPerDay = Field(line2, 52, 11);
					t.xno = revsPerDay * rpd;
					string revs = line2.Substring(63, 5).Trim();
					t.revolution_number = revs.Length == 0 ? 0 : int.Parse(revs, CultureInfo.InvariantCulture);
					if (revsPerDay <= 0 || t.eo >= 1)
						return -1;
					t.DaysPerRev = 1 / revsPerDay;
					t.IsDeep = minPerDay / revsPerDay >= 225;
					t.DistanceMeanFromEarth = Math.Pow(xke / t.xno, tothrd) * xkmper;
				}
				catch (FormatException)
				{
					return -1;
				}
				tle = t;
				return (Checksum(line1) == line1[68] - '0' ? 0 : 1) + (Checksum(line2) == line2[68] - '0' ? 0 : 2);
			}

			/// <summary>The two data lines (with checksums) for tle, joined by a newline.</summary>
			public static string to_tle_string(tle_t tle)
			{
				var ci = CultureInfo.InvariantCulture;
				const double rpd = twoPi / minPerDay;
				double jan0 = AstroTime.JulianDay(2000, 1, 0);
				int year = 2000 + (int)Math.Floor((tle.epoch - jan0) / 365.25);
				while (tle.epoch < AstroTime.JulianDay(year, 1, 1))
					year--;
				while (tle.epoch >= AstroTime.JulianDay(year + 1, 1, 1))
					year++;
				double ndot = tle.xndt2o * minPerDay / rpd;
				string line1 = string.Format(ci, "1 {0,5:00000}{1} {2,-8} {3:00}{4,12:000.00000000} {5}{6} {7} {8} {9} {10,4}",
					tle.norad_number, tle.classification == '\0' ? 'U' : tle.classification, tle.intl_desig,
					year % 100, tle.epoch - AstroTime.JulianDay(year, 1, 0),
					ndot < 0 ? "-" : " ", Math.Abs(ndot).ToString(".00000000", ci),
					ExponentString(tle.xndd6o * minPerDay * minPerDay / rpd), ExponentString(tle.bstar),
					tle.ephemeris_type == '\0' ? '0' : tle.ephemeris_type, tle.bulletin_number);
				string line2 = string.Format(ci, "2 {0,5:00000} {1,8:##0.0000} {2,8:##0.0000} {3} {4,8:##0.0000} {5,8:##0.0000} {6,11:#0.00000000}{7,5}",
					tle.norad_number, Degs(tle.xincl), Degs(tle.xnodeo), Math.Round(tle.eo * 1e7).ToString("0000000", ci),
					Degs(tle.omegao), Degs(tle.xmo), tle.xno / rpd, tle.revolution_number % 100000);
				return line1 + Checksum(line1) + "\n" + line2 + Checksum(line2);
			}

			static double Degs(double rads)
			{
				double d = rads * 180 / Math.PI % 360;
				return d < 0 ? d + 360 : d;
			}

			static double Field(string line, int start, int length)
			{
				return double.Parse(line.Substring(start, length).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
			}

			/// <summary>" 12345-3" is 0.12345e-3.</summary>
			static double Exponent(string field)
			{
				field = field.Trim();
				if (field.Length < 3)
					return double.Parse(field, CultureInfo.InvariantCulture);
				string mantissa = field.Substring(0, field.Length - 2).TrimStart('+');
				bool negative = mantissa.StartsWith("-");
				double m = double.Parse("0." + mantissa.TrimStart('-'), CultureInfo.InvariantCulture);
				int exp = int.Parse(field.Substring(field.Length - 2), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
				return (negative ? -m : m) * Math.Pow(10, exp);
			}

			static string ExponentString(double value)
			{
				if (value == 0)
					return " 00000-0";
				int exp = (int)Math.Floor(Math.Log10(Math.Abs(value))) + 1;
				long m = (long)Math.Round(Math.Abs(value) / Math.Pow(10, exp) * 1e5);
				if (m >= 100000)
				{
					m /= 10;
					exp++;
				}
				return (value < 0 ? "-" : " ") + m.ToString("00000") + (exp < 0 ? "-" : "+") + Math.Abs(exp);
			}

			/// <summary>Sum of the digits of the first 68 columns, each '-' counting 1, modulo 10.</summary>
			static int Checksum(string line)
			{
				int sum = 0;
				for (int i = 0; i < 68 && i < line.Length; i++)
				{
					if (char.IsDigit(line[i]))
						sum += line[i] - '0';
					else if (line[i] == '-')
						sum++;
				}
				return sum % 10;
			}
		}
	}
}

namespace SatOrbits
{
	public static class SatUtils
	{
		/// <summary>Greenwich mean sidereal angle in radians (0..2pi) at the Julian date (UT).</summary>
		public static double ThetaG(double jd)
		{
			return AstroTime.Gmst(jd).Rads;
		}
	}
}
