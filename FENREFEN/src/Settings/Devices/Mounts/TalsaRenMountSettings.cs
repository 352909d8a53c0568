/*
 * Builds the settings group for mounts run through the TalsaRen path. It uses the Maestro layout
 * of two axes and an always-present unwinder, adds the geometry settings also found in the
 * simulator group, and adds the UseMultiGoto and UseProfiledPathFollowing flags. Each static
 * factory constructs the group under its own file name, then replaces the axis and unwinder
 * defaults for one model. The constructor registers geometry first, then connection, axes,
 * unwinder and the two flags.
 */
using System.Linq;
using System.Windows.Forms;
using TalviRen.Config;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Settings.Devices.Mounts
{
	/// <summary>
	/// Mount settings for TalsaRen controllers. Instances come only from the per-model factories,
	/// because the constructor is private.
	/// </summary>
	public class TalsaRenMountSettings : MountSettingsBase
	{
		public readonly Setting<bool> AutoConnect;
		public readonly Setting<bool> AutoEnableMotorsOnConnect;
		public readonly Setting<bool> UseSameAxisMotionSettings;
		public readonly RotaryAxisSettings Axis0;
		public readonly RotaryAxisSettings Axis1;

		public readonly Setting<bool> UseMultiGoto;
		public readonly Setting<bool> UseProfiledPathFollowing;
		public readonly AbsoluteEncoderUnwinderSettings UnwinderSettings;

		public readonly EnumSetting<MountGeometry> Geometry;
		public readonly Setting<double> CustomPolarAltDegs;

		public static TalsaRenMountSettings T600()
		{
			var result = new TalsaRenMountSettings("TalsaRen.T600.Mount.cfg");
			result.Axis0.SetDefaults_T600Azimuth();
			result.Axis1.SetDefaults_T600Altitude();
			result.UnwinderSettings.SetDefaults_T600Azimuth();

			return result;
		}

		public static TalsaRenMountSettings PW700()
		{
			var result = new TalsaRenMountSettings("TalsaRen.PW700.Mount.cfg");
			result.Axis0.SetDefaults_PW700Azimuth();
			result.Axis1.SetDefaults_PW700Altitude();
			result.UnwinderSettings.SetDefaults_PW700Azimuth();

			return result;
		}

		/// <summary>
		/// WELVARIA takes the PW1000 defaults for both axes and for the unwinder.
		/// </summary>
		public static TalsaRenMountSettings WELVARIA()
		{
			var result = new TalsaRenMountSettings("TalsaRen.WELVARIA.Mount.cfg");
			result.Axis0.SetDefaults_PW1000Azimuth();
			result.Axis1.SetDefaults_PW1000Altitude();
			result.UnwinderSettings.SetDefaults_PW1000Azimuth();

			return result;
		}


		private TalsaRenMountSettings(string defaultFilename)
		{
			DefaultFilename = defaultFilename;
			DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

			Add(ref Geometry, "Geometry", MountGeometry.AltAz, MountGeometryMapping.All);
			Add(ref CustomPolarAltDegs, "CustomPolarAltDegs", 0.0);
			// Both geometry settings are flagged only after Add has filled their fields; before
			// that the fields are null.
			Geometry.HideIfValueEqualsDefault = true;
			CustomPolarAltDegs.HideIfValueEqualsDefault = true;

			Add(ref AutoConnect, "AutoConnect", false);
			Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);
			// Axes start with zero motion defaults; the factory calls above overwrite them after
			// this constructor returns.
			Add(ref Axis0, new RotaryAxisSettings("Axis0"));
			Add(ref Axis1, new RotaryAxisSettings("Axis1"));
			Add(ref UseSameAxisMotionSettings, "UseSameAxisMotionSettings", true);

			Add(ref UnwinderSettings, new AbsoluteEncoderUnwinderSettings("UnwinderSettings"));

			// Both flags default to false and are flagged HideIfValueEqualsDefault.
			Add(ref UseMultiGoto, "UseMultiGoto", false);
			UseMultiGoto.HideIfValueEqualsDefault = true;

			Add(ref UseProfiledPathFollowing, "UseProfiledPathFollowing", false);
			UseProfiledPathFollowing.HideIfValueEqualsDefault = true;
		}
	}
}
