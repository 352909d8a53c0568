/*
 * Builds the settings group for mounts run through the Maestro path. Each static factory
 * constructs the group under its own file name, then overwrites the defaults of both axes and of
 * the unwinder for one model. The constructor creates the unwinder group, so UnwinderSettings can
 * be a readonly field filled in every instance.
 */
using System.Windows.Forms;
using TalviRen.Config;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Settings.Devices.Mounts
{
	public class MaestroMountSettings : MountSettingsBase
	{
		public readonly Setting<bool> AutoConnect;
		public readonly Setting<bool> AutoEnableMotorsOnConnect;
		public readonly Setting<bool> UseSameAxisMotionSettings;
		public readonly RotaryAxisSettings Axis0;
		public readonly RotaryAxisSettings Axis1;

		public readonly AbsoluteEncoderUnwinderSettings UnwinderSettings;

		public static MaestroMountSettings T600()
		{
			var result = new MaestroMountSettings("Maestro.T600.Mount.cfg");
			result.Axis0.SetDefaults_T600Azimuth();
			result.Axis1.SetDefaults_T600Altitude();
			result.UnwinderSettings.SetDefaults_T600Azimuth();

			return result;
		}

		public static MaestroMountSettings PW700()
		{
			var result = new MaestroMountSettings("Maestro.PW700.Mount.cfg");
			result.Axis0.SetDefaults_PW700Azimuth();
			result.Axis1.SetDefaults_PW700Altitude();
			result.UnwinderSettings.SetDefaults_PW700Azimuth();

			return result;
		}

		/// <summary>
		/// WELVARIA takes the PW1000 defaults for both axes and for the unwinder.
		/// </summary>
		public static MaestroMountSettings WELVARIA()
		{
			var result = new MaestroMountSettings("Maestro.WELVARIA.Mount.cfg");
			result.Axis0.SetDefaults_PW1000Azimuth();
			result.Axis1.SetDefaults_PW1000Altitude();
			result.UnwinderSettings.SetDefaults_PW1000Azimuth();

			return result;
		}


		/// <summary>
		/// The unwinder group is always added here, unlike ACR, where only the WELVARIA factory adds
		/// it.
		/// </summary>
		private MaestroMountSettings(string defaultFilename)
		{
			DefaultFilename = defaultFilename;
			DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

			Add(ref AutoConnect, "AutoConnect", false);
			Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
			// Each axis group starts with every motion default at 0.0 until a factory calls its
			// SetDefaults_ methods.
			Add(ref Axis0, new RotaryAxisSettings("Axis0"));
			Add(ref Axis1, new RotaryAxisSettings("Axis1"));
			Add(ref UseSameAxisMotionSettings, "UseSameAxisMotionSettings", true);

			Add(ref UnwinderSettings, new AbsoluteEncoderUnwinderSettings("UnwinderSettings"));

		}
	}
}
