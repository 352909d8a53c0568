using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace TalviRen
{
	/// <summary>
	/// Culture-independent number text, hex and escaped byte dumps, and small text helpers.
	/// </summary>
	public static class StringUtil
	{
		/// <summary>Parses a double written with '.' as the decimal point, whatever the culture; throws FormatException otherwise.</summary>
		public static double ParseDoubleStrict(string text)
		{
			if (!TryParseDoubleStrict(text, out double value))
			{
				throw new FormatException("Not a number: '" + text + "'");
			}
			return value;
		}

		public static bool TryParseDoubleStrict(string text, out double value)
		{
			value = 0;
			return text != null && double.TryParse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value);
		}

		/// <summary>Formats a double so that ParseDoubleStrict reads back the same value.</summary>
		public static string FormatDoubleStrict(double value) => value.ToString("R", CultureInfo.InvariantCulture);

		public static string FormatDoubleStrict(double value, string format) => value.ToString(format, CultureInfo.InvariantCulture);

		/// <summary>"01 A2 FF"</summary>
		public static string ToHexString(IEnumerable<byte> bytes) => string.Join(" ", bytes.Select(b => b.ToString("X2")));

		public static string ToHexString(byte[] bytes, int count) => ToHexString(bytes.Take(count));

		/// <summary>Reads hex byte pairs, with or without spaces, colons or dashes between them.</summary>
		public static byte[] HexStringToBytes(string hex)
		{
			string digits = Regex.Replace(hex, @"[\s:\-,]|0x", "");
			if (digits.Length % 2 != 0)
			{
				throw new FormatException("Odd number of hex digits: '" + hex + "'");
			}
			var result = new byte[digits.Length / 2];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = byte.Parse(digits.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			}
			return result;
		}

		/// <summary>Printable ASCII as is, the rest as \r, \n, \t, \\ or \xNN, as Python prints bytes.</summary>
		public static string ToPythonicEscapedString(byte[] bytes, int offset, int count)
		{
			var sb = new StringBuilder();
			for (int i = offset; i < offset + count; i++)
			{
				byte b = bytes[i];
				switch (b)
				{
					case (byte)'\r': sb.Append("\\r"); break;
					case (byte)'\n': sb.Append("\\n"); break;
					case (byte)'\t': sb.Append("\\t"); break;
					case (byte)'\\': sb.Append("\\\\"); break;
					default:
						if (b >= 0x20 && b < 0x7F) sb.Append((char)b);
						else sb.Append("\\x").Append(b.ToString("x2"));
						break;
				}
			}
			return sb.ToString();
		}

		public static string ToPythonicEscapedString(byte[] bytes) => ToPythonicEscapedString(bytes, 0, bytes.Length);

		public static string ToPythonicEscapedString(string text) => ToPythonicEscapedString(Encoding.ASCII.GetBytes(text));

		/// <summary>The inverse of ToPythonicEscapedString.</summary>
		public static byte[] PythonicEscapedStringToBytes(string text)
		{
			var result = new List<byte>();
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c != '\\' || i + 1 >= text.Length)
				{
					result.Add((byte)c);
					continue;
				}
				char next = text[++i];
				switch (next)
				{
					case 'r': result.Add((byte)'\r'); break;
					case 'n': result.Add((byte)'\n'); break;
					case 't': result.Add((byte)'\t'); break;
					case 'x':
						result.Add(byte.Parse(text.Substring(i + 1, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
						i += 2;
						break;
					default: result.Add((byte)next); break;
				}
			}
			return result.ToArray();
		}

		/// <summary>Bits from the highest down, a space between each group of groupSize bits.</summary>
		public static string ToBinaryString(long value, int numBits, int groupSize)
		{
			var sb = new StringBuilder();
			for (int bit = numBits - 1; bit >= 0; bit--)
			{
				sb.Append(((value >> bit) & 1) != 0 ? '1' : '0');
				if (bit > 0 && groupSize > 0 && bit % groupSize == 0)
				{
					sb.Append(' ');
				}
			}
			return sb.ToString();
		}

		/// <summary>"[1, 2, 3]"</summary>
		public static string ArrayToString(IEnumerable items) => "[" + string.Join(", ", items.Cast<object>()) + "]";

		public static string Multiline(params string[] lines) => string.Join(Environment.NewLine, lines);

		/// <summary>Prefixes each line of text with the given number of spaces.</summary>
		public static string Indent(int spaces, string text)
		{
			string pad = new string(' ', spaces);
			return string.Join(Environment.NewLine, text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Select(line => line.Length == 0 ? line : pad + line));
		}

		/// <summary>Reads "yyyy-MM-dd HH:mm:ss" (optionally with fractional seconds, or a 'T') as UTC.</summary>
		public static DateTime ParseDateTimeUtcYMDHMS(string text)
		{
			return DateTime.ParseExact(text.Trim().Replace('T', ' '), new[] { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF" },
				CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
		}

		/// <summary>Compares strings so that runs of digits compare by their numeric value ("a2" &lt; "a10").</summary>
		public static int NaturalNumericCompare(string x, string y)
		{
			if (x == null || y == null) return string.Compare(x, y, StringComparison.Ordinal);
			var px = Regex.Split(x, @"(\d+)");
			var py = Regex.Split(y, @"(\d+)");
			for (int i = 0; i < Math.Min(px.Length, py.Length); i++)
			{
				int c = (i % 2 == 1)
					? decimal.Parse(px[i], CultureInfo.InvariantCulture).CompareTo(decimal.Parse(py[i], CultureInfo.InvariantCulture))
					: string.Compare(px[i], py[i], StringComparison.OrdinalIgnoreCase);
				if (c != 0) return c;
			}
			return px.Length.CompareTo(py.Length);
		}
	}
}
