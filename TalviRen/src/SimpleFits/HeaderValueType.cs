using System;

namespace SimpleFits
{
	/// <summary>
	/// Valid types for a FITSHeaderValue
	/// </summary>
	public enum HeaderValueType
	{
		/// <summary>
		/// String is 0, so default(HeaderValueType) is String.
		/// </summary>
		String = 0,
		Boolean = 1,
		Integer = 2,
		Double = 3
	}
}
