namespace TalviRen.Maths
{
	/// <summary>
	/// Enumerated type containing available projection types
	/// </summary>
	public enum SphericalProjectionType
	{
		/// <summary>
		/// Orthographic is the first member, so it is this enum's default value.
		/// </summary>
		Orthographic,
		Gnomonic,
		Stereographic
	}
}
