using System;
using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;

namespace FENREFEN.Mount
{
    /// <summary>
    /// The mount's state as computed by one MountManager.Update(); a new object each time, so
    /// readers on other threads see fields that agree with each other.
    /// </summary>
    public class MountManagerStatus
    {
        public DateTime UtcTimestamp;
        public double JulianDate;
        public long UpdateCount;
        public Angle Lmst;

        public Angle TeleRaApparent;
        public Angle TeleDecApparent;
        public Angle TeleRa2000;
        public Angle TeleDec2000;
        public Angle TeleHa;
        public Angle TeleAzimuth;
        public Angle TeleAltitude;

        /// <summary>
        /// Apparent RA/Dec of the target now, or null when the target has none.
        /// </summary>
        public RaDec TargetRaDecAppNow;

        public bool IsSlewing;
        public bool IsTracking;

        public Angle FieldAngleAtCurrentPosition;
        public Angle FieldAngleAtTarget;
        public Angle FieldAngleRateAtTargetPerSec;
        public Angle FieldAngleOfPath;
        public Angle FieldAngleRateOfPathPerSec;
        public Angle SolarDistance;
    }
}
