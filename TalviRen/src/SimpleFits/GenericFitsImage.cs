namespace SimpleFits {
	/// <summary>
	/// Interface providing access to the data stored in a FITS image.
	/// </summary>
	public interface GenericFitsImage  {
		/// <summary>
		/// The width of the image in pixels.
		/// </summary>
		int Width { get; }

		/// <summary>
		/// The height of the image in pixels.
		/// </summary>
		int Height { get; }

		/// <summary>
		/// Pixel data from the FITS image (doubles).
		/// </summary>
		double[,] Pixels { get; }

		/// <summary>
		/// Pixel data from the FITS image (floats).
		/// </summary>
		float[,] FloatPixels { get; }

		/// <summary>
		/// Provide access to the internal implementation of the image.
		/// </summary>
		object Internal { get; }
	}
}
