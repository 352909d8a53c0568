/*
 * Computes a planet's apparent RA/Dec for an observer's site, height and time. The planet is
 * chosen by a PlanetNames value.
 */
using TalviRen.Astro;

namespace FENREFEN.Mount.Targets
{
    public class SolarSystemMountTarget : MountTarget
    {
        private PlanetNames _target;

        public SolarSystemMountTarget(PlanetNames target, LatLon observerLocation, double heightMeters)
        {
            _target = target;
            ObserverLocation = observerLocation;
            HeightMeters = heightMeters;
        }

        public string TargetName
        {
            get
            {
                return _target.ToString();
            }
        }

        public LatLon ObserverLocation { get; set; }

        public double HeightMeters { get; set; }

        public override RaDec GetRaDecApparent(double julianDay)
        {
            // Compute the position for the given time
            Planets planets = new Planets(ObserverLocation.Latitude.Rads, ObserverLocation.Longitude.Rads, HeightMeters, "EMBEDDED_RESOURCE");
            // A new Planets calculator is built on every call. The enum value serves as the planet
            // index both for the calculation and for reading the result from planets.All.Plan.
            planets.CalculatePlanetPosition((int)_target, julianDay);
            Planetoid result = planets.All.Plan[(int)_target];
            // The result's RA and Dec are in radians and are precessed to current mean coordinates
            // next.
            RaDec newRaDec = RaDec.FromRads(result.RA, result.Dec);
            // Forward precess to actual current mean coords
            newRaDec = newRaDec.J2000ToNow();
            return newRaDec;
        }

    }
}
