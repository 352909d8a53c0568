using TalviRen;
using TalviRen.Astro;
using TalviRen.Maths;

namespace TalviRen.Astro
{
    /// <summary>
    /// Common state for tracked satellites. Subclasses fill the position and rate properties when
    /// refreshed.
    /// </summary>
    public abstract class SatelliteBase : ISatellite
    {
        protected SatelliteBase()
        {
        }

        public abstract string Designation { get; }
        public abstract double EpochJd { get; }
        public abstract int NoradNumber { get; }

        public abstract void RefreshPosition(LatLon site, double heightMeters, double jd);
        public abstract void RefreshPositionAndRates(LatLon site, double heightMeters, double jd);

        /// <summary>
        /// Current alt/az position, in degrees
        /// Updated by calling RefreshPositionAndRates()
        /// </summary>
        public AltAz AltAz { get; protected set; }

        /// <summary>
        /// Current apparent ra/dec position, in radians
        /// Updated by calling RefreshPositionAndRates()
        /// </summary>
        public RaDec RaDecApparent { get; protected set; }

        /// <summary>
        /// Current distance from observer's site, in Km
        /// Updated by calling RefreshPositionAndRates()
        /// </summary>
        public double DistanceKm { get; protected set; }

        /// <summary>
        /// Cartesian coordinates of sat. relative to Earth's center (Km)
        /// Updated by calling RefreshPositionAndRates()
        /// </summary>
        public Vector3 EarthToSatelliteVector { get; protected set; }

        /// <summary>
        /// Alt/az rates in arcseconds per second.
        /// Specified as change in azm/alt per second, not Delta.
        /// Updated by calling RefreshPositionAndRates()
        /// </summary>
        public double AltRateArcsecPerSec { get; protected set; }

        /// <summary>
        /// Total angular rate per second.
        /// Updated by calling RefreshPositionAndRates()
        /// </summary>
        public Angle AngularRatePerSec { get; protected set; }
        
        /// <summary>
        /// Alt/az rates in arcseconds per second.
        /// Specified as change in azm/alt per second, not Delta.
        /// Updated by calling RefreshPositionAndRates()
        /// </summary>
        public double AzmRateArcsecPerSec { get; protected set; }

        /// <summary>
        /// RA/Dec rates in arcseconds per second.
        /// Specified as change in RA/Dec per second, not Delta.
        /// Updated by calling RefreshPositionAndRates()
        /// Satisfies:
        /// AngularRate^2 = AltRate^2 + AzmRate^2
        /// AngularRate^2 = RaRate^2 + DecRate^2
        /// </summary>
        public double DecRateArcsecPerSec { get; protected set; }

        /// <summary>
        /// Mean height above Earth.
        /// Still being determined - mean height above sea level? above the surface of the Earth's ellipsoid?
        /// </summary>
        public double MeanHeightKm { get; protected set; }

        public string Name { get; protected set; }

        /// <summary>
        /// Updated by calling RefreshPositionAndRates()
        /// </summary>
        public double RaRateArcsecPerSec { get; protected set; }

        public double LastCalculatedJd { get; protected set; }

        /// <summary>
        /// Days, negative before the epoch. EpochJd 2459000.5 and jd 2459001.0 give 0.5.
        /// </summary>
        public double DaysSinceEpoch(double jd)
        {
            return jd - EpochJd;
        }


        /// <summary>
        /// Determines whether a satellite would be in sunlight based on the location of the sun.
        /// Finds the point on the sun-satellite line that is closest to the Earth's center;
        /// if that point lies beyond the satellite, or is further from the Earth's center than
        /// the Earth's radius, the satellite is sunlit.
        /// </summary>
        /// <param name="sun"></param>
        /// <returns></returns>
        public bool IsSunlit(Vector3 sun)
        {
            // sun must be in the same Earth-centred frame and km units as EarthToSatelliteVector.
            Vector3 earthCenter = new Vector3(0, 0, 0);

            // vector from sun to sat
            Vector3 sunToSatVector = Vector3.Subtract(EarthToSatelliteVector, sun);

            // vector from sun to center of earth
            Vector3 sunToEarthVector = Vector3.Subtract(earthCenter, sun);

            // project the sun-earth vector onto the sun-sat line
            var projection = sunToEarthVector.DotProduct(sunToSatVector);
            var lensq = sunToSatVector.LengthSquared;

            // The satellite coincides with the sun, so no line exists; it is reported as not
            // sunlit.
            if (lensq == 0)
            {
                return false;
            }

            // fraction of the way from sun to sat at which the closest approach to earth's center occurs
            var scale = projection / lensq;

            // The closest point to Earth's centre on the sun-satellite line is sun + scale*(sat -
            // sun). scale > 1 means that point lies beyond the satellite, so Earth cannot be
            // between it and the sun.
            var segment = Vector3.Scale(sunToSatVector, scale);
            var closestPoint = Vector3.Add(sun, segment);

            var earthToClosestPoint = Vector3.Subtract(closestPoint, earthCenter);

            // Earth is treated as a sphere, and squared lengths are compared to avoid a square
            // root. Sun on +x with the satellite at (-7000, 0, 0) km gives closest point 0 and a
            // shadow; at (-7000, 7000, 0) km it is about 7000 km out, so sunlit.
            const double earthRadiusKm = 6378.1;

            // sat is before the closest approach, or the line misses the earth
            if (scale > 1 || earthToClosestPoint.LengthSquared > earthRadiusKm * earthRadiusKm)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
