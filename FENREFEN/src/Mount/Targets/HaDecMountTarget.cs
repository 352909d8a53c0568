/*
 * Turns a fixed apparent hour angle and declination at a site into apparent RA/Dec for the
 * requested time, so the returned RA follows julianDay while the hour angle stays fixed.
 */
using TalviRen.Astro;

namespace FENREFEN.Mount.Targets
{
    public class HaDecMountTarget : MountTarget
    {
        public HaDecMountTarget(HaDec haDecApp, LatLon siteLocation)
        {
            HaDecApparent = haDecApp;
            SiteLocation = siteLocation;
        }

        public HaDec HaDecApparent { get; set; }

        public LatLon SiteLocation { get; set; }

        public override RaDec GetRaDecApparent(double julianDay)
        {
            RaDec radec = HaDecApparent.ToRaDec(SiteLocation, julianDay);
            return radec;
        }
    }
}
