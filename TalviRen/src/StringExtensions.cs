using System.Text;
using System;
using System.Globalization;
using System.Linq;

namespace TalviRen
{
public static class StringExtensions
{
	/// Formats the string replacing tokens ({0}, {1}, {2}, etc)
	/// with passed in arguments
	public static string Fmt(this string str, params object[] args) {
		return string.Format(str, args);
	}
	
	/// Formats the string replacing tokens ({0}, {1}, {2}, etc)
	/// with passed in arguments using custom formatting
	public static string Fmt(this string str, IFormatProvider formatProvider, params object[] args) {
		return string.Format(formatProvider, str, args);
	}
	
	/// Formats the string using Culture.InvariantCulture such that the format is
	/// culture-independent
	public static string FormatInvariant(this string str, params object[] args) {
		// Numbers and dates come out the same on every machine, for example 1.5 rather than 1,5.
		return string.Format(CultureInfo.InvariantCulture, str, args);
	}

	/// Returns a string that concatenates together repeatCount copies of str
	/// For example: "a".Repeat(3) == "aaa"
	public static string Repeat(this string str, int repeatCount) {
		var sb = new StringBuilder();
		for (int i = 0; i < repeatCount; i++) {
			sb.Append(str);
		}
		return sb.ToString();
	}

	/// Returns a slice of a string from startIndex to endIndex.
	/// Like python list slicing, this does 'the right thing' with negative indexes.
	/// For example: "abcdef".Slice(-4, -2) == "cd"
	/// Like python list slicing, this also handles out-of-range indices by truncating them as needed.
	public static string Slice(this string str, int startIndex, int endIndex) {
		// Negative indexes count back from the end. For "abcdef" (length 6), -4 becomes 2 and -2
		// becomes 4, which gives "cd".
		if (startIndex < 0) {
			startIndex = str.Length + startIndex;
		}
		if (endIndex < 0) {
			endIndex = str.Length + endIndex;
		}
		// An index still below 0 after that adjustment, such as -10 on a 6-character string, is
		// clamped to the start.
		if (startIndex < 0) {
			startIndex = 0;
		}
		if (endIndex < 0) {
			endIndex = 0;
		}
		if (startIndex > str.Length) {
			startIndex = str.Length;
		}
		if (endIndex > str.Length) {
			endIndex = str.Length;
		}
		// A start past the end gives an empty string instead of an exception.
		if (endIndex < startIndex) {
			endIndex = startIndex;
		}
		return str.Substring(startIndex, endIndex - startIndex);
	}

	/// Returns a slice of a string from startIndex to the end of the string.
	/// For example "abcde".Slice(-2) == "de"
	public static string Slice(this string str, int startIndex) {
		return Slice(str, startIndex, str.Length);
	}
}
}
