using System;
using TalviRen.Platform;

namespace TalviRen.Astro
{
	/// <summary>
	/// Information on how to format a sexagesimal number, including how to compute fractions (usually decimal),
	/// and how to use symbols for degrees, minutes, and seconds.
	/// </summary>
	public class SexagesimalFormat
	{
		/// <summary>
		/// Text for negative numbers; typically "-".
		/// </summary>
		public string NegativeText = "-";
		/// <summary>
		/// Text for positive numbers; typically "".
		/// </summary>
		public string PositiveText;
		/// <summary>
		/// First separator; typically ":" or degree symbol.
		/// </summary>
		public string Sep1 = ":";
		/// <summary>
		/// Second separator; typically ":" or apostrophe symbol.
		/// </summary>
		public string Sep2 = ":";
		/// <summary>
		/// Third separator; typically "" or double-quote symbol.
		/// </summary>
		public string Sep3 = "";

		/// <summary>
		/// True if the sign for a number should appear at the end of the string.
		/// </summary>
		public bool ShowSignAtEnd = false;

		/// <summary>
		/// Number of decimal places in the smallest digit of the output.
		/// </summary>
		public int DecimalPlaces = 1;


		/// <summary>
		/// Produce a deepcopy of this object, for multi-threading purposes.
		/// </summary>
		/// <returns>New object</returns>
		public SexagesimalFormat Clone()
		{
			// The fields are all strings, a bool and an int, so a shallow copy fully separates the
			// two formats.
			return (SexagesimalFormat)MemberwiseClone();
		}

		/// <summary>
		/// Produce the string representing the sexagesimal number using
		/// this object's style format.
		/// </summary>
		/// <param name="sign">-1 for low hemisphere, 0 for equator, 1 for high hemisphere</param>
		/// <param name="hours">Integer hours or degrees component</param>
		/// <param name="mins">Integer minutes or arc-minutes component</param>
		/// <param name="secs">Decimal seconds or arc-seconds component</param>
		/// <returns>Formatted string</returns>
		public string ToString(int sign, double hours, double mins, double secs)
		{
			// PositiveText may be null when left unset; string concatenation treats null as empty.
			string s = PositiveText;
			if (sign < 0) {
				s = NegativeText;
			}

			string start = "";
			string end = "";
			if (ShowSignAtEnd) {
				end = s;
			} else {
				start = s;
			}

			// Set up format string for seconds fractions
			string secondsFormat;
			// DecimalPlaces of 2 gives the pattern "00.00", and zero or negative drops the
			// fraction.
			if (DecimalPlaces <= 0)
				secondsFormat = "00";
			else
				secondsFormat = "00." + "0".Repeat(DecimalPlaces);

			string ssecs = StringUtil.FormatDoubleStrict(secs, secondsFormat);
			// Rounding can carry seconds up to 60, as with 59.96 shown at one place becoming
			// "60.0"; the value is clamped to 59.9 so no carry into minutes is needed.
			if (ssecs.StartsWith("60")) {
				if (DecimalPlaces == 0) {
					ssecs = "59";
				} else {
					ssecs = "59." + "9".Repeat(DecimalPlaces);
				}
			}

			// Hours and minutes are padded to two digits and the sign text goes before or after
			// them.
			return string.Format("{0}{1:00}{2}{3:00}{4}{5}{6}{7}", start, hours, Sep1, mins, Sep2, ssecs, Sep3, end);
		}

		/// <summary>
		/// Very simple format with purely space delimiters.
		/// </summary>
		public static SexagesimalFormat SimpleSpaces = new SexagesimalFormat {
			PositiveText = "",
			NegativeText = "-",
			Sep1 = " ",
			Sep2 = " ",
			Sep3 = "",
			ShowSignAtEnd = false
		};

		/// <summary>
		/// Simple 1-decimal place format with purely : delimiters.
		/// </summary>
		public static SexagesimalFormat Simple1 = new SexagesimalFormat {
			PositiveText = "",
			NegativeText = "-",
			Sep1 = ":",
			Sep2 = ":",
			Sep3 = "",
			ShowSignAtEnd = false,
			DecimalPlaces = 1
		};

		/// <summary>
		/// Simple 2-decimal place format with purely : delimiters.
		/// </summary>
		public static SexagesimalFormat Simple2 = new SexagesimalFormat {
			PositiveText = "",
			NegativeText = "-",
			Sep1 = ":",
			Sep2 = ":",
			Sep3 = "",
			ShowSignAtEnd = false,
			DecimalPlaces = 2
		};

		/// <summary>
		/// Sexagesimal with full degree symbols and one past decimal point.
		/// </summary>
		public static SexagesimalFormat DegMinSec = new SexagesimalFormat {
			PositiveText = "",
			NegativeText = "-",
			Sep1 = "°",
			Sep2 = "m",
			Sep3 = "s",
			ShowSignAtEnd = false,
			DecimalPlaces = 1
		};

		/// <summary>
		/// HourMinSec format with 2 past decimal point.
		/// </summary>
		public static SexagesimalFormat HourMinSec = new SexagesimalFormat {
			PositiveText = "",
			NegativeText = "-",
			Sep1 = "h",
			Sep2 = "m",
			Sep3 = "s",
			ShowSignAtEnd = false,
			DecimalPlaces = 2
		};

		/// <summary>
		/// Latitude format showing hemisphere and full symbols and one decimal place
		/// </summary>
		public static SexagesimalFormat Latitude = new SexagesimalFormat {
			PositiveText = "N ",
			NegativeText = "S ",
			Sep1 = "° ",
			Sep2 = "' ",
			Sep3 = "\"",
			ShowSignAtEnd = false
		};

		/// <summary>
		/// Longitude format showing hemisphere and full symbols and one decimal place
		/// </summary>
		public static SexagesimalFormat Longitude = new SexagesimalFormat {
			PositiveText = "E ",
			NegativeText = "W ",
			Sep1 = "° ",
			Sep2 = "' ",
			Sep3 = "\"",
			ShowSignAtEnd = false
		};
	}
}
