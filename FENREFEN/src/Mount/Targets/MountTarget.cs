/*
 * Base for mount targets. Every target must give an apparent RA/Dec for a time, but only
 * subclasses that override GetCoordPair return a pair, because the base version throws.
 */
using System;
using TalviRen.Astro;

namespace FENREFEN.Mount.Targets
{
    public abstract class MountTarget
    {
        public CoordType CoordType { get; protected set; } = CoordType.RaDecApparent;

        public abstract RaDec GetRaDecApparent(double julianDay);

        public virtual CoordPair GetCoordPair(double julianDay)
        {
            throw new NotImplementedException("GetCoordPair not implemented for this mount target");
        }
    }
}
