/*
 * Serves the telescope's HTTP status page and a set of mount commands. Status reads the mount,
 * focuser, rotator, dome, port selector, mirror cover, heaters, fans, temperature sensors and
 * motion controllers and writes them as dotted key names in a fixed order. It stores a new
 * StatusBuilder in the shared _status field before any Add call, and the text of that builder
 * becomes the body of the response. Each mount command handler calls one MountManager method and
 * then returns Status with the same parameters, so a caller sees the new state in the same reply.
 */
using Nancy;
using FENREFEN.Mount;
using FENREFEN.Services;
using FENREFEN.Devices;
using TalviRen;
using TalviRen.Astro;
using TalviRen.Maths;
using TalviRen.PointXP;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;
using MirrorCoverService = FENREFEN.Services.MirrorCoverService;
using PortSelectorService = FENREFEN.Services.PortSelectorService;
using TemperatureService = FENREFEN.Services.TemperatureService;


namespace FENREFEN.Server
{
	public partial class MainModule : NancyModule
	{
		/// <summary>
		/// Builds the whole status report for one request and returns it as plain text, with a
		/// Refresh header when a positive autorefresh_sec is given.
		/// </summary>
		private object Status(dynamic parameters)
		{
			string autorefresh_secString = GetParam("autorefresh_sec");
			// The default of -1 means no Refresh header is sent, and so does any value of 0 or
			// less that is passed in.
			double autorefresh_sec = -1;
			if (autorefresh_secString != null)
			{
				try
				{
					autorefresh_sec = StringUtil.ParseDoubleStrict(autorefresh_secString);
				}
				catch
				{
					// A bad number returns an error before any status is built, so the caller gets
					// no partial report.
					return ErrorResponse("Invalid number for autorefresh_sec");
				}
			}

			var mountManager = App.MountManager;

			// A fresh builder is created for each request and stored in _status before any Add
			// call below, and the local sb keeps the text that is returned at the end.
			var sb = (_status = new StatusBuilder { sb = new StringBuilder() }).sb;

			// One snapshot is taken so that the mount values read from mountStatus all come from
			// the same update. IsConnected, LastUpdateDurationMsec and the offsets are read live
			// from MountManager instead.
			var mountStatus = mountManager.GetLatestStatus();

			AddString("fenrefen.version", _appVersionString);
			AddInt("fenrefen.version_field[0]", _appVersion.Major);
			AddInt("fenrefen.version_field[1]", _appVersion.Minor);
			AddInt("fenrefen.version_field[2]", _appVersion.Build);
			AddInt("fenrefen.version_field[3]", _appVersion.Revision);

			AddString("response.timestamp_utc", HighResolutionDateTime.UtcNow.ToString(TIMESTAMP_FORMAT));

			AddDouble("site.latitude_degs", App.Settings.Latitude.Degs);
			AddDouble("site.longitude_degs", App.Settings.Longitude.Degs);
			AddDouble("site.height_meters", App.Settings.HeightMeters);
			AddDouble("site.lmst_hours", mountStatus.Lmst.Hours);

			AddBool("mount.is_connected", mountManager.IsConnected);
			AddInt("mount.geometry", App.MountManager.PointXP.MountType);
			AddString("mount.timestamp_utc", mountStatus.UtcTimestamp.ToString("yyyy-MM-dd HH:mm:ss.ffff"));
			AddDouble("mount.julian_date", mountStatus.JulianDate);
			AddDouble("mount.update_duration_msec", App.MountManager.LastUpdateDurationMsec);
			AddDouble("mount.update_count", mountStatus.UpdateCount);
			// When there is no motion controller the time constant is reported as 0.
			AddDouble("mount.slew_time_constant", App.MountManager.MotionController?.PathTimeConstant ?? 0);

