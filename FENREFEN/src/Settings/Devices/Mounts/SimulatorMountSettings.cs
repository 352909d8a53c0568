/*
 * Holds settings for a simulated mount: geometry, a custom polar altitude, motion limits shared by
 * both axes, fixed travel limits per axis, and the connection flags. Unlike the hardware mount
 * groups it has a public constructor and no per-model factories. It also uses flat settings
 * instead of axis subgroups.
 */
using System.Linq;
using System.Windows.Forms;
using TalviRen.Config;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Settings.Devices.Mounts
{
	public class SimulatorMountSettings : MountSettingsBase
	{
		public readonly EnumSetting<MountGeometry> Geometry;
		public readonly Setting<double> CustomPolarAltDegs;

		public readonly Setting<double> MaxVelDegsPerSec;
		public readonly Setting<double> AccelDegsPerSecSqr;
		public readonly Setting<double> ApproachTimeConstant;

		public readonly Setting<double> Axis0NegativeLimitDegs;
		public readonly Setting<double> Axis0PositiveLimitDegs;
		public readonly Setting<double> Axis1NegativeLimitDegs;
		public readonly Setting<double> Axis1PositiveLimitDegs;

		public readonly Setting<bool> AutoConnect;
		public readonly Setting<bool> AutoEnableMotorsOnConnect;

		public SimulatorMountSettings()
		{
			DefaultFilename = "Simulator.Mount.cfg";
			DefaultDirectory = TalviRen.Paths.Fenrefen.Settings;

			// None of these settings is flagged HideIfValueEqualsDefault, unlike the geometry
			// settings in TalsaRenMountSettings.
			Add(ref Geometry, "Geometry", MountGeometry.AltAz, MountGeometryMapping.All);
			Add(ref CustomPolarAltDegs, "CustomPolarAltDegs", 0.0);

			Add(ref MaxVelDegsPerSec, "MaxVelDegsPerSec", 20.0);
			Add(ref AccelDegsPerSecSqr, "AccelDegsPerSecSqr", 20.0);
			Add(ref ApproachTimeConstant, "ApproachTimeConstant", 0.5);

			// Default travel spans 600 degrees on axis 0 (-300 to 300) and 131 degrees on axis 1
			// (-40 to 91).
			Add(ref Axis0NegativeLimitDegs, "Axis0NegativeLimitDegs", -300.0);
			Add(ref Axis0PositiveLimitDegs, "Axis0PositiveLimitDegs", 300.0);
			Add(ref Axis1NegativeLimitDegs, "Axis1NegativeLimitDegs", -40.0);
			Add(ref Axis1PositiveLimitDegs, "Axis1PositiveLimitDegs", 91.0);

			Add(ref AutoConnect, "AutoConnect", false);
			Add(ref AutoEnableMotorsOnConnect, "AutoEnableMotorsOnConnect", false);

		}
	}
}
