using TalviRen.Maths;

namespace TalviRen.Astro
{
	/// <summary>
	/// Altitude above the horizon and azimuth from north through east: the horizon sibling of
	/// RaDec and HaDec.
	/// </summary>
	public class AltAz
	{
		public AltAz()
		{
			Alt = Angle.FromRads(0);
			Az = Angle.FromRads(0);
		}

		public AltAz(Angle alt, Angle az)
		{
			Alt = alt;
			Az = az;
		}

		public static AltAz FromDegs(double altDegs, double azDegs) => new AltAz(Angle.FromDegs(altDegs), Angle.FromDegs(azDegs));
		public static AltAz FromRads(double altRads, double azRads) => new AltAz(Angle.FromRads(altRads), Angle.FromRads(azRads));

		public Angle Alt { get; set; }
		public Angle Az { get; set; }

		/// <summary>The inverse of HaDec.ToAltAz.</summary>
		public HaDec ToHaDec(Angle latitude)
		{
			var ha = Angle.Atan2(-Angle.Sin(Az) * Angle.Cos(Alt), Angle.Cos(latitude) * Angle.Sin(Alt) - Angle.Sin(latitude) * Angle.Cos(Alt) * Angle.Cos(Az));
			var dec = Angle.Asin(Angle.Sin(Alt) * Angle.Sin(latitude) + Angle.Cos(Alt) * Angle.Cos(latitude) * Angle.Cos(Az));
			return new HaDec(ha, dec);
		}

		public RaDec ToRaDec(LatLon site, double jd) => ToHaDec(site.Latitude).ToRaDec(site, jd);

		public override string ToString() => $"Alt {Alt.ToDms()} Az {Az.ToDms()}";
	}
}