			AddDouble("mount.ra_apparent_hours", mountStatus.TeleRaApparent.Hours);
			AddDouble("mount.dec_apparent_degs", mountStatus.TeleDecApparent.Degs);
			AddDouble("mount.ra_j2000_hours", mountStatus.TeleRa2000.Hours);
			AddDouble("mount.dec_j2000_degs", mountStatus.TeleDec2000.Degs);
			// When there is no target, 0 hours and 0 degrees are reported, which looks the same as
			// a real target at that position.
			RaDec raDec = mountStatus.TargetRaDecAppNow;
			double targetRa = 0;
			double targetDec = 0;
			if (raDec != null)
			{
				targetRa = raDec.Ra.Hours;
				targetDec = raDec.Dec.Degs;
			}
			AddDouble("mount.target_ra_apparent_hours", targetRa);
			AddDouble("mount.target_dec_apparent_degs", targetDec);
			AddDouble("mount.azimuth_degs", mountStatus.TeleAzimuth.Degs);
			AddDouble("mount.altitude_degs", mountStatus.TeleAltitude.Degs);


			AddBool("mount.is_slewing", mountStatus.IsSlewing);
			AddBool("mount.is_tracking", mountStatus.IsTracking);

			AddDouble("mount.field_angle_here_degs", mountStatus.FieldAngleAtCurrentPosition.Degs);
			AddDouble("mount.field_angle_at_target_degs", mountStatus.FieldAngleAtTarget.Degs);
			AddDouble("mount.field_angle_rate_at_target_degs_per_sec", mountStatus.FieldAngleRateAtTargetPerSec.Degs);
			AddDouble("mount.path_angle_at_target_degs", mountStatus.FieldAngleOfPath.Degs);
			AddDouble("mount.path_angle_rate_at_target_degs_per_sec", mountStatus.FieldAngleRateOfPathPerSec.Degs);
			AddDouble("mount.distance_to_sun_degs", mountStatus.SolarDistance.Degs);
			AddDouble("mount.axis0_wrap_range_min_degs", App.MountManager.AzmWrapMinLimit.Degs);

			// The factor 3600 is passed so that offsets held in degrees are reported in
			// arcseconds; for example, 0.01 degree becomes 36.
			double arcsecPerDeg = 3600;
			AddOffsets("ra_arcsec", mountManager.RaJogAndPulseGuideOffsetDegs, arcsecPerDeg);
			AddOffsets("dec_arcsec", mountManager.DecJogAndPulseGuideOffsetDegs, arcsecPerDeg);
			AddOffsets("axis0_arcsec", mountManager.Axis0OffsetDegs, arcsecPerDeg);
			AddOffsets("axis1_arcsec", mountManager.Axis1OffsetDegs, arcsecPerDeg);
			AddOffsets("path_arcsec", mountManager.PathOffsetDegs, arcsecPerDeg);
			AddOffsets("transverse_arcsec", mountManager.TransverseOffsetDegs, arcsecPerDeg);

			AddDouble("mount.spiral_offset.x", App.MountManager.Spiraler.X);
			AddDouble("mount.spiral_offset.y", App.MountManager.Spiraler.Y);
			AddDouble("mount.spiral_offset.x_step_arcsec", App.MountManager.SpiralGridSpacingX.TotalArcsec);
			AddDouble("mount.spiral_offset.y_step_arcsec", App.MountManager.SpiralGridSpacingY.TotalArcsec);

			// Axes 0 and 1 are reported as axis0 and axis1. A null motion controller hands a null
			// axis to AddAxisStatus.
			for (int axis = 0; axis < 2; axis++)
			{
				var axisObj = mountManager.MotionController?.Axis[axis];
				AddAxisStatus("mount", "axis" + axis.ToString(), axisObj);
			}

			PointXP modelPoint = mountManager.PointXP;
			AddString("mount.model.filename", Path.GetFileName(modelPoint.FullFileName));
			AddInt("mount.model.num_points_total", modelPoint.Core.NumCalPoints);
			AddInt("mount.model.num_points_enabled", modelPoint.Core.NumPointsUsed);
			// The model's RMS error is held in radians and reported in arcseconds.
			AddDouble("mount.model.rms_error_arcsec", MathUtil.RadsToArcsec(modelPoint.Core.RMSErrorRad));

