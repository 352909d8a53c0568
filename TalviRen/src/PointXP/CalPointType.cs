using System;
using System.Linq;
using System.Globalization;

namespace TalviRen.PointXP
{
    /// <summary>
    /// One calibration star observation. The first ten fields come from the file or AddCalPoint;
    /// the error fields are read back after CalPointErrors runs.
    /// </summary>
    public class CalPoint
    {
        public string Name;    // User's name for this reference star
        public bool Used;      // 1 = include the point in the calibration (0 = don't)
        public double ThetaEnc; // The value of the observed theta encoder at the cal point
        public double PhiEnc;   // The value of the observed phi encoder at the cal point
        public double RA;      // The Reference right ascension
        public double Dec;     // The reference declination
        public double LSTMark; // The LST at the time the observation was made
        public double JDMark;  // The JD at the time the observation was made
        public string TimeStr; // The human-readable 24-hour time of the observation
        public string DateStr; // The human-readable date of the observation
        public double DistErrRad; // The angular error in arcsec from reference star
        public double RAErrRad; // The error in RA from reference star
        public double DecErrRad; // The error in Dec from reference star
        public double ZenithDist; // Zenith distance of the cal point
        public double Azimuth; // Azimuth of the cal point
        public double Theta; // Theta of the cal point
        public double Phi; // Phi of the cal point
        public double PhiErrRad; // The error in phi (in rad*PhiScale)
        public double ThetaErrRad; // The error in theta (in rad*ThetaScale)
        public bool IsSelected;
        public double AltErr; // Measured minus reference altitude (rad), set by CalPointErrors
        public double AzmErr; // Measured minus reference azimuth (rad, -pi..pi), set by CalPointErrors
        public double PhiEncErrRad; // The error in phi along the axis, not scaled to the sky
        public double RASkyErrRad => RAErrRad; // RAErrRad is already scaled by cos(Dec)
        public double PhiSkyErrRad => PhiErrRad; // PhiErrRad is already scaled by |sin(Theta)|

        public DateTime ParsedDateTime
        {
            get
            {
                try
                {
                    // Date and time are joined with a space and parsed with the invariant culture.
                    // Any failure, including a null DateStr or TimeStr, gives DateTime.MinValue
                    // instead of throwing.
                    string dts = DateStr.Trim() + " " + TimeStr.Trim();
                    return DateTime.Parse(dts, CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return DateTime.MinValue;
                }
            }
        }
    }
}
