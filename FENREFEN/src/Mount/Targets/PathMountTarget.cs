/*
 * Follows a timed MountPath. The target's coordinate type is copied from the path when the target
 * is constructed.
 */
using System;
using FENREFEN.Mount.Path;
using TalviRen.Astro;

namespace FENREFEN.Mount.Targets
{
    public class PathMountTarget : MountTarget
    {
        public PathMountTarget(MountPath path)
        {
            Path = path;
            CoordType = path.CoordType;
        }

        public MountPath Path { get; set; }

        public override RaDec GetRaDecApparent(double julianDay)
        {
            if (CoordType != CoordType.RaDecApparent)
            {
                throw new InvalidOperationException($"Cannot call {nameof(GetRaDecApparent)} when CoordType = {CoordType}");
            }
            // Path.Get throws when the path has fewer than two points. Outside the path's times it
            // holds the first or last point, and between points it interpolates linearly.
            CoordPair result = Path.Get(julianDay);
            return new RaDec(result.Coord0, result.Coord1);
        }

        public override CoordPair GetCoordPair(double julianDay)
        {
            return Path.Get(julianDay);
        }
    }
}
