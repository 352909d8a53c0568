/*
 * Holds one fixed coordinate pair of any coordinate type. The target's type is copied from the
 * pair, and both getters ignore the time argument.
 */
using System;
using TalviRen.Astro;

namespace FENREFEN.Mount.Targets
{
    public class FixedCoordPairMountTarget : MountTarget
    {
        public CoordPair CoordPair { get; private set; }

        public FixedCoordPairMountTarget(CoordPair coordPair)
        {
            CoordPair = coordPair;
            CoordType = coordPair.CoordType;
        }

        public override RaDec GetRaDecApparent(double julianDay)
        {
            // Only an apparent RA/Dec pair can be returned as a RaDec. Other types throw instead
            // of being converted.
            if (CoordPair.CoordType != CoordType.RaDecApparent)
            {
                throw new InvalidOperationException($"Cannot call {nameof(GetRaDecApparent)} for CoordType = {CoordPair.CoordType}");
            }
            return new RaDec(CoordPair.Coord0, CoordPair.Coord1);
        }

        public override CoordPair GetCoordPair(double julianDay)
        {
            return CoordPair.Clone();
        }

    }
}
