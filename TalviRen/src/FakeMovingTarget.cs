/*
 * Holds simple fixtures: a star with position, magnitude and name, and a target whose coordinates
 * in radians move linearly from the reference time Utc0.
 */
using System;

namespace TalviRen
{
    public class FakeStar
    {
        public double X;
        public double Y;
        public double Mag;
        public string Name;
    }


    public class FakeMovingTarget
    {
        public double Ra2000AtUtc0Rads;
        public double Dec2000AtUtc0Rads;
        public DateTime Utc0;
        public double RaRadsPerSec;
        public double DecRadsPerSec;

        public void GetCoordinates(DateTime utc, out double ra2000Rads, out double dec2000Rads)
        {
            // A utc earlier than Utc0 gives a negative delta, which moves the target backwards
            // along the same line.
            double deltaSec = (utc - Utc0).TotalSeconds;
            ra2000Rads = Ra2000AtUtc0Rads + RaRadsPerSec * deltaSec;
            dec2000Rads = Dec2000AtUtc0Rads + DecRadsPerSec * deltaSec;
        }
    }
}
