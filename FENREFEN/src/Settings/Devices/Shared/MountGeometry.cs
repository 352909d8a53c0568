/*
 * Three mount geometry choices a setting can hold: AltAz, Equatorial or Custom.
 */
namespace FENREFEN.Settings.Devices.Shared
{
	public enum MountGeometry
	{
		AltAz,
		Equatorial,
		Custom
	}
}
