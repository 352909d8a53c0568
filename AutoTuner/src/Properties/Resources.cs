using System.Drawing;

namespace AutoTuner.Properties
{
	/// <summary>The main window's images, embedded from this folder (blank placeholders).</summary>
	internal static class Resources
	{
		private static Bitmap Load(string name) => new Bitmap(typeof(Resources).Assembly.GetManifestResourceStream("AutoTuner.Properties." + name + ".png"));

		internal static Bitmap TuningProcess => Load("TuningProcess");
		internal static Bitmap L500_Equatorial => Load("L500_Equatorial");
		internal static Bitmap L500_AltAz => Load("L500_AltAz");
	}
}
