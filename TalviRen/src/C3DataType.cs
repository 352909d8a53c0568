/*
 * Names eight data types with implicit ordinals, running from ASTR at 0 through REAL at 7.
 */
namespace TalviRen
{
	public enum C3DataType
	{
		ASTR,
		OSTR,
		I24,
		F24,
		ADR,
		I48,
		F48,
		REAL
	}
}