			IBasicFocuser focuser;
			// The || short-circuits, so focuser index 1 is checked only when index 0 does not
			// exist. The other focuser values come from HttpServer, not from this object.
			bool focExists = App.Focuser.Exists(0, out focuser) || App.Focuser.Exists(1, out focuser);
			AddBool("focuser.exists", focExists);
			AddBool("focuser.is_connected", App.HttpServer.IsFocuserConnected);
			AddBool("focuser.is_enabled", App.HttpServer.IsFocuserEnabled);
			AddDouble("focuser.position", App.HttpServer.FocuserPosition);
			AddBool("focuser.is_moving", App.HttpServer.IsFocuserMoving);
			AddBool("focuser.has_error", !String.IsNullOrWhiteSpace(App.HttpServer.FocuserErrors));
			AddString("focuser.error_description", App.HttpServer.FocuserErrors);


			// The port selector chooses which rotator is reported. Port 2 gives rotator index 1,
			// and any other port, or no port selector at all, gives index 0.
			int rotatorIndex = 0;
			bool insExists = App.M3.Exists(out PortSelectorService.PortSelectorInterface portSelector);
			if (insExists)
			{
				var portStatus = portSelector.GetStatus();
				if (portStatus.CurrentPort == 2)
				{
					rotatorIndex = 1;
				}
			}
			bool rotatorExists = App.Rotator.Exists(rotatorIndex, out IBasicRotator rotator);
			BasicRotatorStatus rotatorStatus;
			if (rotatorExists)
			{
				rotatorStatus = rotator.GetStatus();
			}
			else
			{
				// A placeholder status lets the rotator fields below be read the same way whether
				// or not the rotator exists.
				rotatorStatus = BasicRotatorStatus.DoesNotExist();
			}

			double rotatorFieldAngleDegs = 0;
			bool isSlewingToRotatorTarget = false;
			bool isTrackingRotatorPosition = false;
			// These three values come from RotatorManager's own selection check, not from
			// rotatorIndex, and stay 0 or false when it reports no selected rotator.
			if (App.RotatorManager.SelectedRotatorExists())
			{
				rotatorFieldAngleDegs = App.RotatorManager.FieldAngleHereDegs;
				isSlewingToRotatorTarget = App.RotatorManager.IsSlewingToTarget;
				isTrackingRotatorPosition = App.RotatorManager.IsTrackingEnabled;
			}
			AddBool("rotator.exists", rotatorExists);
			AddInt("rotator.index", rotatorIndex);
			AddBool("rotator.is_connected", rotatorStatus.IsConnected);
			AddBool("rotator.is_enabled", rotatorStatus.IsEnabled);
			AddDouble("rotator.mech_position_degs", rotatorStatus.Position);
			AddDouble("rotator.field_angle_degs", rotatorFieldAngleDegs);
			AddBool("rotator.is_moving", rotatorStatus.IsMoving);
			AddBool("rotator.is_slewing", isSlewingToRotatorTarget);
			AddBool("rotator.is_tracking_enabled", isTrackingRotatorPosition);
			AddBool("rotator.has_error", rotatorStatus.HasErrors);
			// Errors are joined with ';' and every CR or LF is replaced with a space so the
			// description stays on one line of the text response; for example, "a\r\nb" becomes "a
			// b".
			var ss = String.Join(";", (IEnumerable<string>)rotatorStatus.Errors);
			ss = Regex.Replace(ss, @"\r|\n", " ");
			AddString("rotator.error_description", ss);

