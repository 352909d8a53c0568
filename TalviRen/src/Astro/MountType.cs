/*
 * Lists the mount geometries as plain ordinals: Equatorial is 0, GEM is 1 and AltAz is 2.
 */
namespace TalviRen.Astro
{
	public enum MountType
	{
		Equatorial,
		GEM,
		AltAz
	}
}
