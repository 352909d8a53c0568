/*
 * Holds two rotator PA offsets in degrees, each with a default of 0, stored in PW1000Rotators.cfg
 * in the settings directory.
 */
using NLog;
using TalviRen.Config;
using TalviRen.Hardware.Elmo;
using TalviRen.Scripting;
using TalviRen.Astro;
using TalviRen;

namespace FENREFEN.Settings
{
	class PW1000RotatorSettings : SettingsGroup
	{
		public readonly Setting<double> Rotator1PAOffsetDegs;
		public readonly Setting<double> Rotator2PAOffsetDegs;
		public PW1000RotatorSettings()
		{
			DefaultFilename = "PW1000Rotators.cfg";
			DefaultDirectory = Paths.Fenrefen.Settings;

			Add(ref Rotator1PAOffsetDegs, "Rotator1PAOffsetDegs", 0);
			Add(ref Rotator2PAOffsetDegs, "Rotator2PAOffsetDegs", 0);
		}
	} 
}
