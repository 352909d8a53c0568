using System;

namespace TalviRen.Astro
{
    /// <summary>
    /// Topocentric J2000 positions of the Moon, the Sun and the planets for one site. Planets and the
    /// Earth come from Keplerian elements with linear rates (E. M. Standish, "Keplerian Elements for
    /// Approximate Positions of the Major Planets", JPL, valid 1800-2050); the Moon from its mean
    /// orbit with the largest periodic terms (accurate to a few arcminutes). Table index: 0 Moon,
    /// 1 Sun, 2 Mercury ... 9 Pluto.
    /// </summary>
    public class Planets
    {
        public const string EmbeddedResource = "EMBEDDED_RESOURCE";
        private const double AuKm = 149597870.7, EarthRadiusKm = 6378.14, Deg = Math.PI / 180;
        private static readonly string[] Names = { "Moon", "Sun", "Mercury", "Venus", "Mars", "Jupiter", "Saturn", "Uranus", "Neptune", "Pluto" };

        // a (AU), e, I, L, long. of perihelion, long. of node (degrees), then their rates per century;
        // row 0 is the Earth-Moon barycentre, rows 2..9 the planets.
        private static readonly double[][] Elements =
        {
            new[] { 1.00000261, 0.01671123, -0.00001531, 100.46457166, 102.93768193, 0.0, 0.00000562, -0.00004392, -0.01294668, 35999.37244981, 0.32327364, 0.0 },
            null,
            new[] { 0.38709927, 0.20563593, 7.00497902, 252.25032350, 77.45779628, 48.33076593, 0.00000037, 0.00001906, -0.00594749, 149472.67411175, 0.16047689, -0.12534081 },
            new[] { 0.72333566, 0.00677672, 3.39467605, 181.97909950, 131.60246718, 76.67984255, 0.00000390, -0.00004107, -0.00078890, 58517.81538729, 0.00268329, -0.27769418 },
            new[] { 1.52371034, 0.09339410, 1.84969142, -4.55343205, -23.94362959, 49.55953891, 0.00001847, 0.00007882, -0.00813131, 19140.30268499, 0.44441088, -0.29257343 },
            new[] { 5.20288700, 0.04838624, 1.30439695, 34.39644051, 14.72847983, 100.47390909, -0.00011607, -0.00013253, -0.00183714, 3034.74612775, 0.21252668, 0.20469106 },
            new[] { 9.53667594, 0.05386179, 2.48599187, 49.95424423, 92.59887831, 113.66242448, -0.00125060, -0.00050991, 0.00193609, 1222.49362201, -0.41897216, -0.28867794 },
            new[] { 19.18916464, 0.04725744, 0.77263783, 313.23810451, 170.95427630, 74.01692503, -0.00196176, -0.00004397, -0.00242939, 428.48202785, 0.40805281, 0.04240589 },
            new[] { 30.06992276, 0.00859048, 1.77004347, -55.12002969, 44.96476227, 131.78422574, 0.00026291, 0.00005105, 0.00035372, 218.45945325, -0.32241464, -0.00508664 },
            new[] { 39.48211675, 0.24882730, 17.14001206, 238.92903833, 224.06891629, 110.30393684, -0.00031596, 0.00005170, 0.00004818, 145.20780515, -0.04062942, -0.01183482 },
        };

        private readonly double _latRads, _lonRads, _heightMeters;

        public class PlanetTable
        {
            public Planetoid[] Plan = new Planetoid[10];
        }

        public PlanetTable All { get; } = new PlanetTable();

        /// <summary>Site latitude and longitude (east) in radians; the elements are built in (EMBEDDED_RESOURCE).</summary>
        public Planets(double latRads, double lonRads, double heightMeters, string elementsSource)
        {
            if (elementsSource != EmbeddedResource)
                throw new ArgumentException("Only the built-in elements (" + EmbeddedResource + ") are available");
            _latRads = latRads;
            _lonRads = lonRads;
            _heightMeters = heightMeters;
            for (int i = 0; i < Names.Length; i++)
                All.Plan[i] = new Planetoid { Name = Names[i] };
        }

        /// <summary>Fills All.Plan[index] with the J2000 RA/Dec (radians) and distance (AU) seen from the site at jd.</summary>
        public void CalculatePlanetPosition(int index, double jd)
        {
            double t = (jd - 2451545.0) / 36525;
            double[] geo;
            if (index == 0)
                geo = MoonEcliptic(jd, t);
            else
            {
                double[] earth = Heliocentric(Elements[0], t);
                double[] body = index == 1 ? new double[3] : Heliocentric(Elements[index], t);
                geo = new[] { body[0] - earth[0], body[1] - earth[1], body[2] - earth[2] };
            }

            // Ecliptic to equator (J2000), then from the Earth's centre to the site.
            double eps = 23.43928 * Deg;
            double lst = AstroTime.Lmst(jd, Maths.Angle.FromRads(_lonRads)).Rads;
            double r = (EarthRadiusKm + _heightMeters / 1000.0) / AuKm;
            double x = geo[0] - r * Math.Cos(_latRads) * Math.Cos(lst);
            double y = geo[1] * Math.Cos(eps) - geo[2] * Math.Sin(eps) - r * Math.Cos(_latRads) * Math.Sin(lst);
            double z = geo[1] * Math.Sin(eps) + geo[2] * Math.Cos(eps) - r * Math.Sin(_latRads);

            Planetoid p = All.Plan[index];
            p.JD = jd;
            p.Distance = Math.Sqrt(x * x + y * y + z * z);
            p.RA = Math.Atan2(y, x);
            if (p.RA < 0)
                p.RA += 2 * Math.PI;
            p.Dec = Math.Asin(z / p.Distance);
        }