			// When there is no dome, or it is not connected, only dome.exists and
			// dome.is_connected are written, and the other dome keys are left out entirely.
			bool domeExists = App.DomeManager.Exists;
			AddBool("dome.exists", domeExists);
			if (domeExists)
			{
				AddBool("dome.is_connected", App.DomeManager.IsConnected);
				if (App.DomeManager.IsConnected)
				{
					AddBool("dome.is_following_mount", App.DomeManager.IsRotationFollowing);
					AddDouble("dome.shutter.position_pct", App.DomeManager.GetDomeShutterPositionFraction() * 100);
					// The open and closed flags use thresholds on the shutter fraction. A fraction
					// of 0.5 reports 50 percent with both flags false, 0.9996 counts as open, and
					// 0.0004 counts as closed.
					AddBool("dome.shutter.is_open", App.DomeManager.GetDomeShutterPositionFraction() > 0.9995);
					AddBool("dome.shutter.is_closed", App.DomeManager.GetDomeShutterPositionFraction() < 0.0005);
					AddAxisStatus("dome", "shutter", App.DomeManager.MotionController.Axis[AxisRole.DomeShutter]);
					// The dome azimuth is the mount azimuth plus the dome-to-mount distance; for
					// example, 120 plus -2 gives 118. No wrapping to 0 through 360 is done here.
					AddDouble("dome.rotation.azimuth_degs", mountStatus.TeleAzimuth.Degs + App.DomeManager.GetCurrentDomeToMountDistance().Degs);
					AddDouble("dome.rotation.mount_misalignment_degs", App.DomeManager.GetCurrentDomeToMountDistance().Degs);
					AddAxisStatus("dome", "rotation", App.DomeManager.MotionController.Axis[AxisRole.DomeRotation]);
					// A null window axis is treated as absent, so the window keys are written only
					// when the axis exists.
					if (App.DomeManager.MotionController.Axis[AxisRole.DomeWindow]?.Exists ?? false)
					{
						AddBool("dome.window.is_following_mount", App.DomeManager.IsWindowFollowing);
						AddDouble("dome.window.position_degs", App.DomeManager.GetCurrentWindowPosition().Degs);
						AddDouble("dome.window.mount_misalignment_degs", App.DomeManager.GetCurrentWindowToMountDistance().Degs);
						AddAxisStatus("dome", "window", App.DomeManager.MotionController.Axis[AxisRole.DomeWindow]);
					}
					AddBool("dome.fan0.is_on", App.DomeManager.GetEnclosureFanState());
				}
			}

			// m3.port comes from a second GetStatus call, so it can differ from the port that
			// chose rotatorIndex if the port changes between the two calls.
			if (insExists)
			{
				var portStatus = portSelector.GetStatus();
				// m3.exists is written as the integer 1 or 0. When there is no port selector,
				// fixed defaults are written so the keys are always present.
				AddInt("m3.exists", 1);
				AddBool("m3.is_connected", portStatus.IsConnected);
				AddInt("m3.port", portStatus.CurrentPort);
			}
			else
			{
				AddInt("m3.exists", 0);
				AddBool("m3.is_connected", false);
				AddInt("m3.port", 0);
			}

			// The mirror cover keys appear only when a cover exists. Its state is given both as a
			// number and as its enum name.
			if (App.MirrorCover.Exists(out MirrorCoverService.MirrorCoverInterface mirrorCover))
			{
				var coverStatus = mirrorCover.GetStatus();
				AddBool("mirrorcover.is_connected", coverStatus.IsConnected);
				AddInt("mirrorcover.overall_state", (int)coverStatus.OverallState);
				AddString("mirrorcover.overall_state_name", coverStatus.OverallState.ToString());
			}

			AddBool("autofocus.is_running", App.HttpServer.IsAutofocusRunning);
			AddBool("autofocus.success", App.HttpServer.AutofocusSuccess);
			AddDouble("autofocus.best_position", App.HttpServer.AutofocusBestPosition);
			AddDouble("autofocus.tolerance", App.HttpServer.AutofocusTolerance);

