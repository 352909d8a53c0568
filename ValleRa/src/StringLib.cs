using System;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ValleRa
{
    /// <summary>
    /// String helpers of the catalogue, FITS and quaternion code: fixed columns, FITS cards,
    /// sexagesimal angles and dates. Angles that can't be read come back as -1E+100.
    /// </summary>
    public class StringLib
    {
        private const double BadAngle = -1E+100;

        // 1-based, inclusive columns; a line shorter than End1 gives what it has.
        public static string Extract(string S, long Start1, long End1)
        {
            if (S == null || Start1 > S.Length || End1 < Start1) return "";
            return S.Substring((int)Start1 - 1, (int)Math.Min(End1, S.Length) - (int)Start1 + 1);
        }

        // Pads with spaces, or cuts, to exactly Width characters (FITS cards are 80 wide).
        public static string PadStr(string S, int Width)
        {
            S = (S ?? "").PadRight(Width);
            return S.Substring(0, Width);
        }

        public static string TrimEnds(ref string S, string Chars)
        {
            S = (S ?? "").Trim().Trim(Chars.ToCharArray());
            return S;
        }

        public static string RemoveWhiteSpace(string S)
        {
            return new string((S ?? "").Where(c => !char.IsWhiteSpace(c)).ToArray());
        }

        public static string CombinePaths(params string[] Parts)
        {
            return Path.Combine(Parts);
        }

        public static string DoubleToStr(double X, int Decimals, bool LeadingPlus)
        {
            string S = X.ToString("F" + Decimals, CultureInfo.InvariantCulture);
            return LeadingPlus && X >= 0 ? "+" + S : S;
        }

        // "hh mm ss.s", "hh:mm:ss.s", "hh mm.m" or decimal hours.
        public static double StrToRARad(string S)
        {
            double H = Sexagesimal(S);
            return H == BadAngle ? BadAngle : H * Math.PI / 12.0;
        }

        // "+dd mm ss.s", "-dd:mm:ss", "dd mm.m" or decimal degrees.
        public static double StrToDecRad(string S)
        {
            double D = Sexagesimal(S);
            return D == BadAngle ? BadAngle : D * Math.PI / 180.0;
        }

        private static double Sexagesimal(string S)
        {
            string[] F = (S ?? "").Trim().Trim('\'').Split(new[] { ' ', ':', 'h', 'm', 's', 'd', '\'', '"' }, StringSplitOptions.RemoveEmptyEntries);
            if (F.Length == 0 || F.Length > 3) return BadAngle;
            double V = 0, Unit = 1;
            foreach (string f in F)
            {
                if (!double.TryParse(f, NumberStyles.Float, CultureInfo.InvariantCulture, out double x)) return BadAngle;
                V += Math.Abs(x) * Unit;
                Unit /= 60.0;
            }
            return F[0].StartsWith("-") ? -V : V;
        }

        public static string RARadtoStrHrMinSec(double RARad, int Decimals)
        {
            return ToSexagesimal(RARad * 12.0 / Math.PI, Decimals, false);
        }

        public static string DecRadtoStrDegMinSec(double DecRad, int Decimals)
        {
            return ToSexagesimal(DecRad * 180.0 / Math.PI, Decimals, true);
        }

        private static string ToSexagesimal(double V, int Decimals, bool Signed)
        {
            // Rounded in units of the last decimal of the seconds first, so 59.99 s never shows as 60.
            double Scale = Math.Pow(10, Decimals);
            double T = Math.Round(Math.Abs(V) * 3600.0 * Scale);
            double Sec = T % (60 * Scale) / Scale;
            long Min = (long)(T / (60 * Scale)) % 60, Deg = (long)(T / (3600 * Scale));
            string S = string.Format(CultureInfo.InvariantCulture, "{0:00} {1:00} {2}", Deg, Min,
                Sec.ToString(Decimals > 0 ? "00." + new string('0', Decimals) : "00", CultureInfo.InvariantCulture));
            return Signed ? (V < 0 ? "-" : "+") + S : S;
        }

        // FITS DATE-OBS ("2021-03-04T05:06:07.8", "2021-03-04", quoted or not), read as UT.
        public static bool StrToDateTime(string S, ref DateTime UT)
        {
            return DateTime.TryParse((S ?? "").Trim().Trim('\'').Trim(), CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out UT);
        }
    }
}
