/*
 * Extension methods that format doubles through StringUtil.FormatDoubleStrict, with or without a
 * format string.
 */
namespace TalviRen
{
	public static class DoubleExtensions
	{
		public static string ToStringInvariant(this double value) {
			return StringUtil.FormatDoubleStrict(value);
		}
		public static string ToStringInvariant(this double value, string format) {
			return StringUtil.FormatDoubleStrict(value, format);
		}
	}
}
