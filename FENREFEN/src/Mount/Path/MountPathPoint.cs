using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.Mount.Path
{
    /// <summary>
    /// One timed point of a trajectory in apparent RA/Dec.
    /// </summary>
    public class MountPathPoint
    {
        public double JulianDay;
        public Angle RaApparent;
        public Angle DecApparent;
    }
}
