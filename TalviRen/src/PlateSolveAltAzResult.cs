using TalviRen.Astro;
using TalviRen.Maths;

namespace TalviRen
{
    // Having the "Alt" and "Az" in the class names in this namespace confused the compiler
    public class PlateSolveAltAzResult
    {
        /// <summary>
        /// Set only on failure; Success stays false whenever this is filled.
        /// </summary>
        public string ErrorMessage;

        public string LatitudeStr;
        public string LongitudeStr;
        public Angle Latitude;
        public Angle Longitude;
        public double JD;

        public AltAz AltAz;
        /// <summary>
        /// Pixel change for a 0.1° step in altitude; the DxAz and DyAz pair hold the same for
        /// azimuth.
        /// </summary>
        public double DxAlt;
        public double DyAlt;
        public double DxAz;
        public double DyAz;

        public Angle Rotation;

        public bool IsFlipped;

        public bool Success = false;
    }
}
