using System;

namespace TalviRen.Astro
{
	/// <summary>Constants and time conversions of the ephemeris code (OrbitalElements, TopcentricOffsetStuff), and
	/// the position of an asteroid or comet from its Keplerian elements.</summary>
	public static class Ephem
	{
		public const double PI = Math.PI;
		private const double Gauss = 0.01720209895, LightDaysPerAu = 1 / 173.1446327, AuKm = 149597870.7, EarthRadiusKm = 6378.14;

		/// <summary>The DateTime (UTC) of a Julian day.</summary>
		public static DateTime JulDayToLT(double jd) => AstroTime.JulianDayToDateTimeUtc(jd);

		/// <summary>
		/// Astrometric J2000 RA/Dec (corrected for light time; from the site when parallax is set) of an object on an
		/// elliptic (e &lt; 1), parabolic (e = 1) or hyperbolic (e &gt; 1) orbit around the Sun at Julian day jd, written
		/// into the elements with the distances, elongation, magnitude and RA/Dec rates. The elements are J2000 ecliptic,
		/// angles in radians: PerihelionDistance (or MajorAxis), Eccentricity, JulDayOfPerihelion (or mean_anomaly at
		/// JulDayOfEpoch), Inclination, asc_node, arg_per. Latitude, east longitude in radians, height in meters.
		/// </summary>
		public static void DoOrbit(double jd, double latRads, double lonRads, double heightMeters, bool parallax, ref OrbitalElements el)
		{
			double e = el.Eccentricity;
			if (el.PerihelionDistance == 0)
				el.PerihelionDistance = el.MajorAxis * (1 - e);
			if (e != 1)
				el.MajorAxis = el.PerihelionDistance / (1 - e);
			if (el.JulDayOfPerihelion == 0 && e < 1)
				el.JulDayOfPerihelion = el.JulDayOfEpoch - el.mean_anomaly * Math.Pow(el.MajorAxis, 1.5) / Gauss;
			el.lon_per = el.asc_node + el.arg_per;
			el.minor_to_major = Math.Sqrt(Math.Abs(1 - e * e));
			el.gm = Gauss * Gauss;
			el.angular_momentum = Math.Sqrt(el.gm * el.PerihelionDistance * (1 + e));

			// Unit vectors towards perihelion (P) and 90 degrees ahead of it in the orbit (Q), ecliptic then equator.
			double eps = 23.4392911 * Math.PI / 180, cw = Math.Cos(el.arg_per), sw = Math.Sin(el.arg_per);
			double cn = Math.Cos(el.asc_node), sn = Math.Sin(el.asc_node), ci = Math.Cos(el.Inclination), si = Math.Sin(el.Inclination);
			double[] p = { cw * cn - sw * sn * ci, cw * sn + sw * cn * ci, sw * si };
			double[] q = { -sw * cn - cw * sn * ci, -sw * sn + cw * cn * ci, cw * si };
			el.perih_vec = new[] { p[0], p[1] * Math.Cos(eps) - p[2] * Math.Sin(eps), p[1] * Math.Sin(eps) + p[2] * Math.Cos(eps) };
			el.sideways = new[] { q[0], q[1] * Math.Cos(eps) - q[2] * Math.Sin(eps), q[1] * Math.Sin(eps) + q[2] * Math.Cos(eps) };

			double[] obj, geo = Geocentric(jd, latRads, lonRads, heightMeters, parallax, el, out obj);
			double[] later = Geocentric(jd + 1 / 1440.0, latRads, lonRads, heightMeters, parallax, el, out _);
			el.JulDayOfCalculation = jd;
			el.Ra2000Rads = Ra(geo);
			el.Dec2000Rads = Math.Atan2(geo[2], Math.Sqrt(geo[0] * geo[0] + geo[1] * geo[1]));
			el.RaRateRadsPerMinute = Math.IEEERemainder(Ra(later) - el.Ra2000Rads, 2 * Math.PI);
			el.DecRateRadsPerMinute = Math.Atan2(later[2], Math.Sqrt(later[0] * later[0] + later[1] * later[1])) - el.Dec2000Rads;

			double r = Norm(obj), delta = Norm(geo), sunEarth = Norm(Planets.EarthHeliocentricEquatorial(jd));
			el.DistanceSunAU = r;
			el.DistanceEarthAU = delta;
			el.Elongation = Math.Acos(Math.Max(-1, Math.Min(1, (sunEarth * sunEarth + delta * delta - r * r) / (2 * sunEarth * delta))));
			double phase = Math.Acos(Math.Max(-1, Math.Min(1, (r * r + delta * delta - sunEarth * sunEarth) / (2 * r * delta))));
			if (el.is_asteroid)
			{
				// H, G magnitude system (IAU 1985).
				double t = Math.Tan(phase / 2), g = el.slope_param;
				double phi1 = Math.Exp(-3.33 * Math.Pow(t, 0.63)), phi2 = Math.Exp(-1.87 * Math.Pow(t, 1.22));
				el.Magnitude = el.abs_mag + 5 * Math.Log10(r * delta) - 2.5 * Math.Log10((1 - g) * phi1 + g * phi2);
			}
			else
				el.Magnitude = el.abs_mag + 5 * Math.Log10(delta) + 2.5 * el.slope_param * Math.Log10(r);
		}

