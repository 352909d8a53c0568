/*
 * Astronomical time conversions and timing helpers. Static methods turn a UTC DateTime into a
 * Julian Date and Julian epoch, or into Greenwich sidereal time, then local sidereal time and an
 * angle in radians, chained in that order. An instance reads the performance counter at
 * construction so that Seconds can report elapsed time. The constructor also starts a background
 * thread that runs w32tm through cmd to read the clock offset against pool.ntp.org. That thread
 * publishes its result through the public TimeOffset and TimeOffsetValid fields, which callers
 * poll.
 */
using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ValleRa
{
    public class TimeLib
    {
        /// <summary>
        /// Performance-counter reading taken in the constructor; Seconds measures from it.
        /// </summary>
        private long Timer0;
        /// <summary>
        /// Background thread started by StartTimeOffset; each call replaces it.
        /// </summary>
        private System.Threading.Thread TRD;
        /// <summary>
        /// Offset value parsed from the w32tm output, or 1e99 when the output could not be parsed.
        /// </summary>
        public double TimeOffset;
        /// <summary>
        /// Set false when a lookup starts and true when it ends, whether or not parsing succeeded,
        /// so it marks completion rather than success.
        /// </summary>
        public bool TimeOffsetValid;
        
        [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern int QueryPerformanceCounter(ref long lpPerformanceCount);
        
        [System.Runtime.InteropServices.DllImport("kernel32", CharSet = System.Runtime.InteropServices.CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        public static extern int QueryPerformanceFrequency(ref long lpPerformanceFrequency);

        /// <summary>
        /// Julian Date at 0h of the given day, ignoring time of day. Example for 2000-01-01:
        /// January becomes month 13 of 1999, C=19, D=4, E=-13, Int(365.25*1999)=730134 and
        /// Int(30.6001*14)=428, so the sum is -13+730134+428+1+1720994.5 = 2451544.5.
        /// </summary>
        private static double JD0(DateTime UTC)
        {
            long A, B, C, D, E, DY;
            double y;
            double ChangeTime = 15821015; // transition from Julian to Gregorian calendar

            A = UTC.Year;
            B = UTC.Month;

            // January and February count as months 13 and 14 of the previous year, so the leap day
            // falls at the end of the counted year.
            if (B == 1 | B == 2)
            {
                A -= 1;
                B += 12;
            }

            C = (long)Conversion.Int(A / 100.0);
            D = (long)Conversion.Int(C / 4.0);
            E = 0;
            // The date is packed as yyyymmdd so it compares directly with ChangeTime; dates on or
            // before it get no Gregorian correction.
            y = UTC.Year * 10000 + UTC.Month * 100 + UTC.Day;
            if (y > ChangeTime) E = 2 - C + D; // Gregorian calendar
            DY = (long)Conversion.Int(365.25 * A);
            
            return E + DY + (long)Conversion.Int(30.6001 * (B + 1.0)) + UTC.Day + 1720994.5;
        }

        /// <summary>
        /// Adds the time of day to JD0 as a fraction of a day; 2000-01-01 12:00 gives 2451545.0.
        /// </summary>
        public static double JD(DateTime UTC)
        {
            //Return JD
            return JD0(UTC) + (UTC.Hour / 24.0) + (UTC.Minute / 1440.0) + (UTC.Second / 86400.0) + (UTC.Millisecond / 86400000.0);
        }
        
        /// <summary>
        /// Returns Greenwich sidereal time as a DateTime that carries the UTC date with the
        /// sidereal hour, minute, second and millisecond.
        /// </summary>
        public static DateTime UTtoGST(DateTime UTC)
        {
            DateTime rv, UTC_d;
            double JDN, T, T0, GST, H;
            double UT = 1.002737908;
            int hour, min, sec, msec;

            UTC_d = UTC;
            JDN = JD0(UTC);

            // Julian centuries since JD 2415020.
            T = (JDN - 2415020) / 36525.0;

            T0 = 6.6460656 + 2400.051262 * T + 0.00002581 * T * T;
            H = UTC.Hour + UTC.Minute / 60.0 + UTC.Second / 3600.0 + UTC.Millisecond / 3600000.0;
            // Elapsed UT hours are scaled by the sidereal-to-solar rate so that they count
            // sidereal hours.
            GST = H * UT;
            T = T0 + GST;

            while (T > 24.0) T -= 24.0;

            // Splits decimal hours into parts; each step subtracts the parts already taken and
            // truncates the remainder.
            hour = (int)Conversion.Int(T);
            min = (int)Conversion.Int((T - hour) * 60.0);
            sec = (int)Conversion.Int((T - hour - min / 60.0) * 3600.0);
            msec = (int)Conversion.Int((T - hour - min / 60.0 - sec / 3600.0) * 3600.0 * 1000.0);

            rv = new DateTime(UTC.Year, UTC.Month, UTC.Day, hour, min, sec, msec);
            return rv;
        }
        
        public static double JulianEpoch(double JD)
        {
            return 2000.0 + (JD - 2451545.0) / 365.25;
        }
        
        /// <summary>
        /// Adds the longitude at 15 degrees per hour, with east positive, and wraps the result once
        /// into 0 to 24 hours while keeping GST's date. Example: GST 03:00 at longitude -75 gives
        /// 3-5 = -2, which wraps to 22:00.
        /// </summary>
        public static DateTime GSTtoLST(DateTime GST, double Longitude)
        {
            // Convert GST Day number to LST
            DateTime rv;
            double LSTd, GST_hrs, LST, LGST_hrs;
            int hour, min, sec, msec;

            LSTd = Longitude / 15.0;
            GST_hrs = GST.Hour + GST.Minute / 60.0 + GST.Second / 3600.0 + GST.Millisecond / 3600000.0 + LSTd;
            if (GST_hrs < 0) GST_hrs += 24.0;
            if (GST_hrs >= 24.0) GST_hrs -= 24.0;
            
            hour = (int)Conversion.Int(GST_hrs);
            if (hour > 24) hour -= 24;

            min = (int)Conversion.Int((GST_hrs - hour) * 60.0);
            sec = (int)Conversion.Int((GST_hrs - hour - min / 60.0) * 3600.0);
            // Milliseconds are rounded here rather than truncated, so they are clamped to 0..999
            // to keep the DateTime constructor from throwing.
            msec = (int)Math.Round((GST_hrs - hour - min / 60.0 - sec / 3600.0) * 3600.0 * 1000.0);
            if (msec < 0) msec = 0;
            if (msec > 999) msec = 999;
            
            rv = new DateTime(GST.Year, GST.Month, GST.Day, hour, min, sec, msec);
            return rv;
        }
        
        /// <summary>
        /// Hours times pi/12 gives radians, since 24 hours span 2 pi; MathLib.DeSpin0To2Pi then
        /// adjusts the angle in place.
        /// </summary>
        public static double LSTtoLSTRad(DateTime LST)
        {
            double rv = (LST.Hour + LST.Minute / 60.0 + LST.Second / 3600.0 + LST.Millisecond / 3600000.0) * Math.PI / 12.0;
            MathLib.DeSpin0To2Pi(ref rv);
            return rv;
        }
        
        /// <summary>
        /// Seconds since the constructor read Timer0, rounded to six decimals; returns 0 when no
        /// counter frequency is reported.
        /// </summary>
        public double Seconds(bool Initialize = false)
        {

            long Timer1 = 0;
            Int64 Freq = 0;

            QueryPerformanceCounter(ref Timer1);
            QueryPerformanceFrequency(ref Freq);
            
            if (Freq > 0)
            {
                return Math.Round((double)(Timer1 - Timer0) / (double)Freq, 6);
            }
            else
            {
                return 0.0;
            }
        }
        
        /// <summary>
        /// Raw counter reading converted to seconds and rounded to six decimals; subtract two calls
        /// to get an interval.
        /// </summary>
        public static double Time()
        {
            long Timer1 = 0;
            long Freq = 0;

            if (Environment.OSVersion.Platform != PlatformID.Win32NT) // kernel32 is Windows-only; Stopwatch reads the same counter
                return Math.Round(System.Diagnostics.Stopwatch.GetTimestamp() / (double)System.Diagnostics.Stopwatch.Frequency, 6);
            QueryPerformanceCounter(ref Timer1);
            QueryPerformanceFrequency(ref Freq);
            if (Freq > 0)
            {
                return Math.Round(Timer1 / (double)Freq, 6);
            }
            else
            {
                return 0.0;
            }
        }
        
        /// <summary>
        /// Timer0 must be recorded before Seconds is used. Construction also starts the offset
        /// lookup, so each new instance launches a cmd process.
        /// </summary>
        public TimeLib()
        {
            long Timer = 0;
            QueryPerformanceCounter(ref Timer);
            Timer0 = Timer;
            StartTimeOffset();
        }
        
        /// <summary>
        /// Runs on the thread from StartTimeOffset and blocks until cmd exits.
        /// </summary>
        private void GetTimeOffset()
        { //Run as background thread
            System.Diagnostics.Process p = new System.Diagnostics.Process();
            System.Diagnostics.ProcessStartInfo pinfo = new System.Diagnostics.ProcessStartInfo();

            int i1, L;
            string s1, s2;

            TimeOffsetValid = false;

            pinfo.FileName = "cmd";
            pinfo.RedirectStandardInput = true;
            pinfo.RedirectStandardOutput = true;
            pinfo.UseShellExecute = false;
            pinfo.CreateNoWindow = true;
            p.StartInfo = pinfo;
            p.Start();

            System.IO.StreamReader pOut = p.StandardOutput;
            System.IO.StreamWriter pIn = p.StandardInput;

            pIn.WriteLine("C:\\windows\\system32\\w32tm.exe /monitor /computers:pool.ntp.org");
            pIn.WriteLine("exit");

            // ReadToEnd returns only once cmd closes its output, so the queued exit line is what
            // lets this thread finish.
            string sOut = pOut.ReadToEnd();
            
            pIn.Close();
            pOut.Close();

            L = Strings.Len(sOut);

            i1 = Strings.InStr(sOut,"NTP: ", CompareMethod.Binary);
            if (i1 != 0)
            {
                // InStr is 1-based, so this keeps the text after the five characters of the
                // marker.
                s1 = Strings.Right(sOut, L - (i1 + 4));

                i1 = Strings.InStr(s1, " ", CompareMethod.Binary);

                if (i1 >= 4)
                {
                    // Keeps the characters before the first space, minus the last one:
                    // "+0.0123456s offset" yields "+0.0123456". The i1 >= 4 check leaves at least
                    // two characters.
                    s2 = Strings.Left(s1, i1 - 2);
                    if (Information.IsNumeric(s2))
                    {
                        TimeOffset = Conversions.ToDouble(s2);
                        TimeOffsetValid = true;
                        return;
                    }
                }
            }

            // Time offset could not be read
            TimeOffset = 1e99;
            // Completion is signalled even on failure; callers tell failure apart by the 1e99
            // value.
            TimeOffsetValid = true;
        }
        
        
        /// <summary>
        /// Clearing the flag before starting lets callers poll TimeOffsetValid until the new lookup
        /// ends. The background flag lets the process exit while w32tm is still running.
        /// </summary>
        public void StartTimeOffset()
        { //Start new thread to get TimeOffset and TimeOffsetValid
            TimeOffsetValid = false;
            TRD = new System.Threading.Thread(GetTimeOffset);
            TRD.IsBackground = true;
            TRD.Start();
        }
        
        /// <summary>
        /// DateTime ticks are 100 ns units counted from 0001-01-01 in local time, so dividing by
        /// 1e7 gives seconds on that scale.
        /// </summary>
        public static double GetTimeInSeconds()
        {
            //Return Windows Time in seconds
            DateTime BaseDate = DateAndTime.Now;
            double a;
            a = BaseDate.Ticks / 1.0e7;
            return a;         
        }

        public static double GetEpochNow()
        {
            //Return Epoch now
            DateTime utc;
            double jd;

            // Local time is converted to UTC before JD, because JD reads its fields as UTC.
            utc = DateAndTime.Now.ToUniversalTime();
            jd = JD(utc);
            return JulianEpoch(jd);
        }
    }
}
