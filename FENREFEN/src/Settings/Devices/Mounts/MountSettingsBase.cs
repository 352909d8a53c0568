/*
 * Registers the settings shared by every mount group: park position, unwrap position,
 * high-frequency logging, minimum altitude and the PXP theta offset bounds. The constructor is
 * protected and runs before each derived constructor, so these settings are always added ahead of
 * the derived ones. Derived classes set the file name and directory.
 */
using System.Windows.Forms;
using TalviRen.Config;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Settings.Devices.Mounts
{
	public class MountSettingsBase : SettingsGroup
	{
		public readonly Setting<double> ParkAzimuthDegs;
		public readonly Setting<double> ParkAltitudeDegs;

		public readonly Setting<double> UnwrapPositionDegs;

		public readonly Setting<bool> EnableHighFrequencyLogging;

		public readonly Setting<double> MinimumAltitudeDegs;
		public readonly Setting<double> MinimumPxpThetaOffsetDegs;
		public readonly Setting<double> MaximumPxpThetaOffsetDegs;

		protected MountSettingsBase()
		{
			Add(ref ParkAzimuthDegs, "ParkAzimuthDegs", 90.0);
			Add(ref ParkAltitudeDegs, "ParkAltitudeDegs", 15.0);

			// Every setting from here on is flagged HideIfValueEqualsDefault; the two park
			// settings are not.
			Add(ref UnwrapPositionDegs, "UnwrapPositionDegs", 0.0);
			UnwrapPositionDegs.HideIfValueEqualsDefault = true;

			Add(ref EnableHighFrequencyLogging, "EnableHighFrequencyLogging", false);
			EnableHighFrequencyLogging.HideIfValueEqualsDefault = true;

			Add(ref MinimumAltitudeDegs, "MinimumAltitudeDegs", -90.0);
			MinimumAltitudeDegs.HideIfValueEqualsDefault = true;

			Add(ref MinimumPxpThetaOffsetDegs, "MinimumPxpThetaOffsetDegs", -30.0);
			MinimumPxpThetaOffsetDegs.HideIfValueEqualsDefault = true;

			Add(ref MaximumPxpThetaOffsetDegs, "MaximumPxpThetaOffsetDegs", 30.0);
			MaximumPxpThetaOffsetDegs.HideIfValueEqualsDefault = true;

		}

	}
}
