/*
 * Runs a six-axis motion controller (two mount axes, two rotators, two focusers) through a
 * MaestroClient connection. The SetupMount, SetupFocuser and SetupRotator calls copy settings into
 * the base class's axis objects. Connect then finds the drive axes, switches the controller to
 * operational mode, reads counts per revolution and controller limits, unwinds absolute encoders
 * and starts the communication loop. Each pass of CommLoop polls bulk status, applies enable and
 * disable requests, and drives mount axes 0 and 1 by target following, jogging or stopping. It
 * then runs one queued command, steps per-axis motion scripts and writes a CSV row. Other threads
 * reach the loop only through the locked command queue, request flags on the axes and the script
 * handlers installed by the MotionController_* methods.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using NLog;
using FENREFEN.Settings;
using FENREFEN.Settings.Devices;
using FENREFEN.Settings.Devices.Mounts;
using TalviRen;
using TalviRen.Config;
using TalviRen.Hardware;
using TalviRen.Maths;
using TalviRen.MotionControl;
using TalviRen.Scripting;
using TalviRenMaestro;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace FENREFEN.Services
{
	/// <summary>
	/// Axis state lives in the base class's Axis collection, which the constructor fills with
	/// MotionControllerAxis objects. Drive-side objects live in _maestro.Axis. Both are addressed
	/// by the same AXIS_* index.
	/// </summary>
	internal class MaestroControllerService : MotionControllerServiceBase, IMotionControllerService
	{
		#region Constants

		/// <summary>
		/// These indices are shared by this.Axis, _maestro.Axis and every per-axis array. Only
		/// indices 0 and 1 (the mount) are driven directly by the comm loop for target following,
		/// jogging, idle stopping and CSV logging.
		/// </summary>
		public const int AXIS_AZIMUTH = 0;
		public const int AXIS_ALTITUDE = 1;
		public const int AXIS_ROTATOR1 = 2;
		public const int AXIS_FOCUSER1 = 3;
		public const int AXIS_ROTATOR2 = 4;
		public const int AXIS_FOCUSER2 = 5;
		/// <summary>
		/// MAX_AXES sets the size of every per-axis array. The constructor registers one axis for
		/// each index from 0 to MAX_AXES - 1.
		/// </summary>
		public const int MAX_AXES = 6;

		private const double WELVARIA_FOCUSER_BE_MOTOR_COUNTS_PER_MICRON = 283.708;

		#endregion

		#region Private members

		private MaestroClient _maestro;
		private NLog.Logger _log = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Filled per existing axis by PopulateCountsPerRev during Connect. UpdateStatus passes it
		/// to RawTorqueToCurrentAmps, so an axis that was never read stays at 0 here.
		/// </summary>
		private double[] _continuousCurrentAmps = new double[MAX_AXES];
		/// <summary>
		/// Holds one script handler per axis index. The comm loop steps each entry that is non-null
		/// and not None. The MotionController_* methods overwrite the slot, which drops whatever
		/// script was running on that axis.
		/// </summary>
		private AxisMotionHandler[] _axisMotionHandler;
		/// <summary>
		/// Connect sets an adapter only for axes the controller reports and stores null for the
		/// rest. UpdateStatus and MotionController_FindHome read these slots.
		/// </summary>
		private MaestroFindHomeAxisAdapter[] _findHomeAxisAdapter = new MaestroFindHomeAxisAdapter[MAX_AXES];
		/// <summary>
		/// When this is null, logging is off and every Log* helper returns at once.
		/// </summary>
		private StreamWriter _dataLogger = null;
		private MaestroControllerSettings _controllerSettings;
		private SettingChangedTracker _controlerSettingsChangedTracker;
		private Settings.Devices.Mounts.MaestroMountSettings _mountSettings;
		private SettingChangedTracker _mountSettingChangedTracker;
		/// <summary>
		/// Created on demand in ApplyMountSettings. Connect and CheckAxis0UnwinderState use it, so
		/// mount settings must be applied before either runs.
		/// </summary>
		private AbsoluteEncoderUnwinder _azimuthEncoderUnwinder { get; set; }
		/// <summary>
		/// Supplied by SetupRotator and used by Connect only while that rotator is configured.
		/// </summary>
		private AbsoluteEncoderUnwinder _rotator1EncoderUnwinder { get; set; }
		private AbsoluteEncoderUnwinder _rotator2EncoderUnwinder { get; set; }
		/// <summary>
		/// These flags gate the unwinding steps in Connect. Rotator unwinding also requires the
		/// matching _isRotatorNConfigured flag.
		/// </summary>
		private bool _unwindAzimuthAbsoluteEncoder { get; set; } = true;
		private bool _unwindRotator1AbsoluteEncoder { get; set; } = true;
		private bool _unwindRotator2AbsoluteEncoder { get; set; } = true;
		/// <summary>
		/// Shutdown handshake. Disconnect sets _terminateRequested and then polls _terminated,
		/// which CommLoop sets as it exits.
		/// </summary>
		private bool _terminateRequested = false;
		private bool _terminated = false;
		/// <summary>
		/// Commands from other threads are added under _commandQueueLock. The comm loop removes and
		/// runs at most one per iteration, under the same lock.
		/// </summary>
		private Queue<Action> _commandQueue = new Queue<Action>();
		private object _commandQueueLock = new object();
		/// <summary>
		/// Queued commands set these request flags. The loop acts on them only after the current
		/// CSV row is finished, so the log file is opened and closed on the loop between rows.
		/// </summary>
		private bool _newMaestroLogRequested = false;
		private string _newMaestroLogDescription = null;
		private bool _stopMaestroLogRequested = false;
		/// <summary>
		/// The most recent bulk status. The goto and jog scripts poll its DISCRETE_MOTION flag
		/// instead of querying the drive themselves.
		/// </summary>
		private MaestroStatus _lastMaestroStatus = null;
		/// <summary>
		/// Set when a disable is sent and cleared once the status shows the motor is no longer
		/// energized. While it is set, the loop's idle branch does not send Stop to that axis.
		/// </summary>
		private bool[] _axisDisableInProgress = new bool[MAX_AXES];
		/// <summary>
		/// Makes CheckAxis0UnwinderState report and disable only once. Enabling axis 0 in
		/// HandleIncomingCommands clears it again.
		/// </summary>
		private bool _hasReportedAxis0UnwinderError = false;
		/// <summary>
		/// Kept with its concrete type so the AxisRole overloads can call RoleToLegacyIndex.
		/// </summary>
		private AxisCollection<MotionControllerAxis> _myAxis;
		/// <summary>
		/// Only the focuser and rotator slots are ever filled, by their Setup methods.
		/// HandleStartupTasks treats a null slot as "do not auto-enable".
		/// </summary>
		private MaestroFocuserSettings[] _focuserSettings = new MaestroFocuserSettings[MAX_AXES];
		private MaestroRotatorSettings[] _rotatorSettings = new MaestroRotatorSettings[MAX_AXES];
		private SettingChangedTracker[] _axisSettingsChangedTracker = new SettingChangedTracker[MAX_AXES];
		/// <summary>
		/// These flags are set by the Setup methods and cleared by the Teardown methods. Connect
		/// reads the rotator flags to decide whether to unwind.
		/// </summary>
		private bool _isRotator1Configured = false;
		private bool _isRotator2Configured = false;
		private bool _isFocuser1Configured = false;
		private bool _isFocuser2Configured = false;

		// In order to timestamp the Maestro data points as accurately as possible,
		// we use a provided reference point at a known time.
		// 
		// We use an aux position counter on the Elmo drive; it is running at 1MHz.
		// The timestamp is not sent along in the Maestro bulk data - only the counter
		// value.
		//
		// So, once a fast round trip is seen, the counter value is anchored to the PC's UTC clock.

		/// <summary>
		/// If true, we'll use the AUX counter and UTC timestamp to more accurately
		/// determine the time at which a data point was acquired.
		/// </summary>
		public bool UseAuxTimestampIfAvailable { get; set; } = false;

		/// <summary>
		/// The maximum number of times to attempt to get a very fast round trip to the Maestro,
		/// so that our system time and the Maestro data is more accurate.
		/// </summary>
		public int NumAttemptsToGetFastRoundTrip { get; set; } = 5;

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public MaestroControllerService(MaestroControllerSettings settings)
		{
			// The client is created here but not connected. Connect opens the link.
			this._maestro = new MaestroClient();
			this._controllerSettings = settings;
			this._axisMotionHandler = new AxisMotionHandler[MAX_AXES];
			this._myAxis = new AxisCollection<MotionControllerAxis>();
			// Registration order must match the AXIS_* constants: mount 0 and 1, Rotator1 at 2,
			// Focuser1 at 3, Rotator2 at 4, Focuser2 at 5.
			this._myAxis.AddAxis(0, new MotionControllerAxis(AxisRole.MountAxis0));
			this._myAxis.AddAxis(1, new MotionControllerAxis(AxisRole.MountAxis1));
			this._myAxis.AddAxis(2, new MotionControllerAxis(AxisRole.Rotator1));
			this._myAxis.AddAxis(3, new MotionControllerAxis(AxisRole.Focuser1));
			this._myAxis.AddAxis(4, new MotionControllerAxis(AxisRole.Rotator2));
			this._myAxis.AddAxis(5, new MotionControllerAxis(AxisRole.Focuser2));
			// Publishes the collection as the base class's Axis, which all the index-based code
			// below uses.
			this.Axis = _myAxis;
		}

		#endregion

		#region IMotionControllerService Members

		/// <summary>
		/// Reports the client's link state. Connect and Disconnect both branch on this value.
		/// </summary>
		public override bool IsConnected
		{
			get
			{
				return this._maestro.IsConnected;
			}
		}

		/// <summary>
		/// Every role reports the controller-wide connection, even for an axis that Connect marked
		/// as not existing.
		/// </summary>
		public bool IsAxisConnected(AxisRole axisRole)
		{
			return IsConnected;
		}

		/// <summary>
		/// The tracker calls ApplyMountSettings whenever these settings change. HandleStartupTasks
		/// and UpdateStatus read _mountSettings without a null check, so this call must come before
		/// Connect.
		/// </summary>
		public void SetupMount(MaestroMountSettings settings)
		{
			this._mountSettings = settings;

			this._mountSettingChangedTracker = this._mountSettings.SetAndTrackChanges(() =>
			{
				this._log.Info("Applying Maestro mount settings");
				this.ApplyMountSettings();
			});
		}

		/// <summary>
		/// Requires an earlier SetupMount, since the tracker is only created there.
		/// </summary>
		public void TeardownMount()
		{
			this._mountSettingChangedTracker.Unregister();
		}

		/// <summary>
		/// Only indices 3 and 5 are accepted. The tracked callback converts the micron settings
		/// into the axis's Angle-based limits and rates, and PopulateCountsPerRev then keeps the
		/// counts-per-revolution value computed here instead of reading one from the drive.
		/// </summary>
		public void SetupFocuser(int axisIndex, MaestroFocuserSettings settings)
		{
			if (axisIndex != AXIS_FOCUSER1 && axisIndex != AXIS_FOCUSER2)
			{
				throw new InvalidOperationException("Unsupported focuser axis: " + axisIndex);
			}

			var axis = this.Axis[axisIndex];
			this._focuserSettings[axisIndex] = settings;
			this._axisSettingsChangedTracker[axisIndex] = settings.SetAndTrackChanges(() =>
			{
				// Microns are stored as degrees. For example, 50 microns/sec becomes an Angle of
				// 50 degrees per second.
				axis.MaxVelPerSec = Angle.FromDegs(settings.Axis.VelocityMicronsPerSec);
				axis.MaxAccPerSecSqr = Angle.FromDegs(settings.Axis.AccelerationMicronsPerSecSqr);

				// Both software limits are turned on and set from the micron settings. Goto and
				// jog planning then clamp focuser targets to them.
				axis.HasPositiveSoftwareLimit = true;
				axis.NegativeSoftwareLimit = Angle.FromDegs(settings.Axis.NegativeSoftwareLimitMicrons);

				axis.HasNegativeSoftwareLimit = true;
				axis.PositiveSoftwareLimit = Angle.FromDegs(settings.Axis.PositiveSoftwareLimitMicrons);

				axis.CanHome = false;

				// Focusers work in microns rather than revolutions.
				// To reuse the general angle/counts math, one micron is treated as one
				// degree, so counts per "revolution" is counts per micron * 360.
				axis.MotorCountsPerRev = settings.Axis.CountsPerMicron * 360.0;
			});

			// Records the slot as configured. TeardownFocuser clears the flag again.
			if (axisIndex == AXIS_FOCUSER1)
			{
				this._isFocuser1Configured = true;
			}
			else if (axisIndex == AXIS_FOCUSER2)
			{
				this._isFocuser2Configured = true;
			}
		}

		/// <summary>
		/// Requires an earlier SetupFocuser for the same index, because the tracker slot is filled
		/// there. The settings object stays in _focuserSettings.
		/// </summary>
		public void TeardownFocuser(int axisIndex)
		{
			if (axisIndex != AXIS_FOCUSER1 && axisIndex != AXIS_FOCUSER2)
			{
				throw new InvalidOperationException("Unsupported focuser axis: " + axisIndex);
			}
			this._axisSettingsChangedTracker[axisIndex].Unregister();

			if (axisIndex == AXIS_FOCUSER1)
			{
				this._isFocuser1Configured = false;
			}
			else if (axisIndex == AXIS_FOCUSER2)
			{
				this._isFocuser2Configured = false;
			}
		}

		/// <summary>
		/// Only indices 2 and 4 are accepted. Unlike focusers, rotators get counts per revolution
		/// from the drive during Connect, and the unwinder given here is what Connect uses to fix
		/// up the rotator's absolute position.
		/// </summary>
		public void SetupRotator(int axisIndex, MaestroRotatorSettings settings, AbsoluteEncoderUnwinder unwinder)
		{
			if (axisIndex != AXIS_ROTATOR1 && axisIndex != AXIS_ROTATOR2)
			{
				throw new InvalidOperationException("Unsupported rotator axis: " + axisIndex);
			}

			var axis = this.Axis[axisIndex];
			this._rotatorSettings[axisIndex] = settings;
			this._axisSettingsChangedTracker[axisIndex] = settings.SetAndTrackChanges(() =>
			{
				// Rotator settings are already in degrees, so they convert directly to Angle.
				axis.MaxVelPerSec = Angle.FromDegs(settings.Axis.VelocityDegsPerSec);
				axis.MaxAccPerSecSqr = Angle.FromDegs(settings.Axis.AccelerationDegsPerSecSqr);

				axis.HasPositiveSoftwareLimit = true;
				axis.NegativeSoftwareLimit = Angle.FromDegs(settings.Axis.NegativeSoftwareLimitDegs);

				axis.HasNegativeSoftwareLimit = true;
				axis.PositiveSoftwareLimit = Angle.FromDegs(settings.Axis.PositiveSoftwareLimitDegs);

				axis.CanHome = false;
			});


			// Connect unwinds a rotator only while its configured flag is true and its unwinder
			// has been stored.
			if (axisIndex == AXIS_ROTATOR1)
			{
				this._isRotator1Configured = true;
				this._rotator1EncoderUnwinder = unwinder;
			}
			else if (axisIndex == AXIS_ROTATOR2)
			{
				this._isRotator2Configured = true;
				this._rotator2EncoderUnwinder = unwinder;
			}
		}

		/// <summary>
		/// Clearing the configured flag makes the next Connect skip unwinding this rotator. The
		/// unwinder reference itself is kept.
		/// </summary>
		public void TeardownRotator(int axisIndex)
		{
			if (axisIndex != AXIS_ROTATOR1 && axisIndex != AXIS_ROTATOR2)
			{
				throw new InvalidOperationException("Unsupported rotator axis: " + axisIndex);
			}
			this._axisSettingsChangedTracker[axisIndex].Unregister();

			if (axisIndex == AXIS_ROTATOR1)
			{
				this._isRotator1Configured = false;
			}
			else if (axisIndex == AXIS_ROTATOR2)
			{
				this._isRotator2Configured = false;
			}
		}

		/// <summary>
		/// Runs through the mount settings tracker. Beyond setting axis limits and rates, it sets
		/// PathTimeConstant, which CommLoop may later raise, and creates or updates the azimuth
		/// unwinder.
		/// </summary>
		private void ApplyMountSettings()
		{
			this._log.Info("Applying mount settings");


			var axis0 = this.Axis[0];
			axis0.HasNegativeSoftwareLimit = true;
			axis0.HasPositiveSoftwareLimit = true;
			axis0.NegativeSoftwareLimit = Angle.FromDegs(this._mountSettings.Axis0.NegativeSoftwareLimitDegs);
			axis0.PositiveSoftwareLimit = Angle.FromDegs(this._mountSettings.Axis0.PositiveSoftwareLimitDegs);
			axis0.MaxVelPerSec = Angle.FromDegs(this._mountSettings.Axis0.VelocityDegsPerSec);
			axis0.MaxAccPerSecSqr = Angle.FromDegs(this._mountSettings.Axis0.AccelerationDegsPerSecSqr);

			var axis1 = this.Axis[1];
			axis1.HasNegativeSoftwareLimit = true;
			axis1.HasPositiveSoftwareLimit = true;
			axis1.NegativeSoftwareLimit = Angle.FromDegs(this._mountSettings.Axis1.NegativeSoftwareLimitDegs);
			axis1.PositiveSoftwareLimit = Angle.FromDegs(this._mountSettings.Axis1.PositiveSoftwareLimitDegs);
			// This copies axis 0's values that were assigned just above, so axis 0 must be
			// configured before this point.
			if (this._mountSettings.UseSameAxisMotionSettings)
			{
				axis1.MaxVelPerSec = this.Axis[0].MaxVelPerSec;
				axis1.MaxAccPerSecSqr = this.Axis[0].MaxAccPerSecSqr;
			}
			else
			{
				axis1.MaxVelPerSec = Angle.FromDegs(this._mountSettings.Axis1.VelocityDegsPerSec);
				axis1.MaxAccPerSecSqr = Angle.FromDegs(this._mountSettings.Axis1.AccelerationDegsPerSecSqr);
			}

			// One time constant, taken from axis 0, is used for all target-following planning in
			// GetMovingTargetParams.
			this.PathTimeConstant = this._mountSettings.Axis0.ApproachTimeConstantSeconds.Value;

			// The unwinder is created once and then kept. Later settings changes reapply to the
			// same instance.
			if (this._azimuthEncoderUnwinder == null)
			{
				this._azimuthEncoderUnwinder = new AbsoluteEncoderUnwinder();
			}
			this._mountSettings.UnwinderSettings.ApplyToUnwinder(this._azimuthEncoderUnwinder);
		}

		/// <summary>
		/// The drive reports limits in counts, and MotorCountsToAngle needs MotorCountsPerRev. For
		/// this reason Connect calls this only after PopulateCountsPerRev.
		/// </summary>
		private void ReadPositionLimits(int axisIndex)
		{
			var posLimitCounts = this._maestro.Axis[axisIndex].GetPositiveLimit();
			var negLimitCounts = this._maestro.Axis[axisIndex].GetNegativeLimit();

			this._log.Info($"Read position limits for axis {axisIndex}: negative = {negLimitCounts} counts, positive = {posLimitCounts} counts");

			this.Axis[axisIndex].HasPositiveControllerLimit = true;
			this.Axis[axisIndex].PositiveControllerLimit = this.Axis[axisIndex].MotorCountsToAngle(posLimitCounts);

			this.Axis[axisIndex].HasNegativeControllerLimit = true;
			this.Axis[axisIndex].NegativeControllerLimit = this.Axis[axisIndex].MotorCountsToAngle(negLimitCounts);
		}

		/// <summary>
		/// Returns at once if already connected. On any failure it disconnects and reports through
		/// OnExceptionOccurred instead of throwing to the caller.
		/// </summary>
		public override void Connect()
		{
			if (this.IsConnected)
			{
				return;
			}

			this.ResetState();
			// A new session needs a fresh aux counter setup and a new time anchor.
			this.ResetAuxTimeSync();

			// Clears pending requests on every axis so nothing from a previous session runs on
			// connect.
			foreach (var axis in this.Axis.All)
			{
				axis.ClearAllCommands();
			}

			try
			{
				_maestro.Connect(_controllerSettings.IPAddress);

				// An axis exists only if the controller returned a non-null drive axis at that
				// index. Missing axes get Exists = false and no homing adapter.
				for (int i = 0; i < this.Axis.Length; i++)
				{
					if (_maestro.Axis.Length > i && _maestro.Axis[i] != null)
					{
						this.Axis[i].Exists = true;

						var adapter = new MaestroFindHomeAxisAdapter(_maestro.Axis[i]);
						// The loop variable is copied so that each lambda keeps its own axis index
						// rather than sharing one variable.
						int axisIndex = i;
						// Limit changes seen during homing are converted from counts and written
						// into the axis's controller limits.
						adapter.NegativeLimitChanged += (double newLimitCounts) =>
						{
							this.Axis[axisIndex].NegativeControllerLimit = this.Axis[axisIndex].MotorCountsToAngle(newLimitCounts);
						};
						adapter.PositiveLimitChanged += (double newLimitCounts) =>
						{
							this.Axis[axisIndex].PositiveControllerLimit = this.Axis[axisIndex].MotorCountsToAngle(newLimitCounts);
						};
						this._findHomeAxisAdapter[i] = adapter;
					}
					else
					{
						this.Axis[i].Exists = false;
						this._findHomeAxisAdapter[i] = null;
					}
				}

				// Order matters here. The mode switch must succeed first, counts per revolution
				// must be known before limits and unwinding convert counts to angles, and limits
				// are read only for existing axes.
				this.EnableOperationalMode();
				this.PopulateCountsPerRev();

				// Controller limits are converted from counts, so read them once counts per rev is known.
				for (int i = 0; i < this.Axis.Length; i++)
				{
					if (this.Axis[i].Exists)
					{
						this.ReadPositionLimits(i);
					}
				}

				// Set the azimuth wrap minimum to -180
				App.MountManager.AzmWrapMinLimit = Angle.FromDegs(-180.0);

				// Uses _azimuthEncoderUnwinder, which exists only if mount settings were applied
				// before Connect.
				if (this._unwindAzimuthAbsoluteEncoder)
				{
					this.UnwindAbsoluteEncoderIfNeeded(0, this._azimuthEncoderUnwinder);
				}

				if (this._isRotator1Configured && this._unwindRotator1AbsoluteEncoder)
				{
					this.UnwindAbsoluteEncoderIfNeeded(AXIS_ROTATOR1, this._rotator1EncoderUnwinder);
					this.Axis[AXIS_ROTATOR1].IsPositionInitialized = true; // we're now synthesizing the rotator position, so declare it to be initialized
				}

				if (this._isRotator2Configured && this._unwindRotator2AbsoluteEncoder)
				{
					this.UnwindAbsoluteEncoderIfNeeded(AXIS_ROTATOR2, this._rotator2EncoderUnwinder);
					this.Axis[AXIS_ROTATOR2].IsPositionInitialized = true; // we're now synthesizing the rotator position, so declare it to be initialized
				}

				// Opens the CSV before the loop starts, so the first loop iteration already writes
				// a row.
				if (this._controllerSettings.LogAllStatus)
				{
					this.CreateMaestroLog();
				}

				// Startup tasks run after the loop starts, so enable requests made there are
				// handled by the running loop.
				this.StartCommLoop();
				this.HandleStartupTasks();
			}
			catch (Exception ex)
			{
				// Tears down any partial connection, including the log, before the error is
				// reported.
				this.Disconnect();
				this.OnExceptionOccurred(ex);
			}
		}

		/// <summary>
		/// Switches mode only if needed. It then polls every 10 ms and throws after 10 seconds,
		/// which Connect's catch turns into a disconnect.
		/// </summary>
		private void EnableOperationalMode()
		{
			// If we need to enable Operational Mode on the controller, do it now.
			// Wait until the switch has completed.

			if (this._maestro.GetOperationMode() == OperationMode.OperationalMode)
			{
				return;
			}

			this._log.Info("Enabling operational mode on motion controller");
			Notification.Info("Enabling operational mode on motion controller, please wait...");

			this._maestro.EnableOperationalMode();

			var sw = Stopwatch.StartNew();
			while (this._maestro.GetOperationMode() != OperationMode.OperationalMode)
			{
				if (sw.ElapsedMilliseconds > 10000)
				{
					throw new Exception("Timed out waiting for Maestro motion controller to switch to Operational mode");
				}
				System.Threading.Thread.Sleep(10);
			}

			this._log.Info($"Operational mode enabled after {sw.ElapsedMilliseconds} msec");
			Notification.Info($"Operational mode enabled after {sw.ElapsedMilliseconds} msec");
		}

		/// <summary>
		/// Iterates over the controller's reported axes and skips null slots. For each existing
		/// axis it sets counts per revolution (except for focusers) and reads the continuous
		/// current used for torque-to-amps conversion.
		/// </summary>
		private void PopulateCountsPerRev()
		{
			for (int axisIndex = 0; axisIndex < _maestro.Axis.Length; axisIndex++)
			{
				var maestroAxis = _maestro.Axis[axisIndex];
				if (maestroAxis == null)
				{
					continue;
				}

				// Focuser counts per rev come from the counts-per-micron setting,
				// so they are not read from the drive.
				if (axisIndex == AXIS_FOCUSER1 || axisIndex == AXIS_FOCUSER2)
				{
					// Divides back by 360 to log counts per micron. For example, a stored value of
					// 720 is logged as 2.
					this._log.Info($"Axis{axisIndex} focuser counts per micron: {this.Axis[axisIndex].MotorCountsPerRev / 360.0}");
				}
				else
				{
					// Mount axes and rotators take this value from the drive. It overwrites
					// anything set earlier for the axis.
					this.Axis[axisIndex].MotorCountsPerRev = maestroAxis.GetCountsPerRev();
					this._log.Info($"Axis{axisIndex} counts per rev: {this.Axis[axisIndex].MotorCountsPerRev}");
				}

				// Read for focusers as well, since UpdateStatus converts torque for every axis.
				this._continuousCurrentAmps[axisIndex] = maestroAxis.GetContinuousCurrentAmps();
				this._log.Info($"Axis{axisIndex} continuous current: {this._continuousCurrentAmps[axisIndex]} amps");

			}
			
		}

		/// <summary>
		/// Anything we need to do automatically after a connection has been made to the mount.
		/// </summary>
		private void HandleStartupTasks()
		{
			// ------------------------------------------------------------
			// Handle Auto-Enabling the motors if requested in settings

			if (this._mountSettings.AutoEnableMotorsOnConnect)
			{
				// Both mount axes share one try block, so if the azimuth enable throws, the
				// altitude enable is skipped.
				this._log.Info("Auto-enabling motors");
				try
				{
					this.Axis[AXIS_AZIMUTH].Enable();
					this.Axis[AXIS_ALTITUDE].Enable();
				}
				catch (Exception ex)
				{
					Notification.Warning("Error auto-enabling mount motors: " + ex.Message);
				}
			}

			// A focuser or rotator that was never set up has a null settings slot, so the
			// null-conditional yields false. Each axis has its own try block, so one failure does
			// not block the others.
			if (this._focuserSettings[AXIS_FOCUSER1]?.AutoEnableMotorsOnConnect.Value ?? false)
			{
				this._log.Info("Auto-enabling focuser1 motor");
				try
				{
					this.Axis[AXIS_FOCUSER1].Enable();
				}
				catch (Exception ex)
				{
					Notification.Warning("Error auto-enabling focuser1 motor: " + ex.Message);
				}
			}

			if (this._focuserSettings[AXIS_FOCUSER2]?.AutoEnableMotorsOnConnect.Value ?? false)
			{
				this._log.Info("Auto-enabling focuser2 motor");
				try
				{
					this.Axis[AXIS_FOCUSER2].Enable();
				}
				catch (Exception ex)
				{
					Notification.Warning("Error auto-enabling focuser2 motor: " + ex.Message);
				}
			}

			if (this._rotatorSettings[AXIS_ROTATOR1]?.AutoEnableMotorsOnConnect.Value ?? false)
			{
				this._log.Info("Auto-enabling rotator1 motor");
				try
				{
					this.Axis[AXIS_ROTATOR1].Enable();
				}
				catch (Exception ex)
				{
					Notification.Warning("Error auto-enabling rotator1 motor: " + ex.Message);
				}
			}

			if (this._rotatorSettings[AXIS_ROTATOR2]?.AutoEnableMotorsOnConnect.Value ?? false)
			{
				this._log.Info("Auto-enabling rotator2 motor");
				try
				{
					this.Axis[AXIS_ROTATOR2].Enable();
				}
				catch (Exception ex)
				{
					Notification.Warning("Error auto-enabling rotator2 motor: " + ex.Message);
				}
			}

		}

		/// <summary>
		/// Waits at most 20 × 100 ms, or 2 seconds, for the comm loop to report it has ended. It
		/// then closes the log and the client whether or not the loop stopped.
		/// </summary>
		public override void Disconnect()
		{
			if (this.IsConnected)
			{
				this._terminateRequested = true;
				for (int i = 0; i < 20; ++i)
				{
					if (this._terminated)
					{
						break;
					}
					Thread.Sleep(100);
				}
			}

			// The log is closed after the wait, so a loop that has already stopped is no longer
			// writing to it.
			this.CloseMaestroLog();

			_maestro.Disconnect();
		}

		/// <summary>
		/// Sends a command upon the next iteration of the real-time loop
		/// in the communication thread.
		/// </summary>
		/// <param name="command"></param>
		public void EnqueueCommand(Action command)
		{
			// Takes the same lock the comm loop holds while it removes and runs a command, so this
			// can block for the duration of that command.
			lock (this._commandQueueLock)
			{
				this._commandQueue.Enqueue(command);
			}
		}

		public void StartMaestroLog(string description = null)
		{
			// Does not open the file here. The queued action sets request flags, and the loop
			// opens the file at the end of the iteration that ran the action.
			this.EnqueueCommand(() =>
			{
				this._newMaestroLogRequested = true;
				this._newMaestroLogDescription = description;
			});
		}

		public void StopMaestroLog()
		{
			// Same deferral as StartMaestroLog. The file is closed only after that iteration's row
			// is complete.
			this.EnqueueCommand(() =>
			{
				this._stopMaestroLogRequested = true;
			});
		}
		/// <summary>
		/// The file name is "MaestroData_", the local time to the second, an optional description
		/// after a space, and ".csv". The file goes in the configured status log directory.
		/// </summary>
		private void CreateMaestroLog(string description = null)
		{
			// On reconnect, it is possible that a log is already open.
			// In that case we nuke it and create a fresh one.
			this.CloseMaestroLog();

			// Here we need to open the log file.
			// We can only have one open at a time!

			string filename = "MaestroData_" + DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss");
			// The description is appended as given, so characters that are not valid in a file
			// name make the open fail into the catch below.
			if (description != null)
			{
				filename += " " + description;
			}
			filename += ".csv";

			string csvPath = Path.Combine(this._controllerSettings.StatusLogDirectory, filename);

			try
			{
				PathUtil.EnsureDirectoryExistsForFile(csvPath);
				// Appends to the file if one with the same name already exists, and writes a fresh
				// header after the existing content.
				this._dataLogger = File.AppendText(csvPath);
				this.WriteDataLogHeader();
			}
			catch (Exception ex)
			{
				Notification.Warning("Error opening Maestro log '" + csvPath + "': " + ex.Message);
				// If opening or writing the header fails, any writer that was opened is closed, so
				// logging stays off and the Log* helpers do nothing.
				this._dataLogger?.Close();
				this._dataLogger = null;
			}
		}

		/// <summary>
		/// Errors from Close are ignored, and the writer is cleared in every case so a new log can
		/// be opened later.
		/// </summary>
		private void CloseMaestroLog()
		{
			if (this._dataLogger != null)
			{
				try
				{
					this._dataLogger.Close();
				}
				catch {  }
				this._dataLogger = null;
			}
		}

		private bool IsWritingMaestroLog
		{
			get
			{
				return this._dataLogger != null;
			}
		}

		/// <summary>
		/// Column order must match the LogPartialValues calls in CommLoop: round trip, then 10
		/// columns per mount axis, then 3 goto columns per mount axis, then loop time. That is 1 +
		/// 20 + 6 + 1 = 28 columns, each followed by ", ".
		/// </summary>
		private void WriteDataLogHeader()
		{
			this._dataLogger.Write("# UpdateStatus round trip (msec), ");
			for (int axisIndex = 0; axisIndex < 2; axisIndex++)
			{
				this._dataLogger.Write($"Axis{axisIndex} UTC timestamp, ");
				this._dataLogger.Write($"Axis{axisIndex} Position (degs), ");
				this._dataLogger.Write($"Axis{axisIndex} Position setpoint (degs), ");
				this._dataLogger.Write($"Axis{axisIndex} Following Error (arcsec), ");
				this._dataLogger.Write($"Axis{axisIndex} Setpoint generator velocity (degs/sec), ");
				this._dataLogger.Write($"Axis{axisIndex} Motor velocity (degs/sec), ");
				this._dataLogger.Write($"Axis{axisIndex} Dist to target (arcsec), ");
				this._dataLogger.Write($"Axis{axisIndex} Target position (degs), ");
				this._dataLogger.Write($"Axis{axisIndex} Target velocity (degs), ");
				this._dataLogger.Write($"Axis{axisIndex} Motor current (amps), ");
			}

			for (int axisIndex = 0; axisIndex < 2; axisIndex++)
			{
				this._dataLogger.Write($"Axis{axisIndex} GotoTarget (degs), ");
				this._dataLogger.Write($"Axis{axisIndex} Goto Vel (degs/sec), ");
				this._dataLogger.Write($"Axis{axisIndex} Goto Accel (degs/sec2), ");
			}

			this._dataLogger.Write("Comm loop time (msec), ");
			this._dataLogger.WriteLine();
			// Flushes so the header is on disk even before any data row is written.
			this._dataLogger.Flush();
		}

		// Client-side counter and timestamp to anchor the Aux counter
		private DateTime _refAuxTimeUtc = DateTime.MinValue;
		/// <summary>
		/// The aux count recorded at _refAuxTimeUtc. Elapsed time is measured from this count.
		/// </summary>
		private double _refAuxCounts = 0.0;
		/// <summary>
		/// Set once the comm loop has configured the aux counters. ResetAuxTimeSync clears it so
		/// they are configured again.
		/// </summary>
		private bool _isAuxCounterRunning = false;

		/// <summary>
		/// Sets the anchor that UpdateStatus uses to turn later aux counts into UTC times.
		/// </summary>
		private void SyncAuxTime(DateTime utc, double auxCountsAtUtc)
		{
			this._refAuxTimeUtc = utc;
			this._refAuxCounts = auxCountsAtUtc;
		}
		/// <summary>
		/// DateTime.MinValue is the "not anchored" marker.
		/// </summary>
		private bool IsAuxTimeSynced
		{
			get { return this._refAuxTimeUtc != DateTime.MinValue; }
		}

		/// <summary>
		/// Forces both a new aux counter setup and a new anchor. Connect calls this on every
		/// connect.
		/// </summary>
		public void ResetAuxTimeSync()
		{
			this._refAuxTimeUtc = DateTime.MinValue;
			this._isAuxCounterRunning = false;
		}

		/// <summary>
		/// Polls the Maestro for its status. Updates motion controller state.
		/// Updates the status log if requested. 
		/// </summary>
		/// <returns></returns>
		private MaestroStatus UpdateStatus()
		{
			// Every call overwrites _lastMaestroStatus and all axis readings. The comm loop may
			// call this several times per iteration, and HandleIncomingCommands also calls it.
			MaestroStatus status = _maestro.GetBulkStatusByAxisIndex(null);
			_lastMaestroStatus = status;

			// The PC receive time is used unless a valid aux-based time replaces it below.
			DateTime timeReceivedUtc = status.UtcTimeReceived; // fallback if Aux timestamping is not available


			// Try using the Aux clock for the timestamp if available
			if (UseAuxTimestampIfAvailable)
			{
				// A zero aux value, or counters not yet started by the loop, leaves the receive
				// time in place.
				if (status.Axis[0].AuxPositionValue != 0 && this._isAuxCounterRunning)
				{
					if (!IsAuxTimeSynced)
					{
						// The anchor is set only from a reply with a round trip under 3 ms, so the
						// receive time is close to when the sample was taken.
						if (status.RoundTripTimeMsec < 3.0)
						{
							this._log.Info("Using aux clock for timestamping");
							this.SyncAuxTime(status.UtcTimeReceived, status.Axis[0].AuxPositionValue);
							this._log.Info($"At UTC {this._refAuxTimeUtc.ToString("yyyy-MM-dd HH:mm:ss.fff")}, auxclock = {this._refAuxCounts}");
						}
					}
					if (IsAuxTimeSynced)
					{
						double HZ = 1000000.0;
						// The counter runs at 1 MHz, as set up in CommLoop. For example, an anchor
						// count of 5,000,000 and a current count of 7,500,000 give 2.5 seconds
						// after the anchor time.
						double secondsSinceRef = (status.Axis[0].AuxPositionValue - this._refAuxCounts) / HZ;

						DateTime dtFromAuxClock = this._refAuxTimeUtc + TimeSpan.FromSeconds(secondsSinceRef);
						TimeSpan dtError = dtFromAuxClock - status.UtcTimeReceived;

						// If the aux-derived time and the receive time differ by more than one
						// second, aux timestamping is turned off. This sample still uses the aux
						// time.
						if (Math.Abs(dtError.TotalSeconds) > 1.0)
						{
							this.UseAuxTimestampIfAvailable = false;
							Notification.Warning($"Disabling aux timestamps - PC clock and aux timestamp are out of sync by {dtError.TotalSeconds.ToString("0.0000")} seconds");
						}

						timeReceivedUtc = dtFromAuxClock;
					}
				}
			}


			// ------------------------------------------------------------
			// Update axis states
			for (int axisIndex = 0; axisIndex < status.Axis.Length; ++axisIndex)
			{
				var axis = this.Axis[axisIndex];
				var axisStatus = status.Axis[axisIndex];
				// Skips axes with no status slot, and leaves their previous readings unchanged.
				if (axisStatus == null)
				{
					continue;
				}

				// Passes the status to the homing adapter so it can track homing progress and
				// raise limit-change events.
				this._findHomeAxisAdapter[axisIndex]?.AxisStatusReceived(axisStatus);
				axis.IsEnergized = axisStatus.IsMotorEnabled;
				if (axisStatus.HasError)
				{
					// Uses the emergency code description when one is present, and a generic
					// message otherwise.
					if (axisStatus.LastEmergencyCode != 0)
					{
						axis.ErrorDescription = axisStatus.EmergencyCodeDescription;
					}
					else
					{
						axis.ErrorDescription = "Status word fault bit set, emergency code not provided";
					}
					axis.HasError = true;
				}
				else
				{
					axis.HasError = false;
				}
				// A disable counts as finished once the motor is seen de-energized. From then on
				// the idle branch may send Stop again.
				if (!axis.IsEnergized)
				{
					_axisDisableInProgress[axisIndex] = false;
				}

				axis.MotorCountsRaw = axisStatus.PosCounts;
				axis.MotorServoFollowingErrorCounts_TargetMinusActual = axisStatus.FollowingErrorCounts;
				axis.SetpointGeneratorVelocityPerSec = this.Axis[axisIndex].MotorCountsToAngle(axisStatus.TargetVelCountsPerSec);
				axis.CurrentAmps = MaestroClient.RawTorqueToCurrentAmps(
					_continuousCurrentAmps[axisIndex],
					axisStatus.RawTorque
				);

				// Position comes from raw counts through counts per revolution. StdPosition is the
				// same value, stamped with either the aux time or the receive time.
				axis.MotorPosition = axis.MotorCountsToAngle(axis.MotorCountsRaw);
				axis.StdPosition = axis.MotorPosition;
				axis.PositionTimestampUtc = timeReceivedUtc;

				axis.EstimatedMotorVelocityPerSec = axis.MotorCountsToAngle(axisStatus.VelCountsPerSec);
			}

			// ------------------------------------------------------------
			// Update target tracking info

			int numAxesToCheck = 2;

			// Only mount axes 0 and 1 are compared with the target. The distance uses the target
			// at the sample time, while TargetPositionNow uses the current clock.
			if (this.IsFollowingTarget)
			{
				for (int axisIndex = 0; axisIndex < numAxesToCheck; ++axisIndex)
				{
					this.Axis[axisIndex].DistToTarget = (this.Axis[axisIndex].StdPosition - this.CurrentTarget.AxisPosAtTime(axisIndex, timeReceivedUtc));
					this.Axis[axisIndex].TargetPositionNow = this.CurrentTarget.AxisPosAtTime(axisIndex, DateTime.UtcNow);
					this.Axis[axisIndex].TargetVelocityNow = this.CurrentTarget.AxisRatePerSec[axisIndex];
				}
			}
			else
			{
				for (int axisIndex = 0; axisIndex < numAxesToCheck; ++axisIndex)
				{
					this.Axis[axisIndex].DistToTarget = Angle.Zero;
					this.Axis[axisIndex].TargetPositionNow = Angle.Zero;
					this.Axis[axisIndex].TargetVelocityNow = Angle.Zero;
				}
			}

			// ------------------------------------------------------------
			// Update Azimuth Unwinder sensor state check

			if (_mountSettings.UnwinderSettings.MonitorSensors)
			{
				// Checks the azimuth region sensors on every status update while monitoring is
				// enabled.
				this.CheckAxis0UnwinderState(status);
			}

			return status;
		}

		/// <summary>
		/// Writes each value followed by ", " without ending the line. Doubles use
		/// ToStringInvariant, DateTimes use a microsecond format, and anything else uses ToString.
		/// </summary>
		private void LogPartialValues(params object[] values)
		{
			if (this._dataLogger == null)
			{
				return;
			}


			foreach (var value in values)
			{
				string str;
				if (value is double)
				{
					double dval = (double)value;
					str = dval.ToStringInvariant();
				}
				else if (value is DateTime)
				{
					DateTime dt = (DateTime)value;
					str = dt.ToString("yyyy-MM-dd HH:mm:ss.ffffff");
				}
				else
				{
					str = value.ToString();
				}
				this._dataLogger.Write(str + ", ");
			}
		}

		/// <summary>
		/// Writes the given values and then ends the CSV row. CommLoop calls it with an empty array
		/// to close each row.
		/// </summary>
		private void LogValues(params object[] values)
		{
			if (this._dataLogger == null)
			{
				return;
			}

			this.LogPartialValues(values);
			this._dataLogger.WriteLine();

		}


		/// <summary>
		/// Used at connect time. It reads the raw absolute position and the two region sensor
		/// inputs, asks the unwinder how many whole turns are off, and if nonzero shifts the
		/// drive's position by that many turns.
		/// </summary>
		private void UnwindAbsoluteEncoderIfNeeded(int axisIndex, AbsoluteEncoderUnwinder unwinder)
		{
			this._log.Info($"Unwinding encoder for axis {axisIndex}");

			MaestroAxis maestroAxis = this._maestro.Axis[axisIndex];
			MotionControllerAxis motorAxis = this.Axis[axisIndex];

			// Make sure the drive's absolute encoder type is one we can unwind.
			var absEncType = maestroAxis.GetElmoInt("CA[41]");
			// Only the VelriNor absolute encoder type is handled. Any other type returns without
			// unwinding; the position is left as the drive reports it.
			if (absEncType != (int)AbsoluteEncoderType.VelriNor)
			{
				// Returns without unwinding for any other encoder type. The position stays as the
				// drive reports it.
				Notification.Error($"Axis {axisIndex}: Cannot unwind absolute encoder for encoder type {absEncType}");
				return;
			}

			// Now get the absolute position and the states of the sensor inputs.
			MaestroStatus status = this._maestro.GetBulkStatusByAxisIndex(null);
			MaestroAxisStatus axisStatus = status.Axis[axisIndex];
			int posCounts = axisStatus.PosCounts;
			// Needs MotorCountsPerRev, so this must run after PopulateCountsPerRev.
			double posDegs = motorAxis.MotorCountsToAngle(posCounts).Degs;
			// Input1 is the CCW region sensor and Input2 the CW sensor.
			bool ccwLimitDetected = axisStatus.Input1;
			bool cwLimitDetected = axisStatus.Input2;

			// Unwind
			AbsoluteEncoderUnwinderResult result = unwinder.Unwind(posDegs, ccwLimitDetected, cwLimitDetected);
			this._log.Info(result.ToString());
			// Leaves the drive position unchanged and reports the failed constraint.
			if (result.HasError)
			{
				Notification.Error($"Unable to initialize absolute encoder for axis {axisIndex}: {result.FailedConstraintInfo}. THIS AXIS MAY NOT BE SAFE TO OPERATE!");
				return;
			}

			// Zero turns means the reported position is already in the right region, so nothing is
			// written to the drive.
			if (result.NumRevsToUnwind != 0)
			{
				// Unwind necessary: shift the drive's position by whole turns of the axis,
				// as chosen by the unwind constraints, using the drive's homing registers.

				maestroAxis.GetElmoInt("HM[3]=0");
				// These register writes are done through GetElmoInt, with the command text sent as
				// the query.
				maestroAxis.GetElmoInt("HM[4]=0");
				maestroAxis.GetElmoInt("HM[5]=0");

				// Read the position again before applying the offset.
				status = this._maestro.GetBulkStatusByAxisIndex(null);
				// Takes a fresh reading so the offset is applied to the latest position rather
				// than the one read for the unwinder.
				axisStatus = status.Axis[axisIndex];
				posCounts = axisStatus.PosCounts;

				// For example, with 1,000,000 counts per revolution, a position of 250,000 and
				// NumRevsToUnwind of -1 give -750,000 counts.
				int regionedPosCounts = MathUtil.RoundInt(posCounts + result.NumRevsToUnwind * motorAxis.MotorCountsPerRev);

				maestroAxis.GetElmoInt($"HM[2]={regionedPosCounts}");
				maestroAxis.GetElmoInt("HM[1]=1");

				// Reads the resulting position back so the log can report how far it differs from
				// the position read before the shift.
				int actualRegionedPositionCounts = maestroAxis.GetElmoInt("HM[7]");

				int posDeltaCounts = posCounts - actualRegionedPositionCounts;
				Angle devArcSec = motorAxis.MotorCountsToAngle(posDeltaCounts);

				// The logged shift in degrees is NumRevsToUnwind × 360. For example, -1 turn is
				// logged as -360.
				this._log.Info($"Unwound azimuth {result.NumRevsToUnwind * 360} degs from {posCounts} to {regionedPosCounts} counts. Possible loss of {posDeltaCounts} counts ({devArcSec.TotalArcsec} arcsec)");
			}
		}

		/// <summary>
		/// Runs until _terminateRequested is set. Any exception ends the loop, disconnects and
		/// reports the error. Each pass follows a fixed order: status, axis requests, CSV values,
		/// mount motion, one queued command, axis scripts, timing, and then log open or close.
		/// </summary>
		protected override void CommLoop()
		{
			this._terminateRequested = false;
			this._terminated = false;
			try
			{
				// Restarted at the end of each pass, so it times one full iteration.
				var commLoopTime = Stopwatch.StartNew();

				#region Benchmarking code hooks

				StringBuilder benchmarkStr = null;
				// Adds a timestamped marker to this iteration's benchmark text, which is rebuilt
				// at the start of every pass.
				void MarkTime(string mark = "")
				{
					benchmarkStr.AppendLine($"{commLoopTime.Elapsed.TotalMilliseconds:0.0}: {mark}");
				}

				#endregion

				while (!this._terminateRequested)
				{
					benchmarkStr = new StringBuilder();
					MarkTime("Begin");

					// ------------------------------------------------------------
					// If we're not running the aux counter, tell the Elmo to start running the aux counter
					if (this.UseAuxTimestampIfAvailable && !this._isAuxCounterRunning)
					{
						// Starts both mount axes' aux counters at 1,000,000 once per session.
						// After that, _isAuxCounterRunning lets UpdateStatus use them.
						this._log.Info("Starting aux counter on axis 0");
						this._maestro.Axis[0].SetupAuxPositionCounter(1000000);
						this._log.Info("Starting aux counter on axis 1");
						this._maestro.Axis[1].SetupAuxPositionCounter(1000000);
						this._isAuxCounterRunning = true;
					}


					// ------------------------------------------------------------
					// Get a batch status from the Maestro - i.e. a status update

					MaestroStatus status = null;

					var sw = new Stopwatch();
					// The "i < 1" term guarantees at least one status fetch even when
					// NumAttemptsToGetFastRoundTrip is 0 or negative, so status is never null
					// below. With the default of 5, it fetches up to 5 times and stops at the
					// first reply under 3 ms.
					for (int i = 0; i < this.NumAttemptsToGetFastRoundTrip || i < 1; i++)
					{
						sw = Stopwatch.StartNew();
						status = this.UpdateStatus();
						sw.Stop();

						// ElapsedMilliseconds is a whole number, so this accepts replies that took
						// less than 3 full milliseconds.
						if (sw.ElapsedMilliseconds < 3)
						{
							// fast response - accept it and move on!
							break;
						}

						// Slow round trip - Ethernet interface probably blocked momentarily -
						// so let's try asking for another update and see what happens
						this._log.Debug($"Attempt {i + 1}/{this.NumAttemptsToGetFastRoundTrip}: Slow Maestro round-trip ({sw.ElapsedMilliseconds:0.0} ms).");
					}
					// The first CSV column is the round trip of the last attempt only.
					LogPartialValues(sw.Elapsed.TotalMilliseconds);

					MarkTime("Status updated");

					// ------------------------------------------------------------
					// Handle incoming commands

					this.HandleIncomingCommands();

					MarkTime("Handled incoming commands");

					// ------------------------------------------------------------
					// Log All Status if enabled


					int numAxes = 2;
					// Logs 10 columns per mount axis in header order. The setpoint column comes
					// from the status's target counts.
					for (int i = 0; i < numAxes; ++i)
					{
						this.LogPartialValues(
							this.Axis[i].PositionTimestampUtc,
							this.Axis[i].MotorPosition.Degs,
							this.Axis[i].MotorCountsToAngle(status.Axis[i].TargetPosCounts).Degs,
							this.Axis[i].MotorServoFollowingError_TargetMinusActual.TotalArcsec,
							this.Axis[i].SetpointGeneratorVelocityPerSec.Degs,
							this.Axis[i].EstimatedMotorVelocityPerSec.Degs,
							this.Axis[i].DistToTarget.TotalArcsec,
							this.Axis[i].TargetPositionNow.Degs,
							this.Axis[i].TargetVelocityNow.Degs,
							this.Axis[i].CurrentAmps
						);
					}


					MarkTime("Values logged");

					// ------------------------------------------------------------
					// Handle target following movement if it is active and within a valid time window

					var isFollowingTarget = false;
					// Following runs only while a target is active and inside its time window.
					// Otherwise the mount falls through to jogging or stopping.
					if (this.IsFollowingTarget && this.CurrentTarget.IsWithinTimeWindow)
					{
						for (int axisIndex = 0; axisIndex < numAxes; ++axisIndex)
						{
							int goto_targetPositionTicks, goto_Vel, goto_Accel;
							// The out arguments come back as acceleration, unsigned speed and stop
							// position, in that order.
							this.GetMovingTargetParams(axisIndex, out goto_Accel, out goto_Vel, out goto_targetPositionTicks);

							// Execute the goto with the computed target, velocity and acceleration.
							MaestroAxis maestroAxis = this._maestro.Axis[axisIndex];
							double regionMax = 1e14;
							// The speed is unsigned. The direction is implied by the target
							// position, which GetMovingTargetParams sets.
							maestroAxis.Goto(goto_targetPositionTicks, goto_Vel, goto_Accel, regionMax);

							var absTgt = this.Axis[axisIndex].MotorCountsToAngle(goto_targetPositionTicks);
							var v = this.Axis[axisIndex].MotorCountsToAngle(goto_Vel);
							var a = this.Axis[axisIndex].MotorCountsToAngle(goto_Accel);

							// Fills the three goto columns for this axis.
							this.LogPartialValues(absTgt.Degs, v.Degs, a.Degs);

							isFollowingTarget = true;
						}
					}
					else if (this.Axis[0].Jogging || this.Axis[1].Jogging)
					{
						for (int axisIndex = 0; axisIndex < 2; ++axisIndex)
						{
							var axis = this.Axis[axisIndex];
							// De-energized axes are skipped, so no goto is sent to a disabled
							// motor.
							if (!axis.IsEnergized)
							{
								continue;
							}

							// Jog toward the software limit in the direction of travel,
							// and don't move at all once beyond it.
							double velCounts = axis.AngleToMotorCounts(axis.JogRatePerSec);
							int targetCounts;
							// For a negative rate, the speed is made positive and the target
							// becomes the negative software limit. Speed is zeroed once the axis
							// is already past that limit, so the goto cannot push it further.
							if (velCounts < 0.0)
							{
								velCounts = -velCounts;
								targetCounts = axis.AngleToIntMotorCounts(axis.NegativeSoftwareLimit);
								if (axis.MotorPosition < axis.NegativeSoftwareLimit)
								{
									velCounts = 0.0;
								}
							}
							else
							{
								targetCounts = axis.AngleToIntMotorCounts(axis.PositiveSoftwareLimit);
								if (axis.MotorPosition > axis.PositiveSoftwareLimit)
								{
									velCounts = 0.0;
								}
							}

							// The -1.0 values are passed for acceleration and the fourth argument
							// in place of computed values.
							this._maestro.Axis[axisIndex].Goto(targetCounts, velCounts, -1.0, -1.0);
						}
					}
					else
					{
						for (int axisIndex = 0; axisIndex < 2; ++axisIndex)
						{
							// Stop is sent every idle iteration to each energized mount axis,
							// except while its disable is still in progress.
							if (this.Axis[axisIndex].IsEnergized && !this._axisDisableInProgress[axisIndex])
							{
								MarkTime($"Stopping axis{axisIndex}");
								this._maestro.Axis[axisIndex].Stop();
								MarkTime("Stop finished");
							}
							// Records zero commanded velocity for both mount axes, energized or
							// not.
							this.Axis[axisIndex].VelocityPerSecSentToDrive = Angle.Zero;
						}
					}


					MarkTime("Motion handling done");

					// ------------------------------------------------------------
					// Handle queued commands from the UI or web interface thread

					lock (this._commandQueueLock)
					{
						// Only one queued command runs per iteration, so a burst of N commands
						// takes N iterations. It runs while holding the lock, so EnqueueCommand
						// waits meanwhile.
						if (this._commandQueue.Count > 0)
						{
							Action queuedCommand = this._commandQueue.Dequeue();
							queuedCommand.Invoke();
						}
					}

					MarkTime("Command queue finished");

					// ------------------------------------------------------------
					// Handle in-progress axis motion scripts (goto, jog, stop, find home)

					for (int iAxis = 0; iAxis < this._axisMotionHandler.Length; ++iAxis)
					{
						var handler = this._axisMotionHandler[iAxis];
						// Empty slots and None handlers are skipped.
						if (handler == null || handler.IsNone)
						{
							continue;
						}
						try
						{
							// A script that throws is replaced with None and reported, so one
							// failing script does not end the loop.
							handler.Step();
						}
						catch (Exception ex)
						{
							this._axisMotionHandler[iAxis] = AxisMotionHandler.None();
							Notification.Error($"Error moving axis {iAxis}: {ex.Message}");
						}
					}

					MarkTime("Axis motion handlers finished");

					// ------------------------------------------------------------
					// Log timing

					this.CommLoopTimeMsec = commLoopTime.Elapsed.TotalMilliseconds;
					// Loop time statistics feed the path time constant check and the published
					// mean, standard deviation and sample count.
					this.CommLoopMsecStats.Add(this.CommLoopTimeMsec);

					if (!isFollowingTarget)
					{
						// When not following, six zeros fill the goto columns so each row keeps
						// all 28 columns.
						LogPartialValues(0, 0);
						LogPartialValues(0, 0);
						LogPartialValues(0, 0);
					}

					LogPartialValues(this.CommLoopTimeMsec);
					// Writes the loop time column and ends the row.
					LogValues(Array.Empty<object>());

					MarkTime("Final values logged");

					// Request to stop or start the Maestro log?
					if (this._newMaestroLogRequested)
					{
						// Happens after the row is finished, so the new file starts cleanly at its
						// header.
						this.CreateMaestroLog(this._newMaestroLogDescription);
						this._newMaestroLogRequested = false;
					}
					if (this._stopMaestroLogRequested)
					{
						// Closing here also falls between rows.
						this.CloseMaestroLog();
						this._stopMaestroLogRequested = false;
					}

					// ------------------------------------------------------------
					// If our loop time is 2x greater than the path time constant, our motion will be ugly.
					// Adjust only upward, don't adjust back down.

					if (this.CommLoopMsecStats.NumSamples > 10 &&
						this.CommLoopMsecStats.Mean * 2 / 1000.0 > this.PathTimeConstant)
					{
						// Requires more than 10 samples. For example, a mean of 60 ms gives 60 × 2
						// / 1000 = 0.12 s; if that exceeds the current constant of 0.1 s, the new
						// constant is 60 × 2.1 / 1000 = 0.126 s. The constant is only ever raised,
						// never lowered.
						double newTimeConstant = this.CommLoopMsecStats.Mean * 2.1 / 1000.0;
						Notification.Warning($"Slow communication loop time ({this.CommLoopMsecStats.Mean:0.0} msec). Increasing path time constant from {this.PathTimeConstant:0.00} to {newTimeConstant:0.00}");
						this.PathTimeConstant = newTimeConstant;
					}

					this.CommLoopTimeMeanMsec = this.CommLoopMsecStats.Mean;
					this.CommLoopTimeStdDevMsec = this.CommLoopMsecStats.StdDevP;
					this.CommLoopTimeNumSamples = this.CommLoopMsecStats.NumSamples;

					// Starting over
					if (commLoopTime.ElapsedMilliseconds > 20)
					{
						MarkTime("Reporting slow comm loop");
					}
					// The next iteration is timed from here.
					commLoopTime = Stopwatch.StartNew();
				}
			}
			catch (Exception ex)
			{
				// Setting this before Disconnect lets Disconnect's wait loop exit at once rather
				// than waiting 2 seconds.
				this._terminated = true;
				this.Disconnect();
				this.OnExceptionOccurred(ex);
			}
			this._log.Info("MaestroMotionController thread terminated");
			// Also reached on a normal exit, which ends the wait in Disconnect.
			this._terminated = true;
		}

		/// <summary>
		/// Runs on every status update while sensor monitoring is enabled. After startup unwinding
		/// the unwinder should report zero turns, so either an error or a nonzero turn count is
		/// reported once and axis 0 is disabled.
		/// </summary>
		private void CheckAxis0UnwinderState(MaestroStatus status)
		{
			if (this._hasReportedAxis0UnwinderError)
			{
				return;
			}

			var axisStatus = status.Axis[0];
			var posDegs = this.Axis[0].MotorCountsToAngle(axisStatus.PosCounts).Degs;
			var ccwLimitDetected = axisStatus.Input1;
			var cwLimitDetected = axisStatus.Input2;
			// Uses the same unwinder as Connect, so it depends on ApplyMountSettings having
			// created it.
			var result = this._azimuthEncoderUnwinder.Unwind(posDegs, ccwLimitDetected, cwLimitDetected);

			string errorMessage = null;
			if (result.HasError)
			{
				errorMessage = result.FailedConstraintInfo;
			}
			else if (result.NumRevsToUnwind != 0)
			{
				errorMessage = $"encoder should already be unwound, but region sensors indicate that the position needs to be unwound {result.NumRevsToUnwind} turn(s)";
			}

			if (errorMessage != null)
			{
				this._hasReportedAxis0UnwinderError = true;
				Notification.Info($"Axis0 encoder unwinder error at position {posDegs} degs, CW sensor {cwLimitDetected}, CCW sensor {ccwLimitDetected}: {errorMessage}");
				// The latch was set just above, so repeated bad readings do not repeat the notice
				// or the disable until axis 0 is enabled again.
				this.Axis[0].Disable();
			}
		}

		/// <summary>
		/// Turns the current target into drive goto values for one mount axis: acceleration in
		/// counts/s², unsigned speed in counts/s, and a stop position in counts. The result is
		/// always clamped to the axis's software limits.
		/// </summary>
		private void GetMovingTargetParams(int axisNum, out int axisAccelTicksPerSec, out int axisAbsTicksPerSec, out int axisStopAtPosTicks)
		{
			var axis = this.Axis[axisNum];

			// The target is evaluated at the axis's status timestamp, so it lines up in time with
			// the measured position.
			double targetPos = this.CurrentTarget.AxisPosAtTime(axisNum, axis.PositionTimestampUtc).Degs;
			double targetVel = this.CurrentTarget.AxisRatePerSec[axisNum].Degs;

			// A target outside a limit is pinned to that limit with zero velocity, so the plan is
			// to stop there.
			if (axis.HasNegativeSoftwareLimit && targetPos < axis.NegativeSoftwareLimit.Degs)
			{
				targetPos = axis.NegativeSoftwareLimit.Degs;
				targetVel = 0.0;
			}
			if (axis.HasPositiveSoftwareLimit && targetPos > axis.PositiveSoftwareLimit.Degs)
			{
				targetPos = axis.PositiveSoftwareLimit.Degs;
				targetVel = 0.0;
			}

			// Adding the target-minus-actual following error gives the drive's setpoint position.
			// Planning starts from the setpoint so it matches the setpoint generator velocity on
			// the next line.
			double motorPosition = axis.MotorPosition.Degs + axis.MotorServoFollowingError_TargetMinusActual.Degs;
			double motorVelocity = axis.SetpointGeneratorVelocityPerSec.Degs;

			double maxVel = axis.MaxVelPerSec.Degs;
			double maxAccel = axis.MaxAccPerSecSqr.Degs;

			// The desired velocity comes from VelocityControl.CalcTargetRate, which receives the
			// target, the current setpoint state, the axis rate limits and the path time constant.
			var velocityDegsPerSec = VelocityControl.CalcTargetRate(targetPos,
				targetVel,
				motorPosition,
				motorVelocity,
				maxVel,
				maxAccel,
				this.PathTimeConstant);


			double preventOvershoot = 1.5;
			double stopAtDegs = VelocityControl.CalcRelativeStopPositionForVelocity(motorVelocity, velocityDegsPerSec, maxAccel, preventOvershoot);
			// The stop position is the setpoint plus the relative stop distance for the chosen
			// velocity, clamped to the software limits.
			double finalTargetPos = motorPosition + stopAtDegs;
			if (axis.HasNegativeSoftwareLimit && finalTargetPos < axis.NegativeSoftwareLimit.Degs)
			{
				finalTargetPos = axis.NegativeSoftwareLimit.Degs;
			}
			if (axis.HasPositiveSoftwareLimit && finalTargetPos > axis.PositiveSoftwareLimit.Degs)
			{
				finalTargetPos = axis.PositiveSoftwareLimit.Degs;
			}

			// Apply final 'safety' clamp to the axis maximum velocity.
			velocityDegsPerSec = MathUtil.Clamp(velocityDegsPerSec, -axis.MaxVelPerSec.Degs, axis.MaxVelPerSec.Degs);

			// Stop velocity immediately if software limit is exceeded.
			// Otherwise, we can end up going further beyond the limit.
			if (velocityDegsPerSec > 0.0 && axis.PositiveSoftwareLimitExceeded)
			{
				// If a limit is already exceeded, velocity that would move further past it is
				// zeroed.
				velocityDegsPerSec = 0.0;
			}
			if (velocityDegsPerSec < 0.0 && axis.NegativeSoftwareLimitExceeded)
			{
				velocityDegsPerSec = 0.0;
			}

			// Records the signed velocity, although only its magnitude is sent to the drive.
			axis.VelocityPerSecSentToDrive = Angle.FromDegs(velocityDegsPerSec);

			// For example, 0.01 deg/s with 3,600,000 counts per revolution gives 0.01 / 360 ×
			// 3,600,000 = 100 counts/s.
			int velTicksPerSec = MathUtil.RoundInt((velocityDegsPerSec / 360.0) * axis.MotorCountsPerRev);

			axisAccelTicksPerSec = MathUtil.RoundInt((axis.MaxAccPerSecSqr.Degs / 360.0) * axis.MotorCountsPerRev);
			// The drive gets the speed magnitude. The stop position carries the direction.
			axisAbsTicksPerSec = Math.Abs(velTicksPerSec);
			axisStopAtPosTicks = axis.AngleToIntMotorCounts(Angle.FromDegs(finalTargetPos));
		}

		/// <summary>
		/// Handles queued commands from the user interface thread, such as "Enable X axis"
		/// </summary>
		private void HandleIncomingCommands()
		{
			// Handles axis request flags each iteration before the motion logic runs.
			for (int i = 0; i < this.Axis.Length; i++)
			{
				if (this.Axis[i] == null)
				{
					continue;
				}

				if (this.Axis[i].EnableRequested)
				{
					// Errors are reset before enabling, and the flag is cleared only after both
					// calls succeed.
					this._maestro.Axis[i].ResetErrors();
					this._maestro.Axis[i].EnableMotor();
					this.Axis[i].EnableRequested = false;
					if (i == 0)
					{
						// Re-enabling axis 0 re-arms the one-time unwinder check.
						this._hasReportedAxis0UnwinderError = false;
					}

					// Refreshes status at once so IsEnergized reflects the change before the
					// motion logic in this iteration.
					this.UpdateStatus();
				}

				if (this.Axis[i].DisableRequested)
				{
					this._maestro.Axis[i].DisableMotor();
					this.Axis[i].DisableRequested = false;
					// Marks the disable as in progress so the idle branch does not send Stop until
					// the status shows the motor off.
					this._axisDisableInProgress[i] = true;

					this.UpdateStatus();
				}

				if (this.Axis[i].FindHomeRequested)
				{
					// The request is only cleared here. Homing is started through
					// MotionController_FindHome instead.
					this.Axis[i].FindHomeRequested = false; // Find home is now decoupled from the comm loop.
				}

				if (this.Axis[i].SyncRequested)
				{
					this.Axis[i].SyncRequested = false;

					int countsToSet = MathUtil.RoundInt(this.Axis[i].AngleToMotorCounts(this.Axis[i].SyncValue));
				}
			}
		}

		/// <summary>
		/// Called to request that the communication thread stop.
		/// If any code must execute in the communication thread after the loop
		/// finishes, do it here.
		/// </summary>
		protected override void OnStop()
		{
			// Nothing for now
		}

		/// <summary>
		/// Begin a FindHome operation for the given axis.
		/// </summary>
		/// <param name="axisIndex"></param>
		public void MotionController_FindHome(int axisIndex)
		{
			var maestroAxis = this._maestro.Axis[axisIndex];

			// Initialize find-home behavior based on settings from the web UI
			var script = new FindHomeScript(this._findHomeAxisAdapter[axisIndex]);

			// Currently all focusers use the same algorithm.
			if (axisIndex == AXIS_FOCUSER1 || axisIndex == AXIS_FOCUSER2)
			{
				// Only focusers can be homed, and all of them use the same default parameters. Any
				// other index throws before a handler is installed, so the current script keeps
				// running.
				script.Params = FindHomeScriptParams.PW1000FocuserDefaults;
			}
			else
			{
				throw new InvalidOperationException("Homing not support for axis index " + axisIndex);
			}

			// Homing messages are forwarded as notifications tagged with the axis index.
			script.MessageLogged += (msg) =>
			{
				Notification.Info($"Homing axis {axisIndex}: {msg}");
			};
			// A successful home marks the position as known, which lets MotionController_Jog aim
			// at the effective limits.
			script.FindHomeSucceeded += () =>
			{
				this.Axis[axisIndex].IsPositionInitialized = true;
			};

			// The script works through the homing adapter created at connect, and the comm loop
			// steps it like any other handler.
			this._axisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.FindHome, script);
		}

		/// <summary>
		/// Initiate a goto of the given axis to the given position
		/// The units depend on the type of axis:
		/// - Degrees for AZM, ALT, ROT1, and ROT2
		/// - Microns for FOCUS1 and FOCUS2
		/// </summary>
		/// <param name="axisIndex"></param>
		/// <param name="targetDegsOrMicrons"></param>
		public void MotionController_Goto(int axisIndex, double targetDegsOrMicrons)
		{
			// Builds a goto script and installs it as the axis handler. The script sends one goto
			// at full configured speed and acceleration, then waits until the drive stops
			// reporting discrete motion.
			var axis = this.Axis[axisIndex];
			// The iterator is wrapped in an AxisMotionHandler that the comm loop steps, and each
			// yield splits the work across loop iterations.
			IEnumerator gotoScript(YieldScript ctx)
			{
				var maestroAxis = this._maestro.Axis[axisIndex];
				// If the drive has no such axis, the handler is cleared and nothing is sent.
				if (maestroAxis == null)
				{
					this._log.Warn($"Maestro Axis {axisIndex} does not exist");
					this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
					yield break;
				}

				var currentAxis = this.Axis[axisIndex];
				switch (axisIndex)
				{
					case AXIS_FOCUSER1:
					case AXIS_FOCUSER2:
						// Focusers and rotators reject targets outside their software limits.
						// Mount axes are not checked here. Focuser values are microns, stored as
						// degrees.
						if (targetDegsOrMicrons < currentAxis.NegativeSoftwareLimit.Degs || targetDegsOrMicrons > currentAxis.PositiveSoftwareLimit.Degs)
						{
							Notification.Error($"Focuser - Cannot move to {targetDegsOrMicrons}: target is outside the configured software limits.");
							yield break;
						}
						break;

					case AXIS_ROTATOR1:
					case AXIS_ROTATOR2:
						if (targetDegsOrMicrons < currentAxis.NegativeSoftwareLimit.Degs || targetDegsOrMicrons > currentAxis.PositiveSoftwareLimit.Degs)
						{
							Notification.Error($"Rotator - Cannot move to {targetDegsOrMicrons}: target is outside the configured software limits.");
							yield break;
						}
						break;
				}

				// For a focuser with 720 counts per "revolution" (2 counts/micron), a target of
				// 100 microns gives 100 / 360 × 720 = 200 counts.
				var targetTicks = currentAxis.AngleToIntMotorCounts(Angle.FromDegs(targetDegsOrMicrons));
				var velTicks = currentAxis.AngleToIntMotorCounts(currentAxis.MaxVelPerSec);
				var accelTicks = currentAxis.AngleToIntMotorCounts(currentAxis.MaxAccPerSecSqr);

				this._log.Info($"Maestro axis {axisIndex} Goto pos {targetDegsOrMicrons} ({targetTicks} cnt), vel {velTicks} cnt, accel {accelTicks} cnt");
				maestroAxis.Goto(targetTicks, velTicks, accelTicks);
				axis.IsGotoInProgress = true;
				// Yields once before checking the flag, so the check uses a status fetched after
				// the goto was sent.
				yield return 0;

				while (true)
				{
					// Once DISCRETE_MOTION is clear, the goto has finished, so the flag and the
					// handler are cleared.
					if (!this._lastMaestroStatus.Axis[axisIndex].AxisStatus.HasFlag(MC_STATE_SINGLE.DISCRETE_MOTION))
					{
						axis.IsGotoInProgress = false;
						this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
						yield break;
					}
					yield return 0;
				}
			}
			this._axisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.GotoFixed, gotoScript);
		}

		/// <summary>
		/// Jog the axis at the given velocity (degs/sec or microns/sec)
		/// </summary>
		/// <param name="axisIndex"></param>
		/// <param name="velDegsOrMicronsPerSec"></param>
		public void MotionController_Jog(int axisIndex, double velDegsOrMicronsPerSec)
		{
			// Builds a jog script: a single goto toward a far target at the given speed, capped at
			// MaxVelPerSec, with the direction taken from the sign of the velocity.
			IEnumerator gotoScript(YieldScript ctx)
			{
				var maestroAxis = this._maestro.Axis[axisIndex];
				if (maestroAxis == null)
				{
					this._log.Warn($"Maestro Axis {axisIndex} does not exist");
					this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
					yield break;
				}

				var axis = this.Axis[axisIndex];

				// The magnitude is capped at the axis maximum. For example, -5 with a maximum of 2
				// becomes a speed of 2 toward the negative side.
				var vel = Angle.FromDegs(Math.Abs(velDegsOrMicronsPerSec));
				if (vel > axis.MaxVelPerSec)
				{
					vel = axis.MaxVelPerSec;
				}

				var velTicks = axis.AngleToIntMotorCounts(vel);
				var accelTicks = axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr);
				int targetPosTicks = 0;

				// With a known position, the jog runs toward the effective limit in the direction
				// of travel, so the drive stops there.
				if (axis.IsPositionInitialized)
				{
					var targetPos = axis.EffectivePositiveLimit;
					if (velDegsOrMicronsPerSec < 0)
					{
						targetPos = axis.EffectiveNegativeLimit;
					}
					targetPosTicks = axis.AngleToIntMotorCounts(targetPos);
				}
				else
				{
					// The position is not known, so software limits can't be applied.
					// Jog toward a far-away target in the commanded direction instead.
					targetPosTicks = 2147483000;
					// A negative velocity flips the far target to the negative side.
					if (velDegsOrMicronsPerSec < 0)
					{
						targetPosTicks = -targetPosTicks;
					}
				}
				
				this._log.Debug($"Maestro Axis{axisIndex}: Jog via Goto {targetPosTicks} counts, vel {velTicks}, accel {accelTicks}");
				maestroAxis.Goto(targetPosTicks, velTicks, accelTicks);
				yield return 0;

				while (true)
				{
					// The jog ends once the drive stops reporting discrete motion, for example on
					// reaching the target, and the handler is cleared.
					if (!this._lastMaestroStatus.Axis[axisIndex].AxisStatus.HasFlag(MC_STATE_SINGLE.DISCRETE_MOTION))
					{
						this._log.Debug($"Maestro Axis{axisIndex}: Jog via Goto error: DISCRETE_MOTION flag not detected");
						this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
						yield break;
					}
					yield return 0;
				}
			}
			this._axisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.Jog, gotoScript);
		}

		/// <summary>
		/// Stop axis movement immediately
		/// Does not affect differential tracking
		/// </summary>
		/// <param name="axisIndex"></param>
		public void MotionController_Stop(int axisIndex)
		{
			// Sends Stop and clears the handler within a single step.
			IEnumerator gotoScript(YieldScript ctx)
			{
				var maestroAxis = this._maestro.Axis[axisIndex];
				if (maestroAxis == null)
				{
					this._log.Warn($"Maestro Axis {axisIndex} does not exist");
					this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
					yield break;
				}

				maestroAxis.Stop();
				this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
			}
			this._axisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.Stop, gotoScript);
		}

		/// <summary>
		/// These AxisRole overloads map each role to its fixed index and forward the call.
		/// </summary>
		public void MotionController_FindHome(AxisRole axisRole)
		{
			this.MotionController_FindHome(this._myAxis.RoleToLegacyIndex(axisRole));
		}

		public void MotionController_Goto(AxisRole axisRole, double targetDegsOrMicrons)
		{
			this.MotionController_Goto(this._myAxis.RoleToLegacyIndex(axisRole), targetDegsOrMicrons);
		}

		public void MotionController_Jog(AxisRole axisRole, double degsOrMicronsPerSec)
		{
			this.MotionController_Jog(this._myAxis.RoleToLegacyIndex(axisRole), degsOrMicronsPerSec);
		}

		public void MotionController_Stop(AxisRole axisRole)
		{
			this.MotionController_Stop(this._myAxis.RoleToLegacyIndex(axisRole));
		}


		/// <summary>
		/// Following one axis from another is not available on this controller, and this always
		/// throws.
		/// </summary>
		public void MotionController_Follow(AxisRole followerAxisRole, AxisRole leaderAxisRole)
		{
			throw new NotSupportedException();
		}
		#endregion
	}
}
