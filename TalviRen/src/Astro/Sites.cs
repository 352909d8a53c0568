using TalviRen.Maths;
namespace TalviRen.Astro
{
	/// <summary>
	/// A list of site coordinates.
	/// </summary>
	public class Sites
	{
		/// <summary>
		/// Latitude and longitude of the home site.
		/// </summary>
		public static LatLon ZenbeTro = new LatLon(Angle.FromDegs(33.87009), Angle.FromDegs(-118.24703));
	}
}
