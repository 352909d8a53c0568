/*
 * Holds motor protection thresholds for an Elmo drive under the keyword passed in as the group
 * name. It covers the Hall sensor field offset, stuck detection by current, speed and time,
 * velocity and overspeed limits, and velocity and position error limits. Every setting is flagged
 * HideIfValueEqualsDefault after its Add call. The order matters because each readonly field stays
 * null until Add fills it.
 */
using System.Windows.Forms;
using TalviRen.Config;

namespace FENREFEN.Settings.Devices.Mounts
{
	public class ElmoProtectionSettings : SettingsGroup
	{
		public readonly Setting<int> MaxHallSensorFieldOffset;

		public readonly Setting<int> StuckCurrentThresholdPercent;
		public readonly Setting<double> StuckSpeedThresholdDegreesPerSecond;
		public readonly Setting<int> StuckTimeMilliseconds;

		public readonly Setting<double> VelocityLimitDegreesPerSecond;
		public readonly Setting<double> OverspeedThresholdDegreesPerSecond;

		public readonly Setting<double> MaxVelocityErrorDegreesPerSecond;

		public readonly Setting<double> MaxPositionErrorDegrees;


		public ElmoProtectionSettings(string keyword) : base(keyword)
		{
			DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

			Add(ref MaxHallSensorFieldOffset, "MaxHallSensorFieldOffset", 100);

			// Default stuck thresholds are 98 percent current, 3.0 deg/sec speed and 2000 ms.
			Add(ref StuckCurrentThresholdPercent, "StuckCurrentThresholdPercent", 98);
			Add(ref StuckSpeedThresholdDegreesPerSecond, "StuckSpeedThresholdDegreesPerSecond", 3.0);
			Add(ref StuckTimeMilliseconds, "StuckTimeMilliseconds", 2000);

			// The defaults leave a 15 deg/sec gap between the 30 deg/sec velocity limit and the 45
			// deg/sec overspeed threshold.
			Add(ref VelocityLimitDegreesPerSecond, "VelocityLimitDegreesPerSecond", 30.0);
			Add(ref OverspeedThresholdDegreesPerSecond, "OverspeedThresholdDegreesPerSecond", 45.0);

			Add(ref MaxVelocityErrorDegreesPerSecond, "MaxVelocityErrorDegreesPerSecond", 45.0);

			Add(ref MaxPositionErrorDegrees, "MaxPositionErrorDegrees", 1.0);


			MaxHallSensorFieldOffset.HideIfValueEqualsDefault = true;

			StuckCurrentThresholdPercent.HideIfValueEqualsDefault = true;
			StuckSpeedThresholdDegreesPerSecond.HideIfValueEqualsDefault = true;
			StuckTimeMilliseconds.HideIfValueEqualsDefault = true;

			VelocityLimitDegreesPerSecond.HideIfValueEqualsDefault = true;
			OverspeedThresholdDegreesPerSecond.HideIfValueEqualsDefault = true;

			MaxVelocityErrorDegreesPerSecond.HideIfValueEqualsDefault = true;

			MaxPositionErrorDegrees.HideIfValueEqualsDefault = true;

		}
	}
}
