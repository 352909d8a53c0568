namespace TalviRen.Maths
{
	/// <summary>
	/// The unit of a motion axis. The high nibble gives the kind: counts 0x1_, rotary 0x2_ (the
	/// values of AngleUnit), linear 0x3_ (the values of DistanceUnit); AxisUnitExtensions casts on it.
	/// </summary>
	public enum AxisUnit
	{
		Undefined = 0,
		Counts = 0x10,
		Revs = 0x20,
		Radians = 0x21,
		Degrees = 0x22,
		Arcminutes = 0x23,
		Arcseconds = 0x24,
		Hours = 0x25,
		Inches = 0x30,
		Millimeters = 0x31,
		Microns = 0x32,
	}

	/// <summary>The rotary part of AxisUnit (same values).</summary>
	public enum AngleUnit
	{
		Undefined = 0,
		Revs = AxisUnit.Revs,
		Radians = AxisUnit.Radians,
		Degrees = AxisUnit.Degrees,
		Arcminutes = AxisUnit.Arcminutes,
		Arcseconds = AxisUnit.Arcseconds,
		Hours = AxisUnit.Hours,
	}

	/// <summary>The linear part of AxisUnit (same values).</summary>
	public enum DistanceUnit
	{
		Undefined = 0,
		Inches = AxisUnit.Inches,
		Millimeters = AxisUnit.Millimeters,
		Microns = AxisUnit.Microns,
	}
}
