/*
 * Computes an asteroid's or comet's apparent RA/Dec for a given time from its orbital elements and
 * the observer's site and height.
 */
using TalviRen.Astro;

namespace FENREFEN.Mount.Targets
{
    public class AsteroidCometMountTarget : MountTarget
    {
        private OrbitalElements _orbitalElements;

        public AsteroidCometMountTarget(OrbitalElements elements, LatLon observerLocation, double heightMeters)
        {
            _orbitalElements = elements;
            ObserverLocation = observerLocation;
            HeightMeters = heightMeters;
        }

        public LatLon ObserverLocation { get; set; }

        public double HeightMeters { get; set; }

        public override RaDec GetRaDecApparent(double julianDay)
        {
            // Compute the position for the given time
            bool parallax = false;
            // DoOrbit writes its results into the elements passed by ref, so the stored elements
            // hold the position from the latest call. Parallax is turned off.
            Ephem.DoOrbit(julianDay, ObserverLocation.Latitude.Rads, ObserverLocation.Longitude.Rads, HeightMeters, parallax, ref _orbitalElements);
            // Forward precess to actual current mean coords
            RaDec radec = RaDec.FromRads(_orbitalElements.Ra2000Rads, _orbitalElements.Dec2000Rads);
            radec = radec.J2000ToNow();
            return radec;
        }
    }
}
