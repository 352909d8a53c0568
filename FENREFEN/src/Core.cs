/*
 * Starts the program and runs its console control loop. Startup hooks notifications and several
 * NLog file targets into the active logging configuration, loads the settings objects, starts the
 * HTTP server, applies the site and device configuration, and starts a performance thread.
 * ConsoleMainLoop then polls forever: it updates the mount and rotator on every pass, runs focuser
 * and temperature work about every 200 ms, and appends a CSV telemetry row at the interval set in
 * App.TelemetrySettings. The telemetry writer is created on first use and shared through static
 * fields. After the first failure in creating or writing it, telemetry stays off for the rest of
 * the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using FENREFEN.Devices;
using FENREFEN.Mount;
using FENREFEN.Server;
using FENREFEN.Services;
using FENREFEN.Settings.Migrations;
using TalviRen;
using TalviRen.Astro;
using TalviRen.Catalogs;
using TalviRen.Logging;
using TalviRen.Maths;
using NLog;
using NLog.Config;
using Angle = TalviRen.Maths.Angle;
using LogLevel = NLog.LogLevel;
using Stopwatch = System.Diagnostics.Stopwatch;
using TemperatureService = FENREFEN.Services.TemperatureService;
using FanService = FENREFEN.Services.FanService;
using HeaterService = FENREFEN.Services.HeaterService;

namespace FENREFEN
{
	public class Core
	{
		/// <summary>
		/// The NotificationPosted handler set up in SetupNotificationLogging also writes through
		/// this logger, so notifications end up in whatever NLog rules match the "Core" name.
		/// </summary>
		static Logger _log = LogManager.GetLogger("Core");
		private static FENREFEN.Services.SystemPerformanceThread _systemPerformanceThread;
		/// <summary>
		/// Stays null until the first telemetry write with logging enabled. Its file name, size
		/// limit and archive count are read only at that moment, so later changes to those
		/// telemetry settings have no effect on it.
		/// </summary>
		private static RollingFileWriter _telemetryWriter = null;
		/// <summary>
		/// Set on a directory-creation or write failure and never cleared, so WriteToTelemetryFile
		/// stays a no-op from then on and the error is reported only once.
		/// </summary>
		private static bool _telemetryWriterFailed = false;


		//////////////////////////////////////////////////////////////////////////
		// Startup
		//////////////////////////////////////////////////////////////////////////

		public static void Startup()
		{
			// Hooked first so that notifications posted by any later startup step reach the log.
			SetupNotificationLogging();
			SetupRalrivik4InfoLogging();
			SetupCommErrorLogging();
			LogStartupInfo();
			BrightStarCatalog.DefaultFilePath = Paths.Fenrefen.BrightStarCatalog;
			_log.Info("Loading main settings");
			// The handler is attached after Load, so it reacts only to config changes raised from
			// here on. The loaded values are applied by the direct UpdateFromConfig call further
			// down.
			App.Settings.Load();
			App.Settings.ConfigChanged += UpdateFromConfig;
			_log.Info("Migrating settings if necessary");
			Migration.Migrate40To41();

			_log.Info("Reading TempManager settings");
			App.TempManagerSettings.Load();

			_log.Info("Reading GUI settings");
			// The load results below are only logged. Warnings or errors in these settings files
			// never stop startup.
			var guiSettingsLoadResult = App.GuiSettings.Load();
			_log.Info("Result: " + guiSettingsLoadResult.GetWarningsAndError());

			_log.Info("Reading telemetry settings");
			var telemetryLoadResult = App.TelemetrySettings.Load();
			_log.Info("Result: " + telemetryLoadResult.GetWarningsAndError());

			_log.Info("Reading autofocus settings");
			var autoFocusLoadResult = App.AutoFocusSettings.Load();
			_log.Info("Result: " + autoFocusLoadResult.GetWarningsAndError());

			_log.Info("Registering device profiles");
			App.DeviceProfiles = new FENREFEN.Devices.Profiles.DeviceProfiles();

			DeleteOldPlateSolveImages();

			// Finish dependent startup steps:
			SetupHttpServer();
			// Runs after SetupHttpServer, so App.HttpServer already exists when devices are set
			// up. WriteTelemetryLogEntry later reads focuser values from that object.
			UpdateFromConfig();
			SetupTempManagerLogging();

			// Windows timer resolution:
			_log.Info("Enabling high-resolution timer");
			// The result is only logged, so startup carries on whatever the call returns.
			var result = HighResolutionSleep.TimeBeginPeriod(1);
			_log.Info($"Result: {result}");

			StartSystemPerformanceThread();
		}

		public static void ConsoleMainLoop()
		{
			App.PerformStartupTasks();

			Console.WriteLine("Running main FENREFEN control loop...");

			var headlessFocuser = new FENREFEN.Headless.HeadlessFocusControl();
			headlessFocuser.RegisterHttpServerEvents();
			new FENREFEN.Headless.HeadlessAutoFocus().RegisterHttpServerEvents();
			// WriteClientConfig is retried on every 200 ms tick until it returns true, and then
			// never called again.
			bool hasWrittenAutoFocusConfig = false;

			// We want to loop at a minimum rate for time-sensitive updates.
			// But we also want to support immediate changes, so sleep a
			// short amount between loop iterations
			var telemetryTimer = Stopwatch.StartNew();
			// The mount and rotator are updated on every pass, at about 5 ms plus work time.
			// Slower tasks are gated by these two stopwatches, so each runs at most once per
			// period.
			var tempFanHeaterTimer = Stopwatch.StartNew();
			while(true)
			{
				App.MountManager.Update();
				App.RotatorManager.Iterate();

				// The test is strictly greater-than and Restart comes after the work, so the real
				// period is at least 200 ms plus the time of one pass.
				if(tempFanHeaterTimer.ElapsedMilliseconds > 200)
				{
					headlessFocuser.Iterate();
					if(!hasWrittenAutoFocusConfig)
						hasWrittenAutoFocusConfig = FENREFEN.Headless.HeadlessAutoFocus.WriteClientConfig();
					// As the window's regulation checkbox does, starting from the same setting.
					if((bool)App.TempManagerSettings.AutoEnableTempRegulation)
						App.TempManager.Update();
					tempFanHeaterTimer.Restart();
				}

				// The interval is re-read on every pass, so a changed setting takes effect at the
				// next check. With an interval of 0, a row is written on almost every 5 ms pass.
				if(telemetryTimer.ElapsedMilliseconds > App.TelemetrySettings.IntervalMilliseconds)
				{
					WriteToTelemetryFile();
					telemetryTimer.Restart();
				}

				System.Threading.Thread.Sleep(5);
			}
		}

		/// <summary>
		/// Checks run cheapest-first: logging disabled, earlier failure, then lazy writer creation.
		/// If logging is turned off and later on again, the same writer is reused.
		/// </summary>
		public static void WriteToTelemetryFile()
		{
			if(!App.TelemetrySettings.EnableTelemetryLogging)
			{
				return;
			}

			if(_telemetryWriterFailed)
			{
				return;
			}

			if(_telemetryWriter == null)
			{
				bool result = CreateTelemetryWriter();
				if(!result)
				{
					return;
				}
			}

			try
			{
				WriteTelemetryLogEntry();
			}
			catch(Exception e)
			{
				// Any exception while building or writing a row disables telemetry for good,
				// instead of posting an error every interval.
				_telemetryWriterFailed = true;
				Notification.Error("Error updating telemetry log: " + e.Message);
			}
		}

		/// <summary>
		/// Each coordinate is copied to PointXP only when it differs by more than 0.00001 degrees
		/// (0.036 arcsec). For example, a stored 45.0 against a setting of 45.000001 is left
		/// untouched. SetupSelectedDevices runs on every call, whether or not the coordinates
		/// changed.
		/// </summary>
		private static void UpdateFromConfig()
		{
			var settings = App.Settings;
			if(Math.Abs(App.MountManager.PointXP.Latitude - settings.Latitude.Degs) > 0.00001)
			{
				App.MountManager.PointXP.Latitude = settings.Latitude.Degs;
			}
			if(Math.Abs(App.MountManager.PointXP.Longitude - settings.Longitude.Degs) > 0.00001)
			{
				App.MountManager.PointXP.Longitude = settings.Longitude.Degs;
			}
			App.SetupSelectedDevices();
		}

		private static void SetupTempManagerLogging()
		{
			if(App.TempManagerSettings.LogDetails)
			{
				// The file name carries the start timestamp, so each run writes a new CSV instead
				// of appending to an earlier one.
				string intendedFilename = "TempManager_" + Timestamp.Now.YearToSecond_FilenameSafe() + ".csv";
				App.TempManager.LogToFile(Path.Combine(Paths.Fenrefen.Logs_Temperature, intendedFilename));
			}
		}

		private static void StartSystemPerformanceThread()
		{
			_systemPerformanceThread = new Services.SystemPerformanceThread();
			_systemPerformanceThread.Start();
		}

		/// <summary>
		/// Two file targets are wrapped in LastNMessagesTarget and routed by logger name:
		/// "ElmoCommSession" matches that name exactly, while "AuxCommSession*" matches any logger
		/// starting with it. The layout records UTC time to 0.1 ms, local time to the minute, and
		/// for exceptions the full exception text plus a caller stack trace.
		/// </summary>
		private static void SetupCommErrorLogging()
		{
			// Each logging setup method fetches the active configuration, adds its rules and
			// applies it again. Rules therefore pile up across the three setup calls, and nothing
			// added here takes effect until ApplyLoggerConfiguration runs.
			LoggingConfiguration c = LogUtil.GetActiveLoggerConfiguration();

			var fileTarget = new NLog.Targets.FileTarget();
			fileTarget.FileName = Path.Combine(Paths.Fenrefen.Logs, "LMountCommErrors.txt");
			fileTarget.Layout = "${date:universalTime=True:format=yyyy-MM-dd HH\\:mm\\:ss.ffff} UT (${date:format=MM-dd HH\\:mm} LT) ${message} [${level:uppercase=true}] [${logger}] ${onexception:inner=${newline}  EXCEPTION((${exception:format=toString}))${newline}  CALLER((${stacktrace:format=DetailedFlat:topFrames=999}))}";
			// KeepFileOpen makes NLog hold the file handle open between writes instead of
			// reopening it for each message.
			fileTarget.KeepFileOpen = true;

			var lmsgTarget = new LastNMessagesTarget(null, fileTarget);
			lmsgTarget.LeadingMessagesToWrite = 1000;
			lmsgTarget.TrailingMessagesToWrite = 1000;
			c.AddRule(LogLevel.Trace, LogLevel.Fatal, lmsgTarget, "ElmoCommSession");

			fileTarget = new NLog.Targets.FileTarget();
			fileTarget.FileName = Path.Combine(Paths.Fenrefen.Logs, "AuxCommErrors.txt");
			fileTarget.Layout = "${date:universalTime=True:format=yyyy-MM-dd HH\\:mm\\:ss.ffff} UT (${date:format=MM-dd HH\\:mm} LT) ${message} [${level:uppercase=true}] [${logger}] ${onexception:inner=${newline}  EXCEPTION((${exception:format=toString}))${newline}  CALLER((${stacktrace:format=DetailedFlat:topFrames=999}))}";
			fileTarget.KeepFileOpen = true;

			lmsgTarget = new LastNMessagesTarget(null, fileTarget);
			lmsgTarget.LeadingMessagesToWrite = 1000;
			lmsgTarget.TrailingMessagesToWrite = 1000;
			c.AddRule(LogLevel.Trace, LogLevel.Fatal, lmsgTarget, "AuxCommSession*");

			LogUtil.ApplyLoggerConfiguration(c);
		}

		private static void SetupRalrivik4InfoLogging()
		{
			LogUtil.UseAccurateLocalTime();

			LoggingConfiguration c = LogUtil.GetActiveLoggerConfiguration();

			var fileTarget = new NLog.Targets.FileTarget();
			fileTarget.FileName = Path.Combine(Paths.Fenrefen.Logs, "RALRIVIK4Log.txt");
			// Unlike the comm-error logs, this layout shortens the level to its first letter and
			// leaves out the caller stack trace.
			fileTarget.Layout = "${date:universalTime=True:format=yyyy-MM-dd HH\\:mm\\:ss.ffff} UT (${date:format=MM-dd HH\\:mm} LT) [${level:format=FirstCharacter}] ${message}  \t\t[${logger}] ${onexception:inner=${newline}  EXCEPTION((${exception:format=toString}))}";

            // This rule matches every logger ("*"), but only from Info up, so Trace and Debug
            // output stays out of RALRIVIK4Log.txt.
            c.AddRule(LogLevel.Info, LogLevel.Fatal, fileTarget, "*");

			LogUtil.ApplyLoggerConfiguration(c);
		}

		private static void SetupNotificationLogging()
		{
			// Warning and Error map to the matching NLog levels, and any other level is logged as
			// Info. Details are appended only when they are not blank after trimming. The
			// notification's Exception is passed along, so NLog can render it where a layout asks
			// for it.
			Notification.NotificationPosted += notification =>
			{
				string detailsString = "";
				if(notification.Details.Trim().Length > 0)
				{
					detailsString = "   Details: '" + notification.Details + "'";
				}

				string msg = "NOTIFICATION: " + notification.Message + detailsString;
				if(notification.Level == NotificationLevel.Warning)
				{
					_log.Warn(notification.Exception, msg);
				}
				else if(notification.Level == NotificationLevel.Error)
				{
					_log.Error(notification.Exception, msg);
				}
				else
				{
					_log.Info(notification.Exception, msg);
				}
			};
		}

		private static void LogStartupInfo()
		{
			_log.Info("Starting RALRIVIK version " + AppVersion.ToString3WithReleaseType());
			_log.Info("Instance number: " + Program.InstanceNumber);
			_log.Info("OS: " + Environment.OSVersion);
			_log.Info(".NET version: " + Environment.Version);
			_log.Info("ZenbeTro home directory is: " + Paths.ZenbeTroHomeDir);
			_log.Info("High resolution timer stats:");

			LogUtil.ReportLocalAndUtcTimes(_log);
			_log.Info(HighResolutionSleep.GetTimerResolutionInfo());
		}

		/// <summary>
		/// Removes leftover files matching platesolvetmp*.fits from the home directory and from the
		/// model builder image directory.
		/// </summary>
		public static void DeleteOldPlateSolveImages()
		{
			string searchPattern = "platesolvetmp*.fits";
			DeleteOldPlateSolveImages(Paths.ZenbeTroHomeDir, searchPattern);
			DeleteOldPlateSolveImages(Paths.Fenrefen.Images_ModelBuilder, searchPattern);
		}

		public static void DeleteOldPlateSolveImages(string directory, string filenameSearchPattern)
		{
			string homeDir = Paths.ZenbeTroHomeDir;
			string[] files;
			try
			{
				// A missing directory counts as nothing to delete. Other exceptions from GetFiles
				// are not caught here and pass up to the caller.
				files = Directory.GetFiles(directory, filenameSearchPattern);
			}
			catch(DirectoryNotFoundException)
			{
				return;
			}

			foreach(string file in files)
			{
				try
				{
					// A file that cannot be deleted is skipped, and the loop moves on to the rest.
					File.Delete(file);
				}
				// Not critical for this to work all the time
				catch
				{ }
			}
		}

		private static void SetupHttpServer()
		{
			// The server object is assigned before StartServer, so App.HttpServer is non-null even
			// when starting fails. The failure is only reported as a notification, and startup
			// continues.
			App.HttpServer = new FENREFEN.Server.HttpServer();
			try
			{
				App.HttpServer.StartServer(App.Settings.HttpServerPort);
			}
			catch(Exception e)
			{
				Notification.Error("Error running HTTP server: " + e.Message);
			}
		}

		/// <summary>
		/// Returns false, and disables telemetry for good, only when the directory for
		/// Telemetry.csv cannot be created. On success the writer is stored in _telemetryWriter and
		/// its rolling limits come from the telemetry settings.
		/// </summary>
		private static bool CreateTelemetryWriter()
		{
			var targetDirectory = App.TelemetrySettings.TargetDirectory;
			string filename = System.IO.Path.Combine(targetDirectory, "Telemetry.csv");

			try
			{
				PathUtil.EnsureDirectoryExistsForFile(filename);
			}
			catch(Exception e)
			{
				_telemetryWriterFailed = true;
				Notification.Error("Error creating directory for telemetry log file '" + filename + "': " + e.Message);
				return false;
			}

			_log.Info("Writing telemetry log to '" + filename + "'");
			_telemetryWriter = new RollingFileWriter(filename);
			_telemetryWriter.MaxFileSizeBytes = App.TelemetrySettings.MaxFileSizeBytes;
			_telemetryWriter.MaxNumArchivedFiles = App.TelemetrySettings.MaxNumFiles;

			// These 74 column names must stay in the same order and count as the _AddField,
			// _AddTempField, _AddFanField and _AddHeaterField calls in WriteTelemetryLogEntry.
			// Adding a value in one place without the other shifts every later column.
			string[] headerNames = new string[]
			{
				"utc_time",
				"local_time",
				"julian_date",
				"sun_alt_degs",
				"pointxp_num_points",
				"pointxp_rms",
				"mount_is_connected",
				"tele_ra_2000",
				"tele_dec_2000",
				"tele_azm_degs",
				"tele_alt_degs",
				"is_tracking",
				"comm_loop_mean_msec",
				"axis0_enabled",
				"axis0_pos_degs",
				"axis0_dist_target_arcsec",
				"axis0_servo_error_arcsec",
				"axis0_current_amps",
				"axis0_has_error",
				"axis0_error_description",
				"axis1_enabled",
				"axis1_pos_degs",
				"axis1_dist_target_arcsec",
				"axis1_servo_error_arcsec",
				"axis1_current_amps",
				"axis1_has_error",
				"axis1_error_description",

				"rotator_enabled",
				"rotator_mech_pos_degs",
				"rotator_field_angle_degs",
				"rotator_current_pct",
				"rotator_errors",

				"focuser_enabled",
				"focuser_position",
				"focuser_power",
				"focuser_errors",

				"ra_offset_arcsec",
				"dec_offset_arcsec",

				"ambient_temp_c",
				"m1_temp_c",
				"m2_temp_c",
				"m3_temp_c",
				"backplate_temp_c",

				"m1_fan_on",
				"m1_rear_fan_on",
				"m1_side_fan_on",
				"m2_fan_on",
				"m3_fan_on",

				"m1_heater_power_pct",
				"m2_heater_power_pct",
				"m3_heater_power_pct",

				"dome_rotation_is_following",
				"dome_rotation_enabled",
				"dome_rotation_pos_degs",
				"dome_rotation_dist_target_arcsec",
				"dome_rotation_servo_error_arcsec",
				"dome_rotation_current_amps",
				"dome_rotation_has_error",
				"dome_rotation_error_description",
				"dome_shutter_enabled",
				"dome_shutter_pos_degs",
				"dome_shutter_dist_target_arcsec",
				"dome_shutter_servo_error_arcsec",
				"dome_shutter_current_amps",
				"dome_shutter_has_error",
				"dome_shutter_error_description",
				"dome_window_is_following",
				"dome_window_enabled",
				"dome_window_pos_degs",
				"dome_window_dist_target_arcsec",
				"dome_window_servo_error_arcsec",
				"dome_window_current_amps",
				"dome_window_has_error",
				"dome_window_error_description",
			};

			// The header line starts with "# " and uses the same ", " separator as the data rows.
			_telemetryWriter.NewFileHeader = "# " + string.Join(", ", headerNames);
			return true;
		}

		/// <summary>
		/// Holds the row being built, plus the sources the per-role helpers read: the sensor map,
		/// the fan controller and the heater, each fetched once per row. It is passed by ref to
		/// every helper.
		/// </summary>
		struct TelemetryEntry
		{
			public List<string> fields;
			public Dictionary<TemperatureService.TempSensorRole,FENREFEN.Services.TemperatureService.TempSensorStatus> temperatures;
			public FENREFEN.Services.FanService.FanInterface fanController;
			public FENREFEN.Services.HeaterService.HeaterInterface heater;
		}

		/// <summary>
		/// Builds one CSV row from a snapshot of the clocks, the sun's altitude, the mount, the
		/// rotator, the focuser, temperatures, fans, heaters and the dome axes, then writes it. Any
		/// exception thrown here goes to the catch in WriteToTelemetryFile.
		/// </summary>
		private static void WriteTelemetryLogEntry()
		{
			TelemetryEntry entry = new TelemetryEntry();

			var utcTime  = DateTime.UtcNow;
			var localTime = DateTime.Now;
			var julianDay = AstroTime.JulianDay();
			var siteLocation = new LatLon(App.Settings.Latitude, App.Settings.Longitude);
			// The same Julian day is used both for the sun's RA/Dec and for converting it to
			// Alt/Az at the configured site.
			var sunPos = new Sun().GetRaDec(julianDay).ToAltAz(siteLocation, julianDay);
			// The mount status is fetched once, so the four pointing columns all come from the
			// same status.
			var pwmStatus = App.MountManager.GetLatestStatus();

			entry.fields = new List<string>();

			// Date format from: https://msdn.microsoft.com/en-us/library/8kb3ddd4%28v=vs.110%29.aspx
			_AddField(utcTime, "yyyy-MM-dd HH:mm:ss.fff", ref entry);
			_AddField(localTime, "yyyy-MM-dd HH:mm:ss.fff", ref entry);
			_AddField(julianDay, "0.000000", ref entry);
			_AddField(sunPos.Alt.Degs, "0.0000", ref entry);

			_AddField(App.MountManager.PointXP.NumCalPoints, null, ref entry);
			_AddField(Angle.FromRads(App.MountManager.PxpCore.RMSErrorRad).TotalArcsec, "0.00", ref entry);

			_AddField(App.MountManager.IsConnected, null, ref entry);
			_AddField(pwmStatus.TeleRa2000.Hours, "0.0000000", ref entry);
			_AddField(pwmStatus.TeleDec2000.Degs, "0.0000000", ref entry);
			_AddField(pwmStatus.TeleAzimuth.Degs, "0.000000", ref entry);
			_AddField(pwmStatus.TeleAltitude.Degs, "0.000000", ref entry);
			_AddField(App.MountManager.IsTracking, null, ref entry);
			// When MotionController is null, each ?. chain yields null, and _AddField writes an
			// empty field. Only the HasError columns use ?? false, so they still write 0.
			_AddField(App.MountManager.MotionController?.CommLoopTimeMeanMsec, "0.0", ref entry);

			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis0].IsEnergized, null, ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis0].MotorPosition.Degs, "0.0000000", ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis0].DistToTarget.TotalArcsec, "0.000", ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis0].MotorServoFollowingError_TargetMinusActual.TotalArcsec, "0.000", ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis0].CurrentAmps, "0.000", ref entry);
			_AddField((App.MountManager.MotionController?.Axis[AxisRole.MountAxis0].HasError ?? false) ? 1 : 0, null, ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis0].ErrorDescription, null, ref entry);

			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis1].IsEnergized, null, ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis1].MotorPosition.Degs, "0.0000000", ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis1].DistToTarget.TotalArcsec, "0.000", ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis1].MotorServoFollowingError_TargetMinusActual.TotalArcsec, "0.000", ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis1].CurrentAmps, "0.000", ref entry);
			_AddField((App.MountManager.MotionController?.Axis[AxisRole.MountAxis1].HasError ?? false) ? 1 : 0, null, ref entry);
			_AddField(App.MountManager.MotionController?.Axis[AxisRole.MountAxis1].ErrorDescription, null, ref entry);

			// With no rotator at index 0, DoesNotExist supplies a status, so the five rotator
			// columns are still written.
			bool rotatorExists = App.Rotator.Exists(0, out IBasicRotator rotator);
			BasicRotatorStatus rotatorStatus;
			if(rotatorExists)
			{
				rotatorStatus = rotator.GetStatus();
			}
			else
			{
				rotatorStatus = BasicRotatorStatus.DoesNotExist();
			}
			_AddField(rotatorStatus.IsEnabled, null, ref entry);
			_AddField(rotatorStatus.Position, "0.00000", ref entry);
			_AddField(App.RotatorManager.FieldAngleHereDegs, "0.00000", ref entry);
			_AddField(rotatorStatus.OutputSignal, "0.00", ref entry);
			// Errors are joined with ";" and any comma inside them becomes ";", so the text cannot
			// split the column. For example, ["a, b", "c"] becomes "a; b;c".
			var rotatorErrors = string.Join(";", rotatorStatus.Errors).Replace(',', ';');
			_AddField(rotatorErrors, null, ref entry);

			var focuserEnabled = App.HttpServer.IsFocuserEnabled;
			_AddField(focuserEnabled ? 1 : 0, null, ref entry);
			_AddField(App.HttpServer.FocuserPosition, "0.000", ref entry);
			_AddField(App.HttpServer.FocuserPower, "0.000", ref entry);
			_AddField(App.HttpServer.FocuserErrors, null, ref entry);

			// The offsets are multiplied by 3600 to turn degrees into arcseconds. For example, a
			// total offset of 0.01 degrees is written as 36.000.
			_AddField(App.MountManager?.RaJogAndPulseGuideOffsetDegs.TotalOffset * 3600.0, "0.000", ref entry);
			_AddField(App.MountManager?.DecJogAndPulseGuideOffsetDegs.TotalOffset * 3600.0, "0.000", ref entry);

			// Sensors are fetched once for all five temperature columns. A role missing from this
			// map is written as -999 by _AddTempField.
			entry.temperatures = App.TemperatureInterfaces.GetAllValidTempSensors();
			_AddTempField(TemperatureService.TempSensorRole.Ambient, ref entry);
			_AddTempField(TemperatureService.TempSensorRole.M1Mirror, ref entry);
			_AddTempField(TemperatureService.TempSensorRole.M2Mirror, ref entry);
			_AddTempField(TemperatureService.TempSensorRole.M3Mirror, ref entry);
			_AddTempField(TemperatureService.TempSensorRole.Backplate, ref entry);

			// A failed Exists leaves the field null, and the fan helpers then write -1 for each
			// role. The heater check below works the same way.
			if(!App.FanController.Exists(out entry.fanController))
			{
				entry.fanController = null;
			}

			_AddFanField(FanService.FanRole.M1Fans, ref entry);
			_AddFanField(FanService.FanRole.M1RearFans, ref entry);
			_AddFanField(FanService.FanRole.M1SideFans, ref entry);
			_AddFanField(FanService.FanRole.M2Fans, ref entry);
			_AddFanField(FanService.FanRole.M3Fans, ref entry);

			if(!App.HeaterController.Exists(out entry.heater))
			{
				entry.heater = null;
			}

			_AddHeaterField(HeaterService.HeaterRole.M1Heater, ref entry);
			_AddHeaterField(HeaterService.HeaterRole.M2Heater, ref entry);
			_AddHeaterField(HeaterService.HeaterRole.M3Heater, ref entry);

			_AddField(App.DomeManager.IsRotationFollowing, null, ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeRotation].IsEnergized, null, ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeRotation].MotorPosition.Degs, "0.0000000", ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeRotation].DistToTarget.TotalArcsec, "0.000", ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeRotation].MotorServoFollowingError_TargetMinusActual.TotalArcsec, "0.000", ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeRotation].CurrentAmps, "0.000", ref entry);
			_AddField((App.DomeManager.MotionController?.Axis[AxisRole.DomeRotation].HasError ?? false) ? 1 : 0, null, ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeRotation].ErrorDescription, null, ref entry);

			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeShutter].IsEnergized, null, ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeShutter].MotorPosition.Degs, "0.0000000", ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeShutter].DistToTarget.TotalArcsec, "0.000", ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeShutter].MotorServoFollowingError_TargetMinusActual.TotalArcsec, "0.000", ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeShutter].CurrentAmps, "0.000", ref entry);
			_AddField((App.DomeManager.MotionController?.Axis[AxisRole.DomeShutter].HasError ?? false) ? 1 : 0, null, ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeShutter].ErrorDescription, null, ref entry);

			_AddField(App.DomeManager.IsWindowFollowing, null, ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeWindow].IsEnergized, null, ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeWindow].MotorPosition.Degs, "0.0000000", ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeWindow].DistToTarget.TotalArcsec, "0.000", ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeWindow].MotorServoFollowingError_TargetMinusActual.TotalArcsec, "0.000", ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeWindow].CurrentAmps, "0.000", ref entry);
			_AddField((App.DomeManager.MotionController?.Axis[AxisRole.DomeWindow].HasError ?? false) ? 1 : 0, null, ref entry);
			_AddField(App.DomeManager.MotionController?.Axis[AxisRole.DomeWindow].ErrorDescription, null, ref entry);

			var s = string.Join(", ", entry.fields);

			_telemetryWriter.WriteLine(s);
		}

		/// <summary>
		/// Values are written by type. Null becomes an empty field. A value with a format string
		/// that implements IFormattable is formatted in invariant culture, so 12.5 with "0.000"
		/// always gives "12.500" with a dot. A bool becomes "1" or "0". Anything else goes through
		/// Convert.ToString in invariant culture.
		/// </summary>
		[SuppressMessage("ReSharper", "CompareOfFloatsByEqualityOperator")]
		static void _AddField(object value, string format, ref TelemetryEntry entry)
		{
			// A nullable value with no value boxes to null, so a missing controller shows up as an
			// empty column and not as zero.
			if(value == null)
			{
				entry.fields.Add("");
				return;
			}

			if(format != null && value is IFormattable asFormattable)
			{
				entry.fields.Add(asFormattable.ToString(format, System.Globalization.CultureInfo.InvariantCulture));
				return;
			}

			if(value is bool b)
			{
				entry.fields.Add(b ? "1" : "0");
				return;
			}

			entry.fields.Add(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
		}

		static void _AddTempField(TemperatureService.TempSensorRole role, ref TelemetryEntry entry)
		{
			// -999 marks both a role missing from the sensor map and a sensor without a valid
			// reading. It is written as -999.000.
			double temp = -999;
			if(entry.temperatures.TryGetValue(role, out var status))
			{
				if(status.HasValidTemprature)
				{
					temp = status.Temperature.Celsius;
				}
			}

			_AddField(temp, "0.000", ref entry);
		}

		/// <summary>
		/// Writes 1 or 0 for the role's on state, or -1 when there is no controller or the status
		/// has no entry for that role. GetStatus is called once per role, so the five fan columns
		/// may come from different moments.
		/// </summary>
		static void _AddFanField(FanService.FanRole role, ref TelemetryEntry entry)
		{
			if(entry.fanController == null)
			{
				_AddField(-1, null, ref entry);
				return;
			}

			var cont = entry.fanController.GetStatus();
			var fans = cont.GetByRole(role);
			if(fans == null)
			{
				_AddField(-1, null, ref entry);
				return;
			}

			_AddField(fans.IsOn ? 1 : 0, null, ref entry);
		}

		/// <summary>
		/// Writes -1 when there is no heater or the role is not found. Otherwise it writes
		/// PowerPercent with no format string, so its text comes from Convert.ToString and has no
		/// fixed number of decimals.
		/// </summary>
		static void _AddHeaterField(HeaterService.HeaterRole role, ref TelemetryEntry entry)
		{
			if(entry.heater == null)
			{
				_AddField(-1, null, ref entry);
				return;
			}

			var cont = entry.heater.GetStatus();
			var heater = cont.GetHeater(role);
			if(heater == null)
			{
				_AddField(-1, null, ref entry);
				return;
			}

			_AddField(heater.PowerPercent, null, ref entry);
		}
	}
}