		/// <summary>Equatorial J2000 vector (AU) from the Earth's centre (or the site) to the object, light time removed;
		/// heliocentric the heliocentric vector of the object at the time the light left it.</summary>
		private static double[] Geocentric(double jd, double latRads, double lonRads, double heightMeters, bool parallax, OrbitalElements el, out double[] heliocentric)
		{
			double[] earth = Planets.EarthHeliocentricEquatorial(jd);
			if (parallax)
			{
				double lst = AstroTime.Lmst(jd, Maths.Angle.FromRads(lonRads)).Rads, rho = (EarthRadiusKm + heightMeters / 1000.0) / AuKm;
				earth[0] += rho * Math.Cos(latRads) * Math.Cos(lst);
				earth[1] += rho * Math.Cos(latRads) * Math.Sin(lst);
				earth[2] += rho * Math.Sin(latRads);
			}
			double lightTime = 0;
			double[] geo = null;
			heliocentric = null;
			for (int i = 0; i < 3; i++)
			{
				heliocentric = Heliocentric(jd - lightTime, el);
				geo = new[] { heliocentric[0] - earth[0], heliocentric[1] - earth[1], heliocentric[2] - earth[2] };
				lightTime = Norm(geo) * LightDaysPerAu;
			}
			return geo;
		}

		/// <summary>Heliocentric equatorial J2000 position (AU) in the orbit at jd: Kepler's equation for the ellipse and
		/// hyperbola, Barker's equation for the parabola.</summary>
		private static double[] Heliocentric(double jd, OrbitalElements el)
		{
			double e = el.Eccentricity, qd = el.PerihelionDistance, dt = jd - el.JulDayOfPerihelion, x, y;
			if (e < 1)
			{
				double a = el.MajorAxis, m = Math.IEEERemainder(Gauss * dt / Math.Pow(a, 1.5), 2 * Math.PI);
				el.mean_anomaly = m;
				// f(E) = E - e sin E - M is convex on [0, pi]: Newton from pi converges for any e < 1.
				double ecc = Math.PI;
				for (int i = 0; i < 100; i++)
				{
					double step = (ecc - e * Math.Sin(Math.Abs(ecc)) - Math.Abs(m)) / (1 - e * Math.Cos(ecc));
					ecc -= step;
					if (Math.Abs(step) < 1e-14)
						break;
				}
				ecc *= Math.Sign(m);
				x = a * (Math.Cos(ecc) - e);
				y = a * el.minor_to_major * Math.Sin(ecc);
			}
			else if (e > 1)
			{
				double a = -el.MajorAxis, m = Gauss * dt / Math.Pow(a, 1.5), h = Asinh(m / e);
				for (int i = 0; i < 100; i++)
				{
					double step = (e * Math.Sinh(h) - h - m) / (e * Math.Cosh(h) - 1);
					h -= step;
					if (Math.Abs(step) < 1e-14)
						break;
				}
				x = a * (e - Math.Cosh(h));
				y = a * el.minor_to_major * Math.Sinh(h);
			}
			else
			{
				// s = tan(v / 2) solves s^3 + 3 s = W.
				double w = 3 * Gauss * dt / Math.Sqrt(2 * qd * qd * qd), g = Math.Pow(w / 2 + Math.Sqrt(w * w / 4 + 1), 1 / 3.0);
				double s = g - 1 / g;
				x = qd * (1 - s * s);
				y = 2 * qd * s;
			}
			double[] p = el.perih_vec, q = el.sideways;
			return new[] { x * p[0] + y * q[0], x * p[1] + y * q[1], x * p[2] + y * q[2] };
		}

		private static double Asinh(double v) => Math.Log(v + Math.Sqrt(v * v + 1));

		private static double Norm(double[] v) => Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);

		private static double Ra(double[] v)
		{
			double ra = Math.Atan2(v[1], v[0]);
			return ra < 0 ? ra + 2 * Math.PI : ra;
		}
	}
}