			if (App.HeaterController.Exists(out HeaterService.HeaterInterface heaterController))
			{
				var heaterStatus = heaterController.GetStatus();
				AddBool("heater.is_connected", heaterStatus.IsConnected);
				// Heaters are numbered from 1 because the counter is incremented before use, so
				// the first heater is heater1. A disconnected controller reports 0 heaters.
				if (heaterStatus.IsConnected)
				{
					AddInt("heater.num_heaters", heaterStatus.Heaters.Count);
					int heaterNumber = 0;
					foreach (HeaterService.HeaterStatus heater in heaterStatus.Heaters)
					{
						heaterNumber++;
						AddString(String.Format("heater.heater{0}.role", heaterNumber), heater.Role.ToString());
						AddBool(String.Format("heater.heater{0}.is_on", heaterNumber), heater.IsOn);
						AddInt(String.Format("heater.heater{0}.power_pct", heaterNumber), heater.PowerPercent);
					}
				}
				else
				{
					AddInt("heater.num_heaters", 0);
				}
			}

			// Fans are also numbered from 1 and report 0 fans when the controller is disconnected.
			// The fan keys are left out when no fan controller exists.
			if (App.FanController.Exists(out FanService.FanInterface fanController))
			{
				var fanStatus = fanController.GetStatus();
				AddBool("fan.is_connected", fanStatus.IsConnected);
				if (fanStatus.IsConnected)
				{
					AddInt("fan.num_fans", fanStatus.Fans.Count);
					int fanNumber = 0;
					foreach (FanService.FanStatus fan in fanStatus.Fans)
					{
						fanNumber++;
						AddString(String.Format("fan.fan{0}.role", fanNumber), fan.Role.ToString());
						AddBool(String.Format("fan.fan{0}.is_on", fanNumber), fan.IsOn);
					}
				}
				else
				{
					AddInt("fan.num_fans", 0);
				}
			}

			// Sensors are numbered from 0 (sensor0), unlike heaters and fans, and only the entries
			// returned as valid are counted.
			var tempSensors = App.TemperatureInterfaces.GetAllValidTempSensors().ToArray();
			AddInt("temperature.num_sensors", tempSensors.Length);
			for (int sensorIndex = 0; sensorIndex < tempSensors.Length; sensorIndex++)
			{
				var sensorEntry = tempSensors[sensorIndex];
				TemperatureService.TempSensorRole role = sensorEntry.Key;
				TemperatureService.TempSensorStatus sensorStatus = sensorEntry.Value;
				string prefix = String.Format("temperature.sensor{0}", sensorIndex);
				AddString(prefix + ".role", role.ToString());
				AddDouble(prefix + ".temperature_c", sensorStatus.Temperature.Celsius);
			}

			// The readiness flag is written only when at least one external device is registered.
			if (App.ExternalDevices.NumDevices > 0)
			{
				AddBool("external_devices.all_devices_ready_to_observe", App.ExternalDevices.AllDevicesReadyToObserve);
			}

			AddWelteRiaStatus("welteria_standard_ota", App.WelteRiaControllerService_StandardOta);
			AddWelteRiaStatus("welteria_large_ota", App.WelteRiaControllerService_LargeOta);
			AddWelteRiaStatus("welteria_base", App.WelteRiaControllerService_Base);

			// Each has_ flag is false when the controller is disconnected, and the &&
			// short-circuits before the axis is consulted.
			if (App.TalsaRenControllerService.Exists(out TalsaRenControllerService ecat))
			{
				AddBool("controllers.talsaren.is_connected", ecat.IsConnected);
				AddBool("controllers.talsaren.has_mount_axis0", ecat.IsConnected && ecat.Axis.MountAxis0.Exists);
				AddBool("controllers.talsaren.has_mount_axis1", ecat.IsConnected && ecat.Axis.MountAxis1.Exists);
				AddBool("controllers.talsaren.has_rotator1", ecat.IsConnected && ecat.Axis.Rotator1.Exists);
				AddBool("controllers.talsaren.has_rotator2", ecat.IsConnected && ecat.Axis.Rotator2.Exists);
				AddBool("controllers.talsaren.has_focuser1", ecat.IsConnected && ecat.Axis.Focuser1.Exists);
				AddBool("controllers.talsaren.has_focuser2", ecat.IsConnected && ecat.Axis.Focuser2.Exists);
				AddBool("controllers.talsaren.has_dome_shutter", ecat.IsConnected && ecat.Axis.DomeShutter.Exists);
				AddBool("controllers.talsaren.has_dome_rotation", ecat.IsConnected && ecat.Axis.DomeRotation.Exists);
				AddBool("controllers.talsaren.has_dome_window", ecat.IsConnected && ecat.Axis.DomeWindow.Exists);
			}

