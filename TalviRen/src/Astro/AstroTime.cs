using System;
using TalviRen.Maths;

namespace TalviRen.Astro
{
    public class AstroTime
    {
        /// <summary>
        /// Returns a Julian Day for one instant in Gregorian time.
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month (Jan = 1, Dec = 12)</param>
        /// <param name="day">Day</param>
        /// <returns>The Julian Day corresponding to the instant specified by the
        /// arguments.</returns>
        public static double JulianDay(double year, double month, double day)
        {
            // January and February count as months 13 and 14 of the previous year, so the leap day
            // falls at the end of the counted year.
            if (month == 1 || month == 2)
            {
                year -= 1;
                month += 12;
            }

            int a = (int)(year / 100);
            // The Gregorian correction is always applied, so every date is treated as Gregorian.
            // For 2000, a = 20 and b = -13.
            int b = 2 - a + (a / 4);

            // Example: 2000-01-01 12:00 gives 2452653 + 428 + 1.5 - 13 - 1524.5 = 2451545.0.
            double jd = ((int)(365.25 * (year + 4716))
                         + (int)(30.6001 * (month + 1))
                         + day + b) - 1524.5;

            return jd;
        }

        /// <summary>
        /// Returns a Julian Day for one instant in Gregorian time.
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month (Jan = 1, Dec = 12)</param>
        /// <param name="day">Day</param>
        /// <param name="hour">Hour</param>
        /// <param name="minute">Minute</param>
        /// <param name="second">Second</param>
        /// <returns>The Julian Day corresponding to the instant specified by the
        /// arguments.</returns>
        public static double JulianDay(double year, double month, double day, double hour, double minute, double second)
        {
            // The time of day becomes a day fraction; 18:00:00 adds 0.75.
            day = day + hour / 24.0 + minute / 1440.0 + second / 86400.0;
            return JulianDay(year, month, day);
        }


        /// <summary>
        /// Returns a Julian Day for one instant.
        /// </summary>
        /// <param name="utcTime">Calendar year, month, day, etc (UTC)</param>
        /// <returns></returns>
        public static double JulianDay(DateTime utcTime)
        {
            // utcTime.Kind is not inspected, so a local time is converted as if it were UTC.
            return JulianDay(utcTime.Year, utcTime.Month, utcTime.Day, utcTime.Hour, utcTime.Minute, utcTime.Second + utcTime.Millisecond / 1000.0);
        }

        /// <summary>
        /// Returns the Julian Day of the current instant (UTC).
        /// </summary>
        public static double JulianDay()
        {
            var utcTime = DateTime.UtcNow;
            return JulianDay(utcTime.Year, utcTime.Month, utcTime.Day, utcTime.Hour, utcTime.Minute, utcTime.Second + utcTime.Millisecond / 1000.0);
        }


        /// <summary>
        /// Converts a Julian Day into a UTC calendar date and time.
        /// </summary>
        public static DateTime JulianDayToDateTimeUtc(double jd)
        {
            // Adding 0.5 moves the day boundary from noon to midnight. The whole part then counts
            // civil days, and the fraction is time since midnight.
            jd += 0.5;
            var wholeJuliandays = (int)jd;
            var fraction = jd - wholeJuliandays;
            int c;

            // Day numbers below 2299161 are decoded without the alpha century correction; later
            // ones get it.
            if (wholeJuliandays < 2299161)
            {
                c = wholeJuliandays;
            }
            else
            {
                var alpha = (int)((wholeJuliandays - 1867216.25) / 36524.25);
                c = wholeJuliandays + 1 + alpha - alpha / 4;
            }

            var b = c + 1524;
            var d = (int)((b - 122.1) / 365.25);
            var e = (int)(365.25 * d);
            var f = (int)((b - e) / 30.6001);

            // Hour and minute are truncated and their share is removed from fraction, so the
            // seconds keep the remainder.
            var hour = (int)(fraction * 24);
            fraction -= hour / 24.0;

            var minute = (int)(fraction * 1440);
            fraction -= minute / 1440.0;

            var second = fraction * 86400;

            var day = b - e - (int)(30.6001 * f);
            int month;
            if (f < 14)
            {
                month = f - 1;
            }
            else
            {
                month = f - 13;
            }
            int year;
            if (month > 2)
            {
                year = (d - 4716);
            }
            else
            {
                year = (d - 4715);
            }

            var millis = TalviRen.Maths.MathUtil.RoundInt(1000 * (second - (int)second));
            // Rounding can give 1000 ms (e.g. 59.9996 s). Adding the milliseconds after
            // construction keeps the DateTime constructor valid and carries into the next second.
            var result = new DateTime(year, month, day, hour, minute, (int)second, 0, DateTimeKind.Utc).AddMilliseconds(millis);

            return result;
        }

        public static double JdToMjd(double jd)
        {
            // MJD days start at midnight, JD days at noon.
            return jd - 2400000.5;
        }

        public static double MjdToJd(double mjd)
        {
            return mjd + 2400000.5;
        }

        public static double MjdAndSecondsToJd(double mjdDays, double seconds)
        {
            return MjdToJd(mjdDays + seconds / 86400);
        }

        public static DateTime MjdToDateTimeUtc(double mjdDays, double seconds = 0)
        {
            return JulianDayToDateTimeUtc(MjdAndSecondsToJd(mjdDays, seconds));
        }

        public static double DateTimeUtcToMjd(DateTime utcTime)
        {
            var jd = JulianDay(utcTime);
            return JdToMjd(jd);
        }

        public static Angle Gmst(double jd)
        {
            var tUt = (jd - 2451545.0) / 36525;
            var tru2 = tUt * tUt;
            var tru3 = tru2 * tUt;

            // Uses the full day count since JD 2451545, and RerangeDegs folds the result into
            // 0..360. At jd 2451545.0 it is 280.46061837 degrees.
            var rads = 280.46061837 + 360.98564736629 * (jd - 2451545.0) + 0.000387933 * tru2 - tru3 / 38710000;

            return Angle.FromDegs(rads).RerangeDegs(0, 360);
        }

        public static Angle Lmst(double jd, Angle longitude)
        {
            // longitude is added to GMST, so it must be east-positive here to give local sidereal
            // time.
            return (Gmst(jd) + longitude).RerangeHours(0, 24);
        }
    }
}
