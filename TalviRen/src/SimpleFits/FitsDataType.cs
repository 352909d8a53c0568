namespace SimpleFits
{
	/// <summary>
	/// Constants which represent the possible pixel data types in a FITS file.
	/// </summary>
	public enum FitsDataType
	{
		/// <summary>
		/// Values follow FITS BITPIX: the magnitude is bits per pixel, and a negative sign means
		/// floating point, e.g. -32 is a 32-bit float.
		/// </summary>
		Char = 8,
		Short = 16,
		Int = 32,
		Float = -32,
		Double = -64
	}
}
