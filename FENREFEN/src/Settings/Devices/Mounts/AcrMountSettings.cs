/*
 * Builds the settings group for mounts run through the ACR path. Each static factory constructs
 * the group with its own file name, then overwrites the axis defaults for one model. The private
 * constructor registers the connection flags and two axis groups. These come after the base
 * constructor has already registered the park and limit settings. Only the WELVARIA factory adds
 * an unwinder group afterwards.
 */
using System.Windows.Forms;
using TalviRen.Config;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Settings.Devices.Mounts
{
	public class AcrMountSettings : MountSettingsBase
	{
		public readonly Setting<bool> AutoConnect;
		public readonly Setting<bool> AutoEnableMotorsOnConnect;
		public readonly Setting<bool> UseSameAxisMotionSettings;
		public readonly RotaryAxisSettings Axis0;
		public readonly RotaryAxisSettings Axis1;

		/// <summary>
		/// Null except on the WELVARIA factory. It is a property because it is assigned after
		/// construction.
		/// </summary>
		public AbsoluteEncoderUnwinderSettings UnwinderSettings { get; private set; }

		/// <summary>
		/// Uses the same CDK700v2 axis defaults as CDK700v2(); only the file name differs. Those
		/// calls also add HomePositionDegs to both axes and three homing settings to the altitude
		/// axis.
		/// </summary>
		public static AcrMountSettings CDK700v1()
		{
			var result = new AcrMountSettings("ACR.CDK700v1.Mount.cfg");
			result.Axis0.SetDefaults_CDK700v2Azimuth();
			result.Axis1.SetDefaults_CDK700v2Altitude();

			return result;
		}

		public static AcrMountSettings CDK700v2()
		{
			var result = new AcrMountSettings("ACR.CDK700v2.Mount.cfg");
			result.Axis0.SetDefaults_CDK700v2Azimuth();
			result.Axis1.SetDefaults_CDK700v2Altitude();

			return result;
		}

		public static AcrMountSettings WELVARIA()
		{
			var result = new AcrMountSettings("ACR.WELVARIA.Mount.cfg");
			result.Axis0.SetDefaults_PW1000Azimuth();
			result.Axis1.SetDefaults_PW1000Altitude();

			// The unwinder is created and Added here instead of in the constructor, so only WELVARIA
			// configurations contain it.
			result.UnwinderSettings = new AbsoluteEncoderUnwinderSettings("UnwinderSettings");
			result.UnwinderSettings.SetDefaults_PW1000Azimuth();
			result.Add(result.UnwinderSettings);

			return result;
		}

		private AcrMountSettings(string defaultFilename)
		{
			DefaultFilename = defaultFilename;
			DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

			Add(ref AutoConnect, "AutoConnect", false);
			Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
			Add(ref UseSameAxisMotionSettings, "UseSameAxisMotionSettings", true);
			// Each axis group starts with every motion default at 0.0 until a factory's
			// SetDefaults_ calls replace them.
			Add(ref Axis0, new RotaryAxisSettings("Axis0"));
			Add(ref Axis1, new RotaryAxisSettings("Axis1"));
		}
	}
}
