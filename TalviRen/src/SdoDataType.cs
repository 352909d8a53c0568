using System;

namespace TalviRen
{
	/// <summary>
	/// Data types supported in SDO objects.
	/// From DSP402.
	/// </summary>
	public enum SdoDataType
	{
		Bool = 1,
		S8 = 2,
		S16 = 3,
		S32 = 4,
		U8 = 5,
		U16 = 6,
		U32 = 7,
		Float = 8,
		String = 9,
	}
}
