/*
 * Writes telescope and controller state as flat dotted-key status entries, such as
 * "mount.offsets.<name>.total", into a StatusBuilder that every helper receives by ref and appends
 * to in call order. The helpers take one subject each (offsets, a controller wrapper or a motion
 * axis) and turn its properties into typed entries. AddInt is shown here and passes the value on
 * to AddString as text. Temperature readings are looked up by sensor role, with a fixed number
 * used when the role is absent.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Nancy;
using FENREFEN.Services;
using TalviRen;
using TalviRen.Datastruct;
using TalviRen.MotionControl;
using TemperatureService = FENREFEN.Services.TemperatureService;

namespace FENREFEN.Server
{
	public partial class MainModule : NancyModule
	{
		private static void AddInt(string name, int value, ref StatusBuilder output)
		{
			AddString(name, value.ToString(), ref output);
		}

		/// <summary>
		/// Total and rate are multiplied by scaleFactor, but the progress value is written
		/// unscaled.
		/// </summary>
		private static void AddOffsets(string offsetName, Offset offset, double scaleFactor, ref StatusBuilder output)
		{
			AddDouble("mount.offsets." + offsetName + ".total", offset.TotalOffset * scaleFactor, ref output);
			AddDouble("mount.offsets." + offsetName + ".rate", offset.RatePerSec * scaleFactor, ref output);
			AddDouble("mount.offsets." + offsetName + ".gradual_offset_progress", offset.GradualOffsetProgress, ref output);
		}

		/// <summary>
		/// Writes nothing at all when the wrapper holds no service, so these keys can be missing
		/// from the output.
		/// </summary>
		private static void AddWelteRiaStatus(string name, VolatileProperty<WelteRiaControllerService> welteriaWrapper, ref StatusBuilder output)
		{
			if (welteriaWrapper.Exists(out var welteria))
			{
				AddBool("controllers." + name + ".is_connected", welteria.IsConnected, ref output);
				AddBool("controllers." + name + ".has_focuser", welteria.IsAxisConnected(AxisRole.Focuser1), ref output);
				AddBool("controllers." + name + ".has_rotator", welteria.IsAxisConnected(AxisRole.Rotator1), ref output);
			}
		}

		/// <summary>
		/// Keys are built as prefix.axisName.field, so prefix "x" and axisName "y" give
		/// "x.y.is_enabled". A null axis still writes every entry except the emergency-stop one,
		/// with false, 0 or "" as the value.
		/// </summary>
		private static void AddAxisStatus(string prefix, string axisName, MotionControllerAxis axis, ref StatusBuilder output)
		{
			AddBool(prefix + "." + axisName + ".is_enabled", (axis != null) ? axis.IsEnergized : false, ref output);
			AddBool(prefix + "." + axisName + ".is_position_initialized", (axis != null) ? axis.IsPositionInitialized : false, ref output);
			AddDouble(prefix + "." + axisName + ".rms_error_arcsec", axis?.DistToTargetArcsecRms ?? 0, ref output);
			AddDouble(prefix + "." + axisName + ".dist_to_target_arcsec", (axis != null) ? axis.DistToTarget.TotalArcsec : 0, ref output);
			AddDouble(prefix + "." + axisName + ".servo_error_arcsec", (axis != null) ? axis.MotorServoFollowingError_TargetMinusActual.TotalArcsec : 0, ref output);
			AddDouble(prefix + "." + axisName + ".min_mech_position_degs", (axis != null) ? axis.NegativeSoftwareLimit.Degs : 0, ref output);
			AddDouble(prefix + "." + axisName + ".max_mech_position_degs", (axis != null) ? axis.PositiveSoftwareLimit.Degs : 0, ref output);
			AddDouble(prefix + "." + axisName + ".target_mech_position_degs", (axis != null) ? axis.TargetPositionNow.Degs : 0, ref output);
			AddDouble(prefix + "." + axisName + ".position_degs", (axis != null) ? axis.StdPosition.Degs : 0, ref output);
			// The timestamp is written with four fractional-second digits, or as "" when there is
			// no axis.
			AddString(prefix + "." + axisName + ".position_timestamp", (axis != null) ? axis.PositionTimestampUtc.ToString("yyyy-MM-dd HH:mm:ss.ffff") : "", ref output);
			AddDouble(prefix + "." + axisName + ".max_velocity_degs_per_sec", (axis != null) ? axis.MaxVelPerSec.Degs : 0, ref output);
			AddDouble(prefix + "." + axisName + ".setpoint_velocity_degs_per_sec", (axis != null) ? axis.SetpointGeneratorVelocityPerSec.Degs : 0, ref output);
			AddDouble(prefix + "." + axisName + ".measured_velocity_degs_per_sec", (axis != null) ? axis.EstimatedMotorVelocityPerSec.Degs : 0, ref output);
			AddDouble(prefix + "." + axisName + ".acceleration_degs_per_sec_sqr", (axis != null) ? axis.MaxAccPerSecSqr.Degs : 0, ref output);
			AddDouble(prefix + "." + axisName + ".measured_current_amps", (axis != null) ? axis.CurrentAmps : 0, ref output);
			AddBool(prefix + "." + axisName + ".has_error", (axis != null) ? axis.HasError : false, ref output);
			string axisErrorDesc = "";
			if (axis?.ErrorDescription != null) {
				// Each \r and each \n becomes a separate space, so "A\r\nB" turns into "A  B" with
				// two spaces and the value has no line breaks.
				axisErrorDesc = Regex.Replace(axis.ErrorDescription, @"\r|\n", " ");
			}
			AddString(prefix + "." + axisName + ".error_description", axisErrorDesc, ref output);
			// The emergency-stop entry is written only when the axis reports a value, so it is
			// left out both for a null axis and for a null reading.
			if (axis?.IsEmergencyStopPressed != null)
				AddBool(prefix + "." + axisName + ".is_emergency_stop_pressed", axis.IsEmergencyStopPressed.Value, ref output);
		}

		/// <summary>
		/// Returns -999.0 when no sensor is stored for the role, so a missing reading can be told
		/// apart from a real Celsius value.
		/// </summary>
		private static double GetSensorTempOrMissing(TemperatureService.TempSensorRole role, ref TempSensors temps)
		{
			if (temps.sensors.TryGetValue(role, out var sensor))
				return sensor.Temperature.Celsius;
			else
				return -999.0;
		}

		/// <summary>
		/// Holds fixed sample values in public fields, with location nested as its own object.
		/// </summary>
		public class TestStatus
		{
			public double tele_ra_hours = 3.14;
			public double tele_dec_degs = 2.22;
			public string timestamp = "10:22:33";
			public Location location = new Location();

			public class Location
			{
				public double latitude = 22.33;
				public double longitude = -118;
				public int height = 2222;
			}
		}

		private struct TempSensors
		{
			public Dictionary<TemperatureService.TempSensorRole, TemperatureService.TempSensorStatus> sensors;
		}

		/// <summary>
		/// Wraps a StringBuilder reference, so every copy of the struct still appends to the same
		/// builder.
		/// </summary>
		private struct StatusBuilder
		{
			public StringBuilder sb;
		}
	}
}
