using System.Text;

namespace TalviRen
{
	/// <summary>
	/// Machine-independent
	/// </summary>
	public enum AngleUnit
	{
		/// <summary>
		/// Encoder ticks
		/// </summary>
		Ticks,
		Radians,
		Degrees,
		/// <summary>
		/// d:m
		/// </summary>
		Arcminutes,
		/// <summary>
		/// d:m:s
		/// </summary>
		Arcseconds,
	}
}