        /// <summary>Heliocentric equatorial J2000 position of the Earth (AU): the Earth-Moon barycentre less the Moon's share.</summary>
        internal static double[] EarthHeliocentricEquatorial(double jd)
        {
            double t = (jd - 2451545.0) / 36525, eps = 23.4392911 * Deg;
            double[] emb = Heliocentric(Elements[0], t), moon = MoonEcliptic(jd, t);
            double x = emb[0] - moon[0] / 82.3005, y = emb[1] - moon[1] / 82.3005, z = emb[2] - moon[2] / 82.3005;
            return new[] { x, y * Math.Cos(eps) - z * Math.Sin(eps), y * Math.Sin(eps) + z * Math.Cos(eps) };
        }

        /// <summary>Heliocentric ecliptic J2000 position (AU) from one row of elements.</summary>
        private static double[] Heliocentric(double[] el, double t)
        {
            double a = el[0] + el[6] * t, e = el[1] + el[7] * t, inc = (el[2] + el[8] * t) * Deg;
            double l = el[3] + el[9] * t, peri = el[4] + el[10] * t, node = (el[5] + el[11] * t) * Deg;
            double w = peri * Deg - node, m = Math.IEEERemainder(l - peri, 360) * Deg;
            return OrbitToEcliptic(a, e, inc, node, w, m);
        }

        /// <summary>Position in the orbit (mean anomaly m) turned into the ecliptic frame of the node and inclination.</summary>
        internal static double[] OrbitToEcliptic(double a, double e, double inc, double node, double w, double m)
        {
            double ecc = m;
            for (int i = 0; i < 30; i++)
            {
                double step = (ecc - e * Math.Sin(ecc) - m) / (1 - e * Math.Cos(ecc));
                ecc -= step;
                if (Math.Abs(step) < 1e-12)
                    break;
            }
            double xv = a * (Math.Cos(ecc) - e), yv = a * Math.Sqrt(1 - e * e) * Math.Sin(ecc);
            double cw = Math.Cos(w), sw = Math.Sin(w), cn = Math.Cos(node), sn = Math.Sin(node), ci = Math.Cos(inc), si = Math.Sin(inc);
            return new[]
            {
                (cw * cn - sw * sn * ci) * xv + (-sw * cn - cw * sn * ci) * yv,
                (cw * sn + sw * cn * ci) * xv + (-sw * sn + cw * cn * ci) * yv,
                sw * si * xv + cw * si * yv
            };
        }

        /// <summary>Geocentric ecliptic J2000 position of the Moon (AU).</summary>
        private static double[] MoonEcliptic(double jd, double t)
        {
            double d = jd - 2451543.5;
            double node = 125.1228 - 0.0529538083 * d, w = 318.0634 + 0.1643573223 * d, mm = 115.3654 + 13.0649929509 * d;
            double[] v = OrbitToEcliptic(60.2666, 0.054900, 5.1454 * Deg, node * Deg, w * Deg, Math.IEEERemainder(mm, 360) * Deg);
            double r = Math.Sqrt(v[0] * v[0] + v[1] * v[1] + v[2] * v[2]);
            double lon = Math.Atan2(v[1], v[0]) / Deg, lat = Math.Asin(v[2] / r) / Deg;

            double ms = (356.0470 + 0.9856002585 * d) * Deg, m = mm * Deg;
            double lm = mm + w + node, ls = 356.0470 + 0.9856002585 * d + 282.9404 + 4.70935E-5 * d;
            double dd = (lm - ls) * Deg, f = (lm - node) * Deg;
            lon += -1.274 * Math.Sin(m - 2 * dd) + 0.658 * Math.Sin(2 * dd) - 0.186 * Math.Sin(ms) - 0.059 * Math.Sin(2 * m - 2 * dd)
                - 0.057 * Math.Sin(m - 2 * dd + ms) + 0.053 * Math.Sin(m + 2 * dd) + 0.046 * Math.Sin(2 * dd - ms) + 0.041 * Math.Sin(m - ms)
                - 0.035 * Math.Sin(dd) - 0.031 * Math.Sin(m + ms) - 0.015 * Math.Sin(2 * f - 2 * dd) + 0.011 * Math.Sin(m - 4 * dd);
            lat += -0.173 * Math.Sin(f - 2 * dd) - 0.055 * Math.Sin(m - f - 2 * dd) - 0.046 * Math.Sin(m + f - 2 * dd)
                + 0.033 * Math.Sin(f + 2 * dd) + 0.017 * Math.Sin(2 * m + f);
            r += -0.58 * Math.Cos(m - 2 * dd) - 0.46 * Math.Cos(2 * dd);

            // The mean orbit is referred to the equinox of date: precess the longitude back to J2000.
            lon = (lon - 1.396971 * t) * Deg;
            lat *= Deg;
            r *= EarthRadiusKm / AuKm;
            return new[] { r * Math.Cos(lat) * Math.Cos(lon), r * Math.Cos(lat) * Math.Sin(lon), r * Math.Sin(lat) };
        }
    }
}
