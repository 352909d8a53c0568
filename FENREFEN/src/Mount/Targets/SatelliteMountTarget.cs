/*
 * Tracks a satellite. Each request refreshes the Satellite object's position for the site, height
 * and time, then reads its apparent RA/Dec.
 */
using TalviRen.Astro;

namespace FENREFEN.Mount.Targets
{
    public class SatelliteMountTarget : MountTarget
    {
        public SatelliteMountTarget(Satellite sat, LatLon observerLocation, double heightMeters)
        {
            Satellite = sat;
            ObserverLocation = observerLocation;
            HeightMeters = heightMeters;
        }

        public Satellite Satellite { get; set; }

        public LatLon ObserverLocation { get; set; }

        public double HeightMeters { get; set; }

        public override RaDec GetRaDecApparent(double julianDay)
        {
            // RefreshPosition must come first, because RaDecApparent reflects the last refresh
            // made on this shared Satellite object.
            Satellite.RefreshPosition(ObserverLocation, HeightMeters, julianDay);
            return Satellite.RaDecApparent;
        }
    }
}