			Response response = Response.AsText(sb.ToString());
			if (autorefresh_sec > 0)
			{
				// The refresh interval is written with two decimals; for example, 5 becomes
				// "5.00".
				response = response.WithHeader("Refresh", StringUtil.FormatDoubleStrict(autorefresh_sec, "0.00"));
			}
			return response;
		}

		/// <summary>
		/// Connects the mount and then returns the status, which shows mount.is_connected after the
		/// attempt.
		/// </summary>
		private object MountConnect(dynamic parameters)
		{
			App.MountManager.Connect();
			return Status(parameters);
		}

		private object MountDisconnect(dynamic parameters)
		{
			App.MountManager.Disconnect();
			return Status(parameters);
		}

		private object MountEnable(dynamic parameters)
		{
			return MountEnableDisable(parameters, true);
		}

		private object MountDisable(dynamic parameters)
		{
			return MountEnableDisable(parameters, false);
		}

		/// <summary>
		/// Shared by the enable and disable handlers, which differ only in the flag passed to
		/// SetAxisEnabled.
		/// </summary>
		private object MountEnableDisable(dynamic parameters, bool enable)
		{
			int axis;
			// ThrowIfErrors is called before SetAxisEnabled, so any error it raises for a missing
			// or non-integer axis leaves the mount untouched.
			paramParser.Require("axis", out axis).ThrowIfErrors();

			App.MountManager.SetAxisEnabled(axis, enable);
			return Status(parameters);
		}

		/// <summary>
		/// Stops the mount and then reports the status, so the caller can check mount.is_slewing
		/// and mount.is_tracking.
		/// </summary>
		private object MountStop(dynamic parameters)
		{
			App.MountManager.StopMount();
			return Status(parameters);
		}

		private object MountGotoRaDecApparent(dynamic parameters)
		{
			return MountSlewToRaDec(parameters, false);
		}

		private object MountGotoRaDec2000(dynamic parameters)
		{
			return MountSlewToRaDec(parameters, true);
		}

		/// <summary>
		/// Parses ra_hours and dec_degs, converts both to radians and starts a slew in the epoch
		/// chosen by isJ2000. For example, 6 hours and 45 degrees become pi/2 and pi/4 radians.
		/// </summary>
		private object MountSlewToRaDec(dynamic parameters, bool isJ2000)
		{
			string raString = GetParam("ra_hours");
			string decString = GetParam("dec_degs");

			double raHours, decDegs;
			// Both values are parsed before any slew starts, so one bad value cancels the whole
			// command. Only a FormatException is turned into an error response.
			try
			{
				raHours = StringUtil.ParseDoubleStrict(raString);
				decDegs = StringUtil.ParseDoubleStrict(decString);
			}
			catch (FormatException)
			{
				return ErrorResponse("Invalid ra/dec parameters");
			}

			double raRads = MathUtil.HoursToRads(raHours);
			double decRads = MathUtil.DegsToRads(decDegs);

			// True sends J2000 coordinates through GotoRaDec2000; false treats them as apparent
			// coordinates for the current date.
			if (isJ2000)
			{
				App.MountManager.GotoRaDec2000(RaDec.FromRads(raRads, decRads));
			}
			else
			{
				App.MountManager.GotoRaDecApp(RaDec.FromRads(raRads, decRads));
			}

			// The status is returned right after the slew is requested, so it shows the new target
			// and any slew already under way.
			return Status(parameters);
		}


	}
}
