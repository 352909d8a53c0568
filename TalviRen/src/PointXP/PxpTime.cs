using System;
using TalviRen.Astro;
using TalviRen.Maths;

namespace TalviRen.PointXP
{
    /// <summary>A calendar date and time of day; TimeZone is in hours east of Greenwich, DST adds one hour.</summary>
    public struct TimeDateType
    {
        public int Year;
        public int Month;
        public int Day;
        public int Hour;
        public int Minute;
        public double Second;
        public bool DST;
        public double TimeZone;
    }

    /// <summary>Local time, universal time, Julian day and local sidereal time for the pointing model.</summary>
    public static class PxpTime
    {
        /// <summary>The same instant in universal time (TimeZone 0, no DST).</summary>
        public static TimeDateType LTtoUT(TimeDateType lt)
        {
            DateTime t = new DateTime(lt.Year, lt.Month, lt.Day).AddHours(lt.Hour + lt.Minute / 60.0 + lt.Second / 3600.0
                - lt.TimeZone - (lt.DST ? 1 : 0));
            return FromDateTime(t, t.TimeOfDay.TotalHours);
        }

        public static double UTtoJD(TimeDateType ut)
        {
            return AstroTime.JulianDay(ut.Year, ut.Month, ut.Day, ut.Hour, ut.Minute, ut.Second);
        }

        /// <summary>Local mean sidereal time (radians) at the longitude (degrees, east positive).</summary>
        public static double JDtoLSTRad(double jd, double longitudeDegs)
        {
            return AstroTime.Lmst(jd, Angle.FromDegs(longitudeDegs)).Rads;
        }

        /// <summary>Local mean sidereal time of the local time, in the Hour, Minute and Second fields.</summary>
        public static TimeDateType LTToLST(TimeDateType lt, double longitudeDegs)
        {
            TimeDateType ut = LTtoUT(lt);
            double hours = JDtoLSTRad(UTtoJD(ut), longitudeDegs) * 12.0 / Math.PI;
            return FromDateTime(new DateTime(ut.Year, ut.Month, ut.Day), hours);
        }

        private static TimeDateType FromDateTime(DateTime date, double hours)
        {
            int hour = (int)hours;
            int minute = (int)((hours - hour) * 60.0);
            return new TimeDateType
            {
                Year = date.Year, Month = date.Month, Day = date.Day,
                Hour = hour, Minute = minute, Second = (hours - hour) * 3600.0 - minute * 60.0
            };
        }
    }
}
