/*
 * None is pinned to zero, so a default value means None; the others count up.
 */
namespace FENREFEN.Settings.Migrations
{
	public enum MountDriverType_V1
	{
		None = 0,
		Simulator,
		Amc,
		CDK700Acr,
		CDK700ElmoGeost,
		RC700Bassoon,
		PW700Maestro,
		PW1000Acr,
		CymeRa,
		Dorrovan,
		Elmo
	}

}
