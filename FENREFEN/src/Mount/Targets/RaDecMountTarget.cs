/*
 * A fixed apparent RA/Dec target. The time argument is ignored, and each call returns
 * RaDecApparent.Clone().
 */
using TalviRen.Astro;

namespace FENREFEN.Mount.Targets
{
    public class RaDecMountTarget : MountTarget
    {
        public RaDecMountTarget(RaDec raDecApp)
        {
            RaDecApparent = raDecApp;
        }

        public RaDec RaDecApparent { get; set; }

        public override RaDec GetRaDecApparent(double julianDay)
        {
            return RaDecApparent.Clone();
        }
    }
}
