using System;

using TalviRen.Astro;
using TalviRen.Maths;

namespace FENREFEN.Services.TempManager {
    class SunRiseSet {

        /// <summary>
        /// Retrieves the next sunrise or sunset time, buffered by specified hours.
        /// </summary>
        /// <param name="targetAltDegs">The target altitude of the sun</param>
        /// <param name="hoursBeforeSunset">Number of hours to subtract from sunset time</param>
        /// <param name="hoursAfterSunrise">Number of hours to add to sunrise time</param>
        /// <param name="utcTime">Current time</param>
        /// <param name="site">Geographic location</param>
        /// <returns>Tuple with the next sunrise or sunset and a bool true if night time, false if day time.
        /// The time also takes into account if it is night or day.</returns>
        public static (double nextDawnDuskHours, bool night) GetNextSunriseSunsetWithBuffer(double targetAltDegs, double hoursBeforeSunset, 
            double hoursAfterSunrise, DateTime utcTime, LatLon site) {

            // The out values are hours from now, relative to the current hour angle.
            bool night = IsNight(targetAltDegs, hoursBeforeSunset, hoursAfterSunrise, utcTime, site, out double hoursUntilBufferedSunset, out double hoursUntilBufferedSunrise);

            if (night) {
                // We are in the night, so is the sunrise before or after the buffer? Look at the signage...
                if (hoursUntilBufferedSunrise > 0) {
                    // It's before, so return it
                    return (hoursUntilBufferedSunrise, night);
                }
                // Otherwise return the next day's sunrise time
                return (hoursUntilBufferedSunrise + 24, night);
            } else {
                // Is the sunset before or after the buffer?
                if (hoursUntilBufferedSunset > 0) {
                    // Before, so return it
                    return (hoursUntilBufferedSunset, night);
                }
                // Otherwise return the next day's sunset time
                return (hoursUntilBufferedSunset + 24, night);
            }
        }

        /// <summary>
        /// Determines if the current time is in the defined night period.
        /// </summary>
        /// <param name="targetAltDegs">The target altitude of the sun</param>
        /// <param name="hoursBeforeSunset">Number of hours to subtract from sunset time</param>
        /// <param name="hoursAfterSunrise">Number of hours to add to sunrise time</param>
        /// <param name="utcTime">Current time</param>
        /// <param name="site">Geographic location</param>
        /// <param name="hoursUntilBufferedSunset">Returned as a negative number.</param>
        /// <param name="hoursUntilBufferedSunrise">Returned as a positive number. If a max sized double (Double.MAX), this signifies this sunrise hour is invalid (will never occur)</param>
        /// <returns>Night = true if true, otherwise false</returns>
        public static bool IsNight(double targetAltDegs, double hoursBeforeSunset, double hoursAfterSunrise, DateTime utcTime, 
            LatLon site, out double hoursUntilBufferedSunset, out double hoursUntilBufferedSunrise) {

            hoursUntilBufferedSunset = 0;
            hoursUntilBufferedSunrise = 0;

            // Get the  Julian day
            var jd = AstroTime.JulianDay(utcTime);

            // Get the suns position
            var sun = new Sun();
            var sunPos = sun.GetRaDec(jd);

            // Get the solar hour angle given the desired altitude
            var haTarget = AstroUtil.AltDecToHa(Angle.FromDegs(targetAltDegs), sunPos.Dec, site.Latitude);

            // Less than zero?
            if (haTarget.Hours < 0) {
                // Treated as night, with no sunrise to come
                hoursUntilBufferedSunrise = Double.MaxValue;
                // MaxValue marks a sunrise that never comes; callers must not add to it or use it
                // as a real time.
                return true;
            }
            // Greater than 12?
            if (haTarget.Hours > 12) {
                // Treated as day, with no sunset to come
                hoursUntilBufferedSunset = Double.MaxValue;
                // Only the sunset output is set to MaxValue here; the sunrise output stays 0.
                return false;
            }

            // Calculate the buffered sunset and sunrise hours from the hour angle
            // Positive values mean "from now"
            var hoursBufferedSunset = haTarget.Hours - hoursBeforeSunset;
            var hoursBufferedSunrise = -haTarget.Hours + hoursAfterSunrise;

            // Get the sun's position at our current time
            var ha = site.Lmst(jd);
            var raDec = sunPos;
            var hadec = raDec.ToHaDec(ha);

            // Get the current Hour Angle
            var currentHa = hadec.Ha.Hours;
            // Wrapped to [-12, 12] so it can be compared with the buffered event hour angles.
            currentHa = MathUtil.Rerange(currentHa, -12, 12);
            hoursUntilBufferedSunset = hoursBufferedSunset - currentHa;
            hoursUntilBufferedSunrise = hoursBufferedSunrise - currentHa;

            // Determine if it is night from where the current hour angle falls
            // relative to the buffered sunrise and sunset.
            if (currentHa > hoursBufferedSunrise && currentHa < hoursBufferedSunset) {
                return false;
            }

            if (currentHa > hoursBufferedSunset && currentHa < hoursBufferedSunrise) {
                return true;
            }

            // Otherwise it is night when the sunrise comes before the sunset
            if (hoursUntilBufferedSunrise < hoursUntilBufferedSunset) {
                return true;
            }
            return false;
        }
    }
}
