/*
 * Describes how to lay out a sign and three sexagesimal components as text: the sign text and
 * whether it comes first or last, the separator after each component, and how many decimal places
 * the seconds get. Angle.ToDms and ToHms pass it a separate sign and non-negative components. The
 * public static presets are shared, mutable instances, so a caller wanting a variant should Clone
 * one and change the copy. The member-wise copy is independent because every field is a string,
 * bool or int.
 */
namespace TalviRen.Maths
{
    public class SexagesimalFormat
    {
        public string PositiveText = "";
        public string NegativeText = "-";
        public string Sep1 = ":";
        public string Sep2 = ":";
        public string Sep3 = "";
        /// <summary>
        /// When true, the sign text follows Sep3 instead of preceding the first component.
        /// </summary>
        public bool ShowSignAtEnd = false;
        /// <summary>
        /// SimpleSpaces, Latitude and Longitude do not set this and keep 1.
        /// </summary>
        public int DecimalPlaces = 1;

        public SexagesimalFormat()
        {
        }

        public SexagesimalFormat Clone()
        {
            return (SexagesimalFormat)this.MemberwiseClone();
        }

        public static SexagesimalFormat SimpleSpaces = new SexagesimalFormat
        {
            PositiveText = "",
            NegativeText = "-",
            Sep1 = " ",
            Sep2 = " ",
            Sep3 = "",
            ShowSignAtEnd = false
        };

        public static SexagesimalFormat Simple1 = new SexagesimalFormat
        {
            PositiveText = "",
            NegativeText = "-",
            Sep1 = ":",
            Sep2 = ":",
            Sep3 = "",
            ShowSignAtEnd = false,
            DecimalPlaces = 1
        };

        public static SexagesimalFormat Simple2 = new SexagesimalFormat
        {
            PositiveText = "",
            NegativeText = "-",
            Sep1 = ":",
            Sep2 = ":",
            Sep3 = "",
            ShowSignAtEnd = false,
            DecimalPlaces = 2
        };

        public static SexagesimalFormat DegMinSec = new SexagesimalFormat
        {
            PositiveText = "",
            NegativeText = "-",
            Sep1 = "°",
            Sep2 = "m",
            Sep3 = "s",
            ShowSignAtEnd = false,
            DecimalPlaces = 1
        };

        public static SexagesimalFormat HourMinSec = new SexagesimalFormat
        {
            PositiveText = "",
            NegativeText = "-",
            Sep1 = "h",
            Sep2 = "m",
            Sep3 = "s",
            ShowSignAtEnd = false,
            DecimalPlaces = 2
        };

        public static SexagesimalFormat Latitude = new SexagesimalFormat
        {
            PositiveText = "N ",
            NegativeText = "S ",
            Sep1 = "° ",
            Sep2 = "' ",
            Sep3 = (char)34 + "",
            ShowSignAtEnd = false
        };

        public static SexagesimalFormat Longitude = new SexagesimalFormat
        {
            PositiveText = "E ",
            NegativeText = "W ",
            Sep1 = "° ",
            Sep2 = "' ",
            Sep3 = (char)34 + "",
            ShowSignAtEnd = false
        };

        /// <summary>
        /// The first two components are formatted with "00", so they are padded to two digits.
        /// Example with HourMinSec: sign 1, 5, 30, 12.5 gives "05h30m12.50s".
        /// </summary>
        public string ToString(int sign, double hours, double mins, double secs)
        {
            string storedSignTxt = this.PositiveText;
            if (sign < 0)
            {
                storedSignTxt = this.NegativeText;
            }

            string signAtFrontTxt = "";
            string signAtBackTxt = "";
            if (this.ShowSignAtEnd)
            {
                signAtBackTxt = storedSignTxt;
            }
            else
            {
                signAtFrontTxt = storedSignTxt;
            }

            string secsFormatStr;
            // Zero or negative DecimalPlaces both mean whole seconds with no decimal point.
            if (this.DecimalPlaces <= 0)
            {
                secsFormatStr = "00";
            }
            else
            {
                secsFormatStr = "00." + "0".Repeat(this.DecimalPlaces);
            }

            string secsStr = StringUtil.FormatDoubleStrict(secs, secsFormatStr);

            // Seconds whose formatted text starts with 60 are held at 59 followed by nines, not
            // carried into minutes; for example, seconds formatted as "60.0" become "59.9".
            if (secsStr.StartsWith("60"))
            {
                if (this.DecimalPlaces == 0)
                {
                    secsStr = "59";
                }
                else
                {
                    secsStr = "59." + "9".Repeat(this.DecimalPlaces);
                }
            }

            return $"{signAtFrontTxt}{hours:00}{Sep1}{mins:00}{Sep2}{secsStr}{Sep3}{signAtBackTxt}";
        }
    }
}
