/*
 * Drives a set of EtherCAT servo axes for a mount, dome, focusers and rotators through a TalsaRen
 * client. Connect finds which nodes exist, configures them, corrects or unwinds encoder positions
 * and then starts CommLoop. Each loop cycle reads status into the shared TalsaRenAxis objects,
 * applies enable and disable requests, and sends mount tracking, jog or hold commands. It also
 * drives dome following, runs one queued command and steps every axis motion handler. Goto, Jog,
 * Stop and FindHome only install coroutine handlers for the loop to step. EnqueueCommand defers
 * other drive writes to the loop thread.
 */
namespace FENREFEN.Services;


using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using NLog;
using TalviRen;
using TalviRen.Config;
using TalviRen.Datastruct;
using TalviRen.Hardware;
using TalviRen.Hardware.Elmo;
using TalviRen.Hardware.TalsaRen;
using FENREFEN.Settings;
using FENREFEN.Settings.Devices;
using FENREFEN.Settings.Devices.Dome;
using FENREFEN.Settings.Devices.Mounts;
using TalviRen.Maths;
using TalviRen.MotionControl;
using TalviRen.Scripting;
using Stopwatch = System.Diagnostics.Stopwatch;

/// <summary>
/// Exposes the same TalsaRenAxis objects through the base class Axis property. Axis is assigned in
/// the constructor, so callers and the comm loop read and write one shared set of axis state.
/// </summary>
internal class TalsaRenControllerService : MotionControllerServiceBase, IMotionControllerService
{
	/// <summary>
	/// Legacy integer axis indices. The constructor uses them as collection keys. The Int32
	/// overloads of the MotionController_ methods hand such an index to LegacyIndexToRole. CommLoop
	/// also compares (int)axis.Role against RALRIVIK_AXIS_AZIMUTH.
	/// </summary>
	public const int RALRIVIK_AXIS_AZIMUTH = 0;
	public const int RALRIVIK_AXIS_ALTITUDE = 1;
	public const int RALRIVIK_AXIS_ROTATOR1 = 2;
	public const int RALRIVIK_AXIS_FOCUSER1 = 3;
	public const int RALRIVIK_AXIS_ROTATOR2 = 4;
	public const int RALRIVIK_AXIS_FOCUSER2 = 5;
	public const int RALRIVIK_AXIS_DOME_SHUTTER = 6;
	public const int RALRIVIK_AXIS_DOME_ROTATION = 7;
	public const int RALRIVIK_AXIS_DOME_WINDOW = 8;
	
    /// <summary>
    /// Panel index and output bit of the I/O line for the enclosure fan. ReadDomeFanStatus reads
    /// them at connect time and SetEnclosureFanState writes them.
    /// </summary>
    public const int ENCLOSURE_FAN_OUTPUT_PANEL = 0;
    public const int ENCLOSURE_FAN_OUTPUT_BIT = 0;
	
	/*
	 * Members
	 */

	private NLog.Logger _log = NLog.LogManager.GetCurrentClassLogger();
	/// <summary>
	/// The endianness given here is only the starting value. Connect calls DetectAndSetEndianness
	/// right after the socket connects, before other requests.
	/// </summary>
	private TalsaRenClient _client = new TalsaRenClient(null, Endianness.LittleEndian);
	/// <summary>
	/// CSV writer for the high-frequency data log. It stays null when no log is open, and
	/// LogPartialValues and LogValues return early on null, so the loop can log unconditionally.
	/// </summary>
	private StreamWriter _dataLogger = null;
	private TalsaRenControllerSettings _controllerSettings = null!;
	/// <summary>
	/// Stays null until SetupMount is called. Connect, HandleStartupTasks, UpdateStatus and
	/// CommLoop all test it for null before reading mount options.
	/// </summary>
	private TalsaRenMountSettings _mountSettings = null;
	private SettingChangedTracker _mountSettingChangedTracker = null!;
	
	private TalsaRenDomeSettings _domeSettings = null;
	private SettingChangedTracker _domeSettingsChangedTracker = null!;

	public bool IsShutterEmergencyStopped { get; private set; } = false;

	private TalsaRenAxisCollection _myAxes = null;
	/// <summary>
	/// Deadband in degrees used when the dome follows the mount azimuth. It is zero until
	/// ApplyDomeSettings runs, and CommLoop passes its absolute value to GetThrottleParameters.
	/// </summary>
	private Angle _maxDomeOffsetWhileFollowing;

	/// <summary>
	/// Handshake between Disconnect and CommLoop. Disconnect sets the request flag and polls
	/// _terminated, which the loop sets when it leaves.
	/// </summary>
	private bool _terminateRequested = false;
	private bool _terminated = false;

	/// <summary>
	/// Actions from other threads that must run on the loop thread. CommLoop dequeues and runs at
	/// most one per cycle while holding _commandQueueLock.
	/// </summary>
	private Queue<Action> _commandQueue = new Queue<Action>();
	private object _commandQueueLock = new object();
	/// <summary>
	/// Serializes Connect and Disconnect, so a disconnect cannot interleave with the connect
	/// sequence.
	/// </summary>
	private object _connectLock = new object();

	/// <summary>
	/// These request flags are only set inside queued commands, so they change on the loop thread.
	/// They are acted on at the end of a loop cycle.
	/// </summary>
	private bool _newHighFreqLogRequested = false;
	private string _newHighFreqLogDescription = null;
	/// <summary>
	/// DateTime.MaxValue means no rollover is scheduled.
	/// </summary>
	private DateTime _nextHighFreqLogRollverUtcTime = DateTime.MaxValue;
	/// <summary>
	/// One day expressed in seconds (24*60*60 = 86400). A value of zero or less turns rollover off
	/// in CreateHighFreqLog.
	/// </summary>
	private int _highFreqLogRolloverIntervalSeconds = 24*60*60;
	private bool _stopHighFreqLogRequested = false;

	/// <summary>
	/// Per-role settings, filled by SetupFocuser and SetupRotator. HandleStartupTasks looks them up
	/// to decide whether to auto-enable each motor.
	/// </summary>
	private Dictionary<AxisRole, TalsaRenFocuserSettings> _focuserSettings = new Dictionary<AxisRole, TalsaRenFocuserSettings>();
	private Dictionary<AxisRole, TalsaRenRotatorSettings> _rotatorSettings = new Dictionary<AxisRole, TalsaRenRotatorSettings>();
	/// <summary>
	/// Change trackers for focuser and rotator roles. The Teardown methods unregister them so later
	/// settings edits stop touching the axis.
	/// </summary>
	private Dictionary<AxisRole, SettingChangedTracker> _axisSettingsChangedTracker = new Dictionary<AxisRole, SettingChangedTracker>();

	/// <summary>
	/// Homing adapters per focuser role, created during Connect. UpdateStatus feeds each one its
	/// axis status, and MotionController_FindHome wraps the adapter in a FindHomeScript.
	/// </summary>
	private Dictionary<AxisRole, TalsaRenFindHomeAxisAdapter> _findHomeAxisAdapter = new Dictionary<AxisRole, TalsaRenFindHomeAxisAdapter>();
	
	/// <summary>
	/// Most recent status snapshot. The logging code reads target counts from it, and
	/// MountAzFindCenterScript polls it for motor-enabled state.
	/// </summary>
	private TalsaRenStatus? _lastECatStatus = null;
	/// <summary>
	/// Status returned by the last multi-axis command. The next UpdateStatus uses it once in place
	/// of a fresh GetStatus call and then clears it.
	/// </summary>
	private TalsaRenStatus? _multiGotoStatus = null;
	/// <summary>
	/// TimeSpan.MinValue marks that the offset between controller DC time and PC time has not been
	/// estimated yet.
	/// </summary>
	private TimeSpan _masterToPcTimeOffset = TimeSpan.MinValue;
	/// <summary>
	/// Decided in Connect from the mount settings and the controller version.
	/// </summary>
	private bool _useProfiledPathFollowing = false;

	// Azimuth encoder unwinding
	private bool _unwindAzimuthAbsoluteEncoder { get; set; } = true;
	/// <summary>
	/// Created in ApplyMountSettings the first time mount settings are applied. Connect and
	/// CheckAxis0UnwinderState both pass positions and region-sensor states to it.
	/// </summary>
	private AbsoluteEncoderUnwinder? _azimuthEncoderUnwinder { get; set; }
	/// <summary>
	/// Limits the axis-0 unwinder report to one occurrence. HandleIncomingCommands clears it
	/// whenever MountAxis0 is enabled again.
	/// </summary>
	private bool _hasReportedAxis0UnwinderError = false;

	/// <summary>
	/// Cached fan state. It is set at connect time from the output bits and afterwards only from
	/// SetEnclosureFanState.
	/// </summary>
	private bool _lastKnownEnclosureFanState = false;

	/// <summary>
	/// Both flags must be true before ConstrainMountLimitsToDome changes any mount limit.
	/// </summary>
	private bool _isMountConfigured = false;
	private bool _isDomeConfigured = false;
	
	
	/// <summary>
	/// Set by SetupRotator. When one stays null, Connect skips unwinding and position
	/// initialization for that rotator.
	/// </summary>
	private AbsoluteEncoderUnwinder? _rotator1EncoderUnwinder { get; set; }
	private AbsoluteEncoderUnwinder? _rotator2EncoderUnwinder { get; set; }

	private Stopwatch lastShutterAck = Stopwatch.StartNew();
	
	/// <summary>
	/// Set by MotionController_Follow and cleared by MotionController_Stop on the follower role.
	/// CommLoop reads them every cycle to decide whether to command the dome rotation or window.
	/// </summary>
	private bool _domeRotationFollowingMount = false;
	private bool _domeWindowFollowingMount = false;
	
	/// <summary>
	/// All nine axes are created up front under their legacy indices, whether or not the hardware
	/// has them. DetectAxisRoles later sets Exists and the network address of each axis.
	/// </summary>
	public TalsaRenControllerService(TalsaRenControllerSettings settings)
	{
		_controllerSettings = settings;
		_myAxes = new TalsaRenAxisCollection();
		_myAxes.AddAxis((int)RALRIVIK_AXIS_AZIMUTH, new TalsaRenAxis(AxisRole.MountAxis0));
		_myAxes.AddAxis((int)RALRIVIK_AXIS_ALTITUDE, new TalsaRenAxis(AxisRole.MountAxis1));
		_myAxes.AddAxis((int)RALRIVIK_AXIS_DOME_ROTATION, new TalsaRenAxis(AxisRole.DomeRotation));
		_myAxes.AddAxis((int)RALRIVIK_AXIS_DOME_SHUTTER, new TalsaRenAxis(AxisRole.DomeShutter));
		_myAxes.AddAxis((int)RALRIVIK_AXIS_DOME_WINDOW, new TalsaRenAxis(AxisRole.DomeWindow));
		_myAxes.AddAxis((int)RALRIVIK_AXIS_FOCUSER1, new TalsaRenAxis(AxisRole.Focuser1));
		_myAxes.AddAxis((int)RALRIVIK_AXIS_FOCUSER2, new TalsaRenAxis(AxisRole.Focuser2));
		_myAxes.AddAxis((int)RALRIVIK_AXIS_ROTATOR1, new TalsaRenAxis(AxisRole.Rotator1));
		_myAxes.AddAxis((int)RALRIVIK_AXIS_ROTATOR2, new TalsaRenAxis(AxisRole.Rotator2));
		Axis = _myAxes;
	}

	public override bool IsConnected
	{
		get
		{
			return _client.IsConnected;
		}
	}
	
	/// <summary>
	/// Returns the overall connection state for every role; the axisRole argument is not consulted.
	/// </summary>
	public bool IsAxisConnected(AxisRole axisRole)
	{
		return IsConnected;
	}

	/// <summary>
	/// The configured flag is set before the tracker is registered. This lets
	/// ConstrainMountLimitsToDome, reached from ApplyMountSettings through the callback, see the
	/// mount as configured. Each later settings change re-runs ApplyMountSettings.
	/// </summary>
	public void SetupMount(TalsaRenMountSettings settings)
	{
		_isMountConfigured = true;
		_mountSettings = settings;
		_mountSettingChangedTracker = _mountSettings.SetAndTrackChanges(() => {
			_log.Info("Applying mount settings");
			ApplyMountSettings();
		});
	}
	
	public void SetupDome(TalsaRenDomeSettings settings)
	{
		_isDomeConfigured = true;
		_domeSettings = settings;
		_domeSettingsChangedTracker = _domeSettings.SetAndTrackChanges(() => {
			_log.Info("Applying dome settings");
			ApplyDomeSettings();
		});
	}

	/// <summary>
	/// Only clears the flag and stops tracking. The axis limits and _mountSettings keep their last
	/// values, so code that checks _mountSettings for null still reads it.
	/// </summary>
	public void TeardownMount()
	{
		_isMountConfigured = false;
		_mountSettingChangedTracker.Unregister();
	}
	
	public void TeardownDome()
	{
		_isDomeConfigured = false;
		_domeSettingsChangedTracker.Unregister();
	}

	/// <summary>
	/// Focuser travel is carried in Angle values where one degree stands for one micron. Setting
	/// MotorCountsPerRev to counts per micron × 360 makes the degree-to-count conversions yield
	/// counts per micron. For example, 100 counts per micron gives 36,000 counts per rev, so 1
	/// "degree" = 100 counts = 1 micron. Roles other than Focuser1 and Focuser2 throw.
	/// </summary>
	public void SetupFocuser(AxisRole axisRole, TalsaRenFocuserSettings settings)
	{
		if (axisRole != AxisRole.Focuser1 && axisRole != AxisRole.Focuser2)
			throw new InvalidOperationException("Unsupported focuser axis: " + axisRole.ToString());
		var axis = _myAxes[axisRole];
		_focuserSettings[axisRole] = settings;
		// Registering the tracker stores a callback that rewrites the axis limits, speeds and
		// counts per rev each time these settings change. Homing through CanHome is always turned
		// off for focusers here.
		_axisSettingsChangedTracker[axisRole] = settings.SetAndTrackChanges(() => {
			axis.MaxVelPerSec = Angle.FromDegs(settings.Axis.VelocityMicronsPerSec);
			axis.MaxAccPerSecSqr = Angle.FromDegs(settings.Axis.AccelerationMicronsPerSecSqr);
			axis.HasPositiveSoftwareLimit = true;
			axis.NegativeSoftwareLimit = Angle.FromDegs(settings.Axis.NegativeSoftwareLimitMicrons);
			axis.HasNegativeSoftwareLimit = true;
			axis.PositiveSoftwareLimit = Angle.FromDegs(settings.Axis.PositiveSoftwareLimitMicrons);
			axis.CanHome = false;
			axis.MotorCountsPerRev = settings.Axis.CountsPerMicron * 360;
		});
	}

	public void TeardownFocuser(AxisRole axisRole)
	{
		if (axisRole != AxisRole.Focuser1 && axisRole != AxisRole.Focuser2)
			throw new InvalidOperationException("Unsupported focuser axis: " + axisRole.ToString());
		if (_axisSettingsChangedTracker.TryGetValue(axisRole, out var changedTracker))
			changedTracker.Unregister();
	}

	/// <summary>
	/// Works like SetupFocuser, but values stay in real degrees and MotorCountsPerRev is left for
	/// PopulateCountsPerRev to read from the drive. The unwinder passed in is kept for Connect,
	/// which uses it only when it is non-null.
	/// </summary>
	public void SetupRotator(AxisRole axisRole, TalsaRenRotatorSettings settings, AbsoluteEncoderUnwinder unwinder)
	{
		if (axisRole != AxisRole.Rotator1 && axisRole != AxisRole.Rotator2)
			throw new InvalidOperationException("Unsupported rotator axis: " + axisRole.ToString());
		var axis = _myAxes[axisRole];
		_rotatorSettings[axisRole] = settings;
		if (axisRole == AxisRole.Rotator1)
			_rotator1EncoderUnwinder = unwinder;
		else if (axisRole == AxisRole.Rotator2)
			_rotator2EncoderUnwinder = unwinder;
		_axisSettingsChangedTracker[axisRole] = settings.SetAndTrackChanges(() => {
			axis.MaxVelPerSec = Angle.FromDegs(settings.Axis.VelocityDegsPerSec);
			axis.MaxAccPerSecSqr = Angle.FromDegs(settings.Axis.AccelerationDegsPerSecSqr);
			axis.HasPositiveSoftwareLimit = true;
			axis.NegativeSoftwareLimit = Angle.FromDegs(settings.Axis.NegativeSoftwareLimitDegs);
			axis.HasNegativeSoftwareLimit = true;
			axis.PositiveSoftwareLimit = Angle.FromDegs(settings.Axis.PositiveSoftwareLimitDegs);
			axis.CanHome = false;
		});
	}

	/// <summary>
	/// Unregisters the settings tracker when one exists. The stored rotator settings and unwinder
	/// remain in place.
	/// </summary>
	public void TeardownRotator(AxisRole axisRole)
	{
		if (axisRole != AxisRole.Rotator1 && axisRole != AxisRole.Rotator2)
			throw new InvalidOperationException("Unsupported rotator axis: " + axisRole.ToString());
		if (_axisSettingsChangedTracker.TryGetValue(axisRole, out var changedTracker))
			changedTracker.Unregister();
	}

	/// <summary>
	/// Runs through the mount settings tracker. Axis 0 limits are reset from settings before
	/// ConstrainMountLimitsToDome may narrow them again, so a constraint is always computed from
	/// the configured values rather than a previously narrowed limit.
	/// </summary>
	private void ApplyMountSettings()
	{
		_log.Info("Applying mount settings");

		// Mount axis 0 (Azimuth / RA)
		var axis0 = _myAxes.MountAxis0;
		axis0.HasNegativeSoftwareLimit = true;
		axis0.HasPositiveSoftwareLimit = true;
		axis0.NegativeSoftwareLimit = Angle.FromDegs(_mountSettings.Axis0.NegativeSoftwareLimitDegs);
		axis0.PositiveSoftwareLimit = Angle.FromDegs(_mountSettings.Axis0.PositiveSoftwareLimitDegs);
		axis0.MaxVelPerSec = Angle.FromDegs(_mountSettings.Axis0.VelocityDegsPerSec);
		axis0.MaxAccPerSecSqr = Angle.FromDegs(_mountSettings.Axis0.AccelerationDegsPerSecSqr);

		this.ConstrainMountLimitsToDome();
		
		// Mount axis 1 (Altitude / Dec)
		var axis1 = _myAxes.MountAxis1;
		axis1.HasNegativeSoftwareLimit = true;
		axis1.HasPositiveSoftwareLimit = true;
		axis1.NegativeSoftwareLimit = Angle.FromDegs(_mountSettings.Axis1.NegativeSoftwareLimitDegs);
		axis1.PositiveSoftwareLimit = Angle.FromDegs(_mountSettings.Axis1.PositiveSoftwareLimitDegs);
		// With UseSameAxisMotionSettings, axis 1 copies the velocity and acceleration already
		// written to axis 0 just above. This means it gets axis 0's configured speed, and the
		// Axis1 speed settings are ignored.
		if (_mountSettings.UseSameAxisMotionSettings)
		{
			// Enforce the axis0 configuration on the altitude axis
			axis1.MaxVelPerSec = axis0.MaxVelPerSec;
			axis1.MaxAccPerSecSqr = axis0.MaxAccPerSecSqr;
		}
		else
		{
			// Read axis1 configuration
			axis1.MaxVelPerSec = Angle.FromDegs(_mountSettings.Axis1.VelocityDegsPerSec);
			axis1.MaxAccPerSecSqr = Angle.FromDegs(_mountSettings.Axis1.AccelerationDegsPerSecSqr);
		}

		// Other controller settings
		PathTimeConstant = _mountSettings.Axis0.ApproachTimeConstantSeconds;
		
		// create unwinder if needed
		if (_azimuthEncoderUnwinder == null)
			_azimuthEncoderUnwinder = new AbsoluteEncoderUnwinder();

		// Apply current settings to unwinder object
		_mountSettings.UnwinderSettings.ApplyToUnwinder(_azimuthEncoderUnwinder);
	}
	
	/// <summary>
	/// Runs through the dome settings tracker. Rotation limits are written before
	/// ConstrainMountLimitsToDome so the mount is narrowed against the new dome range.
	/// </summary>
	private void ApplyDomeSettings()
	{
		_log.Info("Applying dome settings");

		// Dome Rotation Axis
		var rotationAxis = _myAxes.DomeRotation;
		rotationAxis.HasNegativeSoftwareLimit = true;
		rotationAxis.HasPositiveSoftwareLimit = true;
		rotationAxis.NegativeSoftwareLimit = Angle.FromDegs(_domeSettings.RotationAxis.NegativeSoftwareLimitDegs);
		rotationAxis.PositiveSoftwareLimit = Angle.FromDegs(_domeSettings.RotationAxis.PositiveSoftwareLimitDegs);
		rotationAxis.MaxVelPerSec = Angle.FromDegs(_domeSettings.RotationAxis.VelocityDegsPerSec);
		rotationAxis.MaxAccPerSecSqr = Angle.FromDegs(_domeSettings.RotationAxis.AccelerationDegsPerSecSqr);
		this.ConstrainMountLimitsToDome();
		
		// Dome Shutter Axis
		var shutterAxis = _myAxes.DomeShutter;
		shutterAxis.HasNegativeSoftwareLimit = true;
		shutterAxis.HasPositiveSoftwareLimit = true;
		shutterAxis.NegativeSoftwareLimit = Angle.FromDegs(_domeSettings.ShutterAxis.NegativeSoftwareLimitDegs);
		shutterAxis.PositiveSoftwareLimit = Angle.FromDegs(_domeSettings.ShutterAxis.PositiveSoftwareLimitDegs);
		shutterAxis.MaxVelPerSec = Angle.FromDegs(_domeSettings.ShutterAxis.VelocityDegsPerSec);
		shutterAxis.MaxAccPerSecSqr = Angle.FromDegs(_domeSettings.ShutterAxis.AccelerationDegsPerSecSqr);
		
		// Dome Window Axis
		var windowAxis = _myAxes.DomeWindow;
		windowAxis.HasNegativeSoftwareLimit = true;
		windowAxis.HasPositiveSoftwareLimit = true;
		windowAxis.NegativeSoftwareLimit = Angle.FromDegs(_domeSettings.WindowAxis.NegativeSoftwareLimitDegs);
		windowAxis.PositiveSoftwareLimit = Angle.FromDegs(_domeSettings.WindowAxis.PositiveSoftwareLimitDegs);
		windowAxis.MaxVelPerSec = Angle.FromDegs(_domeSettings.WindowAxis.VelocityDegsPerSec);
		windowAxis.MaxAccPerSecSqr = Angle.FromDegs(_domeSettings.WindowAxis.AccelerationDegsPerSecSqr);

		_maxDomeOffsetWhileFollowing = Angle.FromDegs(_domeSettings.MaxDomeOffsetWhileFollowingDegs);
	}

	/// <summary>
	/// Narrows the mount azimuth limits to stay 10 degrees inside the dome rotation limits. For
	/// example, dome limits of -270 and +270 give an allowed range of -260 to +260; a mount limit
	/// of -300 becomes -260, while a mount limit of -200 stays. Limits are only ever narrowed here.
	/// If no dome rotation axis has been detected, or either settings set is missing, nothing
	/// changes.
	/// </summary>
	private void ConstrainMountLimitsToDome()
	{
		if (!_myAxes.DomeRotation.Exists)
			return;
		
		// Do not constrain until we know both dome and mount configurations
		if (!_isDomeConfigured || !_isMountConfigured)
			return;
		
		var domeRotationNegativeLimitDegs = _myAxes.DomeRotation.NegativeSoftwareLimit.Degs;
		var domeRotationPositiveLimitDegs = _myAxes.DomeRotation.PositiveSoftwareLimit.Degs;
		
		var safetyMarginDegs = 10;
		var allowedNegativeAxis0 = domeRotationNegativeLimitDegs + safetyMarginDegs;
		var allowedPositiveAxis0 = domeRotationPositiveLimitDegs - safetyMarginDegs;

		if (_myAxes.MountAxis0.NegativeSoftwareLimit.Degs < allowedNegativeAxis0)
		{
			_log.Info($"Constraining mount axis0 negative limit from {_myAxes.MountAxis0.NegativeSoftwareLimit.Degs} to {allowedNegativeAxis0} to accommodate enclosure rotation limits");
			_myAxes.MountAxis0.NegativeSoftwareLimit = Angle.FromDegs(allowedNegativeAxis0);
		}
		if (_myAxes.MountAxis0.PositiveSoftwareLimit.Degs > allowedPositiveAxis0)
		{
			_log.Info($"Constraining mount axis0 positive limit from {_myAxes.MountAxis0.PositiveSoftwareLimit.Degs} to {allowedPositiveAxis0} to accommodate enclosure rotation limits");
			_myAxes.MountAxis0.PositiveSoftwareLimit = Angle.FromDegs(allowedPositiveAxis0);
		}
	}
	
	public string IPAddress
	{
		get
		{
			return _controllerSettings.IPAddress;
		}
	}

	/// <summary>
	/// The full connect sequence runs under _connectLock and returns at once when already
	/// connected. Any exception disconnects and is reported through OnExceptionOccurred instead of
	/// reaching the caller.
	/// </summary>
	public override void Connect()
	{
		lock (_connectLock)
		{
			if (IsConnected)
				return;

			// Reset all axis members to known values
			ResetState();
			foreach (var axis in Axis.All)
				axis.ClearAllCommands();

			try
			{
				// Attempt to connecct to the controller

				var ipAddress = IPAddress;
				_log.Info("Connecting to " + ipAddress);
				
				_client.Connect(ipAddress);
				// The read timeout is applied only after the connection is open.
				_client.ReadTimeoutMsec = _controllerSettings.ReadTimeoutMsec;
				
				_log.Info("Determining endianness of server");
				var endianness = _client.DetectAndSetEndianness();
				_log.Info("Server type: " + endianness);

				_client.GetVersion(out int major, out int minor, out int patch);
				_log.Info($"Connected to controller running version {major}.{minor}.{patch}");
				_useProfiledPathFollowing = _mountSettings != null && _mountSettings.UseProfiledPathFollowing;
				// The version is packed as major×1,000,000 + minor×1,000 + patch and must exceed
				// 1,000,004. So 1.0.5 gives 1,000,005 and qualifies, while 1.0.4 gives 1,000,004
				// and does not. Any 1.1.x or 2.x version also qualifies.
				var supportsProfiledPathFollowing = (major*1_000_000 + minor*1_000 + patch) > 1_000_004;
				
				if (_useProfiledPathFollowing && !supportsProfiledPathFollowing)
				{
					_log.Warn($"Mount settings requested controller-evaluated trajectories, but the controller does not support it. Disabling.");
					_useProfiledPathFollowing = false;
				}
				
				_log.Info("Enabling cyclic mode");
				_client.SetCyclicMode(true);
				
				_log.Info("Retrieving axis context");
				_client.RefreshAxisContext();
				// DetectAxisRoles sets Exists and ApAddressAbs on every axis. All the per-axis
				// steps below depend on those values.
				DetectAxisRoles();

				// Do we have at least one mount or one dome?
				var hasMountAxes = _myAxes.MountAxis0.Exists && _myAxes.MountAxis1.Exists;
				// A mount needs both of its axes and a dome needs both rotation and shutter.
				// Connecting fails unless at least one of the two sets is complete.
				var hasDomeAxes = _myAxes.DomeRotation.Exists && _myAxes.DomeShutter.Exists;
				if (!hasMountAxes && !hasDomeAxes)
					throw new Exception("Unable to find mount or dome axes on EtherCAT network");
				
				foreach (var axis in _myAxes.AllExisting)
				{
					// Setting LastSDSet to -1 makes it differ from the acceleration values
					// normally passed. The first EnsureSDValueUnclamped call for each axis
					// therefore always writes SD.
					axis.LastSDSet = -1;

					// Watchdog seems to needs to be applied to the master node.
					// Not to the slave's Sdo indices.
					var watchdogThreshold = _client.GetProcessDataWatchdogThreshold(axis.ApAddressAbs);
					_log.Info($"AP node {axis.ApAddressAbs}: watchdog is {watchdogThreshold}. Setting to 0");
					_client.SetProcessDataWatchdogThreshold(axis.ApAddressAbs, 0);

					var opMode = _client.GetModeOfOperation(axis.SdoIndex);
					_log.Info($"SDO node {axis.SdoIndex}: operating mode is {opMode}. Setting to profiled position mode");
					// Every existing axis is put into profiled position mode, which the Goto-based
					// commands in CommLoop and the motion handlers send to.
					_client.SetModeOfOperation(axis.SdoIndex, ElmoProfilerMode.ProfiledPositionMode);
				}
				
				if (_useProfiledPathFollowing)
				{
					_log.Info("Profiled path following in use.");
					foreach (var axis in _myAxes.MountAxes)
					{
						if (axis.Exists)
						{
							_log.Info($"Resetting SF value for {axis.Role}");
							// In profiled path following, SF is reset to 0 on each existing mount
							// axis before any trajectory is sent.
							_client.ElmoSetInt(axis.SdoIndex, "SF", 0);
						}
					}
				}
				
				if (supportsProfiledPathFollowing)
				{
					// Immediately plot a smooth zero-velocity trajectory to prevent
					// a discontinuity from previous use.
					var multiStop = new TalsaRenMultiMotionCommand();
					foreach (var axis in _myAxes.MountAxes)
					{
						multiStop.Add(TalsaRenAxisMotionRequest.Stop(axis.ApAddressAbs, axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr)));
					}
					// This stop is sent whenever the controller is new enough, even when profiled
					// path following is not in use.
					_client.MultiMoveWithStatus(multiStop);
				}

				foreach (var axis in _myAxes.FocuserAxes)
				{
					var accel = axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr);
					// Adapters capture the acceleration in counts at connect time. A later change
					// to a focuser's acceleration setting does not reach homing until the next
					// connect.
					var homeAxisAdapter = new TalsaRenFindHomeAxisAdapter(_client, axis.ApAddressAbs, accel);
					_findHomeAxisAdapter[axis.Role] = homeAxisAdapter;
				}

				// Counts per rev must be set before any count-to-angle conversion. The offset and
				// shutter-position reads below convert drive counts to angles.
				this.PopulateCountsPerRev();
				this.FixDomeRotationEncoderPostionIfNeeded();
				this.FixDomeShutterEncoderPostionIfNeeded();
				
				// The dome-to-mount offset is read before unwinding because
				// UnwindAbsoluteEncoderBasedOnDome subtracts it from the dome position.
				this.ReadDomeToMountOffset();
				this.ReadDomeShutterOpenClosePosition();
				this.ReadDomeFanStatus();

				_log.Info($"Current dome to mount offset {DomeToMountAzimuthOffset}");
				
				// When either mount axis reports exactly this counts-per-rev value, the matching
				// encoder is not unwound on connect: azimuth via _unwindAzimuthAbsoluteEncoder,
				// altitude via the local flag.
				if (_myAxes.MountAxis0.MotorCountsPerRev == 1.888e7)
					_unwindAzimuthAbsoluteEncoder = false;

				var altEncoderTypeIsEnDat = true;
				
				if (_myAxes.MountAxis1.MotorCountsPerRev == 1.888e7)
					altEncoderTypeIsEnDat = false;

				
				App.MountManager.AzmWrapMinLimit = Angle.FromDegs(-180);
				// With a dome present, the azimuth is unwound to lie near the dome's position.
				// Without one, the configured unwinder decides from the region sensors. In both
				// cases the axis is then marked as position-initialized.
				if (_unwindAzimuthAbsoluteEncoder && _myAxes.MountAxis0.Exists)
				{
					if (_myAxes.DomeRotation.Exists)
					{
						UnwindAbsoluteEncoderBasedOnDome();
					}
					else
					{
						UnwindAbsoluteEncoderIfNeeded(_myAxes.MountAxis0, _azimuthEncoderUnwinder);
					}
					_myAxes.MountAxis0.IsPositionInitialized = true;
				}
				if (altEncoderTypeIsEnDat && _myAxes.MountAxis1.Exists)
				{
					// Altitude unwinding uses fixed thresholds rather than an unwinder object; see
					// UnwindAltitudeAbsoluteEncoderIfNeeded.
					UnwindAltitudeAbsoluteEncoderIfNeeded(_myAxes.MountAxis1);
					_myAxes.MountAxis1.IsPositionInitialized = true;
				}

				// A rotator is unwound and marked initialized only when it exists and SetupRotator
				// supplied an unwinder for it.
				if (_myAxes.Rotator1.Exists && _rotator1EncoderUnwinder != null)
				{
					UnwindAbsoluteEncoderIfNeeded(_myAxes.Rotator1, _rotator1EncoderUnwinder);
					_myAxes.Rotator1.IsPositionInitialized = true;
				}
				if (_myAxes.Rotator2.Exists && _rotator2EncoderUnwinder != null)
				{
					UnwindAbsoluteEncoderIfNeeded(_myAxes.Rotator2, _rotator2EncoderUnwinder);
					_myAxes.Rotator2.IsPositionInitialized = true;
				}

				// Both checks only raise warnings. Connecting continues even when the drive
				// programs are not running.
				this.CheckShutterWatchdogFlags();
				this.CheckRotationLimiterRunning();
				
				// The log files are opened before the loop starts, so the CSV header is written
				// before the first data row.
				if (_controllerSettings.EnableHighFrequencyLogging)
				{
					// Start the high-freq data log file
					CreateHighFreqLog();
				}

				if (_controllerSettings.EnableCommLogging)
				{
					// Create communication log file.
					CreateCommLog();
				}

				// The comm loop starts only after all setup succeeded. HandleStartupTasks runs
				// after it, so any motion it requests meets a running loop.
				_log.Info("Connected to ECat controller");

				// Start communication loop
				StartCommLoop();
				
				// do homing, other startup tasks
				HandleStartupTasks();
			}
			catch (Exception ex)
			{
				// Disconnect is called before the exception is reported, so a failed connect
				// leaves the client closed.
				Disconnect();
				OnExceptionOccurred(ex);
			}
		}
	}

	/// <summary>
	/// The shutter drive's UI[10] and UI[11] hold the closed and open positions in motor counts.
	/// They are converted with the shutter's counts per rev, so this must run after
	/// PopulateCountsPerRev. Without a shutter axis, the default 0 and 120 degree positions remain.
	/// </summary>
	public void ReadDomeShutterOpenClosePosition()
	{
		if (!_myAxes.DomeShutter.Exists)
			return;
		var domeShutter = _myAxes.DomeShutter;
		var closedPositionCounts = _client.ElmoGetInt(domeShutter.SdoIndex, "UI[10]");
		var openedPositionCounts = _client.ElmoGetInt(domeShutter.SdoIndex, "UI[11]");
		ShutterClosedPosition = domeShutter.MotorCountsToAngle(closedPositionCounts);
		ShutterOpenPosition = domeShutter.MotorCountsToAngle(openedPositionCounts);
		_log.Info($"Read shutter positions - Closed: {ShutterClosedPosition.Degs:F5}° | {closedPositionCounts}; Opened: {ShutterOpenPosition.Degs:F5}° | {openedPositionCounts}");
	}

	/// <summary>
	/// Fan state is only read when a dome rotation axis exists. A failed read is logged and the
	/// cached state keeps its previous value, false on first connect.
	/// </summary>
	private void ReadDomeFanStatus()
	{
		if (!_myAxes.DomeRotation.Exists)
		{
			return;
		}

		try
		{
			// This logs the cached value before the read, not the hardware state.
			_log.Info($"Reading current enclosure fan state: {_lastKnownEnclosureFanState}");
			_client.GetIoPanelBits(ENCLOSURE_FAN_OUTPUT_PANEL, out var _, out var outputBits);
			_lastKnownEnclosureFanState = BitfieldHelper.IsBitSet(ENCLOSURE_FAN_OUTPUT_BIT, outputBits);
			_log.Info($"Initial enclosure fan state: {_lastKnownEnclosureFanState}");
		}
		catch (Exception e)
		{
			_log.Error($"Error reading I/O panel bits: {e.Message}");
		}
	}

	/// <summary>
	/// Brings a large dome rotation count back toward zero by shifting it Int32.MaxValue counts
	/// when it lies beyond ±1,073,741,824. For example, 1,500,000,000 becomes 1,500,000,000 -
	/// 2,147,483,647 = -647,483,647, while 500,000,000 is left unchanged. The axis is marked as
	/// position-initialized on both paths.
	/// </summary>
	private void FixDomeRotationEncoderPostionIfNeeded()
	{
		if (!_myAxes.DomeRotation.Exists)
			return;		
		var status = _client.GetStatus();
		var axisStatus = status.Axis[_myAxes.DomeRotation.ApAddressAbs];
		
		var thresholdCounts = Int32.MaxValue;
		var adjustCounts = 0;
		if (axisStatus.ActualPosCounts > 1_073_741_824)
			adjustCounts = -thresholdCounts;
		else if (axisStatus.ActualPosCounts < -1_073_741_824)
			adjustCounts = thresholdCounts;
		else
		{
			_myAxes.DomeRotation.IsPositionInitialized = true;
			return; // no adjustment needed
		}

		// Make the adjustment - same motor position, but closer to zero
		var newPosCounts = axisStatus.ActualPosCounts + adjustCounts;
		_log.Info($"Dome rotation encoder position adjusted. From: {axisStatus.ActualPosCounts} to {newPosCounts}");
		// SetEncoder writes the shifted count to the drive through the axis SDO index.
		_client.SetEncoder(_myAxes.DomeRotation.SdoIndex, newPosCounts);
		_myAxes.DomeRotation.IsPositionInitialized = true;
	}

	/// <summary>
	/// The checks run in order and stop early. PS must equal 1, then UI[3] must equal the expected
	/// program ID; after that the UI[7] and UI[8] flags each raise their own warning. Nothing here
	/// throws or changes drive state.
	/// </summary>
	private void CheckShutterWatchdogFlags()
	{
		if (!_myAxes.DomeShutter.Exists)
			return;
		var programStatus = _client.ElmoGetInt(_myAxes.DomeShutter.SdoIndex, "PS");
		if (programStatus != 1)
		{
			Notification.Warning($"Dome shutter watchdog is not running on drive!");
			return;
		}

		var actualProgramId = _client.ElmoGetInt(_myAxes.DomeShutter.SdoIndex, "UI[3]");
		var expectedProgramId = 99000003;
		if (actualProgramId != expectedProgramId)
		{
			Notification.Warning($"Dome shutter watchdog program is not running. Active program ID: {actualProgramId}");
			return; // return since remaining checks would be meaningless
		}

		var isDisabled = _client.ElmoGetInt(_myAxes.DomeShutter.SdoIndex, "UI[7]");
		if (isDisabled != 0)
		{
			Notification.Warning($"Dome shutter watchdog is currently disabled!");
		}

		var hasClosed = _client.ElmoGetInt(_myAxes.DomeShutter.SdoIndex, "UI[8]");
		if (hasClosed != 0)
		{
			Notification.Warning($"Dome shutter has been automatically closed due to a missed signal from the watchdog within the expected time.");
		}
	}

	/// <summary>
	/// Unlike the shutter check, a wrong program ID does not end the check; the UI[4] override flag
	/// is still read and reported.
	/// </summary>
	private void CheckRotationLimiterRunning()
	{
		if (!_myAxes.DomeRotation.Exists)
			return;
		var programStatus = _client.ElmoGetInt(_myAxes.DomeRotation.SdoIndex, "PS");
		if (programStatus != 1)
		{
			Notification.Warning($"Dome rotation limiter program is not running on drive!");
			return;
		}

		var actualProgramId = _client.ElmoGetInt(_myAxes.DomeRotation.SdoIndex, "UI[3]");
		var expectedProgramId = 99000004;
		if (actualProgramId != expectedProgramId)
		{
			Notification.Warning($"Dome rotation limiter program is not running. Active program ID: {actualProgramId}");
		}

		var override_movement = _client.ElmoGetInt(_myAxes.DomeRotation.SdoIndex, "UI[4]");
		if (override_movement != 0)
		{
			Notification.Warning($"Dome rotation limiter override flag is active!");
		}
	}
	
	/// <summary>
	/// The write is queued, so it reaches the shutter drive on the loop thread during a later
	/// cycle, not before this method returns.
	/// </summary>
	public void UnlockShutterMovement()
	{
		if (!_myAxes.DomeShutter.Exists)
			return;
		EnqueueCommand(() => {
			_client.ElmoSetInt(_myAxes.DomeShutter.SdoIndex, "IL[6]", 7);
		});
	}

	/// <summary>
	/// Same correction as FixDomeRotationEncoderPostionIfNeeded, applied to the shutter axis.
	/// </summary>
	private void FixDomeShutterEncoderPostionIfNeeded()
	{
		if (!_myAxes.DomeShutter.Exists)
			return;
		
		var status = _client.GetStatus();
		var axisStatus = status.Axis[_myAxes.DomeShutter.ApAddressAbs];
		
		var thresholdCounts = Int32.MaxValue;
		var adjustCounts = 0;
		if (axisStatus.ActualPosCounts > 1_073_741_824)
			adjustCounts = -thresholdCounts;
		else if (axisStatus.ActualPosCounts < -1_073_741_824)
			adjustCounts = thresholdCounts;
		else
		{
			_myAxes.DomeShutter.IsPositionInitialized = true;
			return; // no adjustment needed
		}

		// Make the adjustment - same motor position, but closer to zero
		var newPosCounts = axisStatus.ActualPosCounts + adjustCounts;
		_log.Info($"Dome shutter encoder position adjusted. From: {axisStatus.ActualPosCounts} to {newPosCounts}");
		_client.SetEncoder(_myAxes.DomeShutter.SdoIndex, newPosCounts);
		_myAxes.DomeShutter.IsPositionInitialized = true;
	}

	/// <summary>
	/// The dome rotation drive's UI[10] holds the offset in dome motor counts.
	/// MountAzFindCenterScript writes it there and saves it to flash, and this method restores it
	/// on each connect.
	/// </summary>
	private void ReadDomeToMountOffset()
	{
		if (!_myAxes.DomeRotation.Exists)
			return;
		var offsetCounts = _client.ElmoGetInt(_myAxes.DomeRotation.SdoIndex, "UI[10]");
		var offsetDegs = _myAxes.DomeRotation.MotorCountsToAngle(offsetCounts);
		_log.Info($"Dome To Mount Azimuth Offset restored from drive at {offsetDegs}° | {offsetCounts} counts.");
		DomeToMountAzimuthOffset = offsetDegs;
	}
	
	/// <summary>
	/// Fills counts per rev and continuous current for every existing axis. Focusers keep the value
	/// set by SetupFocuser; their log line divides by 360 to show counts per micron. Dome rotation
	/// and shutter scale the drive's value by fixed factors. The dome window takes its value from
	/// dome settings, but falls through to the drive value when no dome settings exist. All other
	/// axes use the drive value unchanged.
	/// </summary>
	private void PopulateCountsPerRev()
	{
		foreach (var axis in _myAxes.AllExisting)
		{
			if (AxisRoleGroups.FocuserAxes.Contains(axis.Role))
			{
				_log.Info($"{axis} counts per micron: {(axis.MotorCountsPerRev/360.0)}");
			}
			else if (axis.Role == AxisRole.DomeRotation)
			{
				axis.MotorCountsPerRev = _client.GetCountsPerRev(axis.SdoIndex) * 496.4285;
				_log.Info($"{axis} counts per rev: {axis.MotorCountsPerRev}");
			}
			else if (axis.Role == AxisRole.DomeShutter)
			{
				axis.MotorCountsPerRev = _client.GetCountsPerRev(axis.SdoIndex) * (9.025 / 3) * 360.0;
				_log.Info($"{axis} counts per rev: {axis.MotorCountsPerRev}");
			}
			else if (axis.Role == AxisRole.DomeWindow && _domeSettings != null)
			{
				axis.MotorCountsPerRev = _domeSettings.WindowAxis.CountsPerRev * 360.0;
				_log.Info($"{axis} counts per rev: {axis.MotorCountsPerRev}");
			}
			else
			{
				axis.MotorCountsPerRev = _client.GetCountsPerRev(axis.SdoIndex);
				_log.Info($"{axis} counts per rev: {axis.MotorCountsPerRev}");
			}
			
			// The continuous current is used later by RawTorqueToCurrentAmps in UpdateStatus to
			// turn raw torque into amps.
			axis.ContinuousCurrentAmps = _client.GetContinuousCurrentAmps(axis.SdoIndex);
			_log.Info($"{axis} continuous current: {axis.ContinuousCurrentAmps} amps");
		}
	}

	/// <summary>
	/// Every axis is marked absent first, so only nodes found on this connect count as existing.
	/// Each node position i is read through APRD at address -i. Its configured alias is interpreted
	/// as an ElmoRotarySwitchID, and the matching axis takes i as its ApAddressAbs. If two nodes
	/// report the same ID, the later node wins.
	/// </summary>
	private void DetectAxisRoles()
	{
		foreach (var axis in _myAxes.All)
			axis.Exists = false;

		var status = _client.GetStatus();
		
		_log.Info($"Detecting {status.NumAxes} axes on EtherCAT network");
		var unrecognizedNodes = new List<int>();
		for (short i = 0; i < status.NumAxes; i++)
		{
			// We don't know how the nodes are configured.
			// They could be addressable via negative indexes or positive SDO indexes.
			// We'll search both.
			var nodeIndexNeg = (short)(-i);
			var sdoIndex = (ushort)(i + 1);	// SDO index is a 1-based index

			// Get the rotary switch ID from the node
			_client.APRD<UInt16>(nodeIndexNeg, TalsaRenRegisters.ConfiguredAlias, out UInt16 ID);
			var rotID = (ElmoRotarySwitchID)ID;
			_log.Info($"Node {i} identified with ID 0x{ID:X2} ({rotID})");
			
			switch (rotID)
			{
				case ElmoRotarySwitchID.MountAxis0:
					_myAxes.MountAxis0.ApAddressAbs = (byte)i;
					_myAxes.MountAxis0.Exists = true;
					break;
				case ElmoRotarySwitchID.MountAxis1:
					_myAxes.MountAxis1.ApAddressAbs = (byte)i;
					_myAxes.MountAxis1.Exists = true;
					break;
				case ElmoRotarySwitchID.DomeRotation:
					_myAxes.DomeRotation.ApAddressAbs = (byte)i;
					_myAxes.DomeRotation.Exists = true;
					break;
				case ElmoRotarySwitchID.DomeShutter:
					_myAxes.DomeShutter.ApAddressAbs = (byte)i;
					_myAxes.DomeShutter.Exists = true;
					break;
				case ElmoRotarySwitchID.DomeWindow:
					_myAxes.DomeWindow.ApAddressAbs = (byte)i;
					_myAxes.DomeWindow.Exists = true;
					break;
				case ElmoRotarySwitchID.Focuser1:
					_myAxes.Focuser1.ApAddressAbs = (byte)i;
					_myAxes.Focuser1.Exists = true;
					break;
				case ElmoRotarySwitchID.Focuser2:
					_myAxes.Focuser2.ApAddressAbs = (byte)i;
					_myAxes.Focuser2.Exists = true;
					break;
				case ElmoRotarySwitchID.Rotator1:
					_myAxes.Rotator1.ApAddressAbs = (byte)i;
					_myAxes.Rotator1.Exists = true;
					break;
				case ElmoRotarySwitchID.Rotator2:
					_myAxes.Rotator2.ApAddressAbs = (byte)i;
					_myAxes.Rotator2.Exists = true;
					break;
				default:
					unrecognizedNodes.Add((int)i);
					break;
			}
		}

		// Two unidentified nodes: treat them as the mount axes,
		// provided they are configured with absolute encoders for Alt/Az use.
		if (unrecognizedNodes.Count == 2 &&
		    (status.NumAxes == 2 || (_myAxes.DomeShutter.Exists && _myAxes.DomeRotation.Exists && !_myAxes.MountAxis0.Exists && !_myAxes.MountAxis1.Exists)))
		{
			foreach (var axisIndex in unrecognizedNodes)
			{
				// The SDO index is the 1-based node position, so node 0 is queried as 1.
				var id = (ushort)(axisIndex + 1);
				var encoderType = _client.ElmoGetInt(id, "CA[41]");
				var countsPerRev = _client.ElmoGetInt(id, "CA[18]");
				_log.Info($"Node {axisIndex} encoder type: {encoderType}; counts per rev: {countsPerRev}");
				var expectedEncoderType = 5;
				// The check requires encoder type 5 and 2048 × 32768 = 67,108,864 counts per rev.
				// Any mismatch on either node throws, and Connect then aborts.
				var expectedCountsPerRev = 2048 * 32768;
				if (encoderType != expectedEncoderType || countsPerRev != expectedCountsPerRev)
				{
					throw new InvalidOperationException("The two axes available on the EtherCAT network do not appear to be configured for Alt/Az use");
				}
			}

			_log.Info("Treating the two available axes as mount azimuth and altitude");

			// The unrecognized nodes are assigned in network order: the first becomes azimuth and
			// the second altitude.
			_myAxes[AxisRole.MountAxis0].ApAddressAbs = (byte)unrecognizedNodes[0];
			_myAxes[AxisRole.MountAxis0].Exists = true;
			
			_myAxes[AxisRole.MountAxis1].ApAddressAbs = (byte)unrecognizedNodes[1];
			_myAxes[AxisRole.MountAxis1].Exists = true;
		}
		
	}
	
	/// <summary>
	/// Each group of enables has its own try block, so a failure only produces a warning and the
	/// later groups still run. Within the dome group the shutter is enabled first, so an exception
	/// there also skips rotation and window.
	/// </summary>
	private void HandleStartupTasks()
	{
		if (_mountSettings != null && _mountSettings.AutoEnableMotorsOnConnect)
		{
			_log.Info("Auto-enabling motors");
			try
			{
				Axis.MountAxis0.Enable();
				Axis.MountAxis1.Enable();
			}
			catch (Exception ex)
			{
				Notification.Warning("Error auto-enabling mount motors: " + ex.Message);
			}
		}
		
		if (_domeSettings != null && _domeSettings.AutoEnableMotorsOnConnect)
		{
			_log.Info("Auto-enabling dome motors");
			try
			{
				Axis.DomeShutter.Enable();
				Axis.DomeRotation.Enable();
				if (Axis.DomeWindow.Exists)
					Axis.DomeWindow.Enable();
			}
			catch (Exception ex)
			{
				Notification.Warning("Error auto-enabling dome shutter motor: " + ex.Message);
			}
		}

		// Following is started through DomeManager, which leads back to MotionController_Follow
		// setting the follow flags read by CommLoop.
		if (_domeSettings != null && _domeSettings.AutoFollowMountOnConnect)
		{
			_log.Info("Auto-enabling dome following");
			try
			{
				if (Axis.DomeRotation.Exists)
					App.DomeManager.RotationFollowMount();
				if (Axis.DomeWindow.Exists)
					App.DomeManager.WindowFollowMount();
			}
			catch (Exception ex)
			{
				Notification.Warning("Error auto-enabling dome mount following: " + ex.Message);
			}
		}

		if (_focuserSettings.TryGetValue(AxisRole.Focuser1, out var focuser1Settings) && focuser1Settings.AutoEnableMotorsOnConnect.Value)
		{
			_log.Info("Auto-enabling focuser1 motor");
			try
			{
				Axis.Focuser1.Enable();
			}
			catch (Exception ex)
			{
				Notification.Warning("Error auto-enabling focuser1 motor: " + ex.Message);
			}
		}
		
		if (_focuserSettings.TryGetValue(AxisRole.Focuser2, out var focuser2Settings) && focuser2Settings.AutoEnableMotorsOnConnect.Value)
		{
			_log.Info("Auto-enabling focuser2 motor");
			try
			{
				Axis.Focuser2.Enable();
			}
			catch (Exception ex)
			{
				Notification.Warning("Error auto-enabling focuser2 motor: " + ex.Message);
			}
		}
		
		if (_rotatorSettings.TryGetValue(AxisRole.Rotator1, out var rotator1Settings) && rotator1Settings.AutoEnableMotorsOnConnect.Value)
		{
			_log.Info("Auto-enabling rotator1 motor");
			try
			{
				Axis.Rotator1.Enable();
			}
			catch (Exception ex)
			{
				Notification.Warning("Error auto-enabling rotator1 motor: " + ex.Message);
			}
		}
		
		if (_rotatorSettings.TryGetValue(AxisRole.Rotator2, out var rotator2Settings) && rotator2Settings.AutoEnableMotorsOnConnect.Value)
		{
			_log.Info("Auto-enabling rotator2 motor");
			try
			{
				Axis.Rotator2.Enable();
			}
			catch (Exception ex)
			{
				Notification.Warning("Error auto-enabling rotator2 motor: " + ex.Message);
			}
		}
	}


	/// <summary>
	/// Waits at most 20 × 100 ms = 2 seconds for the loop to stop. The high-frequency log is closed
	/// and the client disconnected whether or not it stopped. When CommLoop itself calls this after
	/// a failure, _terminated is already true, so the wait ends at once.
	/// </summary>
	public override void Disconnect()
	{
		lock (_connectLock)
		{
			if (IsConnected)
			{
				// Terminate the communcation loop
				_terminateRequested = true;

				// Wait for thread to terminate
				for (int i = 0; i < 20; i++)
				{
					if (_terminated)
						break;
					Thread.Sleep(100);
				}
			}

			// Stop logs
			CloseHighFreqLog();
			
			// Disconnect
			_client.Disconnect();
		}
	}

	/// <summary>
	/// Commands run in FIFO order, one per loop cycle. A command queued while the loop is not
	/// running waits until a loop picks it up.
	/// </summary>
	public void EnqueueCommand(Action command)
	{
		lock (_commandQueueLock)
		{
			_commandQueue.Enqueue(command);
		}
	}

	/// <summary>
	/// Only records the request through the queue. The file itself is created at the end of a later
	/// loop cycle, after the current row is finished.
	/// </summary>
	public void StartHighFreqLog(string description = null)
	{
		EnqueueCommand(() => {
			_newHighFreqLogRequested = true;
			_newHighFreqLogDescription = description;
		});
	}

	public void StopHighFreqLog()
	{
		EnqueueCommand(() => {
			_stopHighFreqLogRequested = true;
		});
	}

	/// <summary>
	/// The file name uses local time to the second plus an optional description, for example
	/// "ECatHighFreqData_&lt;date&gt; &lt;time&gt; &lt;description&gt;.csv". Because the file is
	/// opened with AppendText, a second log with the same name in the same second appends to the
	/// first. On any error, a warning is shown and _dataLogger is left null, which silently turns
	/// logging off.
	/// </summary>
	private void CreateHighFreqLog(string? description = null)
	{
		// Close existing file if needed
		CloseHighFreqLog();

		var filename = "ECatHighFreqData_" + DateTime.Now.ToString("yyyy-MM-dd HH_mm_ss");
		if (description != null)
			filename += " " + description;
		filename += ".csv";
		var path = Path.Combine(_controllerSettings.HighFreqLogDirectory, filename);
		try
		{
			PathUtil.EnsureDirectoryExistsForFile(path);
			_dataLogger = File.AppendText(path);
			WriteDataLogHeader();

			// Calculate the next rollover time, snapped to the configured interval
			if (_highFreqLogRolloverIntervalSeconds > 0)
			{
				_nextHighFreqLogRollverUtcTime = MathUtil.NextMultipleOfSeconds(DateTime.UtcNow, _highFreqLogRolloverIntervalSeconds);
				_log.Info($"High frequency log will roll over at next {_highFreqLogRolloverIntervalSeconds} second interval ({_nextHighFreqLogRollverUtcTime})");
			}
			else
			{
				_log.Info("No high-frequency log rollover interval configured.");
				_nextHighFreqLogRollverUtcTime = DateTime.MaxValue;
			}
			
		}
		catch (Exception ex)
		{
			Notification.Warning("Error opening high-freq log '" + path + "': " + ex.Message);
			_dataLogger?.Close();
			_dataLogger = null;
		}
	}

	/// <summary>
	/// Close errors are swallowed so that disconnect and rollover always continue. The writer is
	/// dropped even if Close failed.
	/// </summary>
	private void CloseHighFreqLog()
	{
		if (_dataLogger != null)
		{
			try
			{
				_dataLogger.Close();
			}
			catch
			{
			}
			_dataLogger = null;
		}
	}
	
	/// <summary>
	/// Rollover opens a new file without a description. CreateHighFreqLog then schedules the next
	/// rollover time.
	/// </summary>
	private void CheckHighFreqLogRollover()
	{
		if (_dataLogger == null)
			return;
		if (DateTime.UtcNow >= _nextHighFreqLogRollverUtcTime)
		{
			// Roll over the log
			_log.Info("Rolling over high-frequency log file");
			CreateHighFreqLog();
		}
	}

	/// <summary>
	/// The column order must match the sequence of LogPartialValues calls in CommLoop. That
	/// sequence is: round trip, then ten values per existing mount axis, then three goto values per
	/// mount axis, then loop time, then ten values per existing dome axis. When the mount is not
	/// tracking, CommLoop writes six zeros in place of the goto columns.
	/// </summary>
	private void WriteDataLogHeader()
	{
		_dataLogger.Write("# PDO round trip (µsec), ");
		foreach (var axis in _myAxes.MountAxes)
		{
			if (!axis.Exists)
				continue;
			var axisRole = axis.Role;
			_dataLogger.Write($"{axisRole} UTC timestamp, ");
			_dataLogger.Write($"{axisRole} Position (degs), ");
			_dataLogger.Write($"{axisRole} Position setpoint (degs), ");
			_dataLogger.Write($"{axisRole} Following Error (arcsec), ");
			_dataLogger.Write($"{axisRole} Setpoint generator velocity (degs/sec), ");
			_dataLogger.Write($"{axisRole} Motor velocity (degs/sec), ");
			_dataLogger.Write($"{axisRole} Dist to target (arcsec), ");
			_dataLogger.Write($"{axisRole} Target position (degs), ");
			_dataLogger.Write($"{axisRole} Target velocity (degs), ");
			_dataLogger.Write($"{axisRole} Motor current (amps), ");
			
		}

		foreach (var axis in _myAxes.MountAxes)
		{
			if (!axis.Exists)
				continue;
			var axisRole = axis.Role;
			_dataLogger.Write($"{axisRole} GotoTarget (degs), ");
			_dataLogger.Write($"{axisRole} Goto Vel (degs/sec), ");
			_dataLogger.Write($"{axisRole} Goto Accel (degs/sec2), ");
		}
		
		_dataLogger.Write("Comm loop time (msec), ");
		
		foreach (var axis in _myAxes.DomeAxes)
		{
			if (!axis.Exists)
				continue;
			var axisRole = axis.Role;
			_dataLogger.Write($"{axisRole} UTC timestamp, ");
			_dataLogger.Write($"{axisRole} Position (degs), ");
			_dataLogger.Write($"{axisRole} Position setpoint (degs), ");
			_dataLogger.Write($"{axisRole} Following Error (arcsec), ");
			_dataLogger.Write($"{axisRole} Setpoint generator velocity (degs/sec), ");
			_dataLogger.Write($"{axisRole} Motor velocity (degs/sec), ");
			_dataLogger.Write($"{axisRole} Dist to target (arcsec), ");
			_dataLogger.Write($"{axisRole} Target position (degs), ");
			_dataLogger.Write($"{axisRole} Target velocity (degs), ");
			_dataLogger.Write($"{axisRole} Motor current (amps), ");
			
		}
		
		_dataLogger.WriteLine();
		_dataLogger.Flush();
	}
	
	private void CreateCommLog()
	{
		// Create communication log file.
		try
		{
			// RollingFileWriter caps the file size and the number of archived files according to
			// the controller settings.
			var path = Path.Combine(_controllerSettings.CommLogDirectory, "CommLog.txt");
			var writer = new RollingFileWriter(path);
			writer.MaxFileSizeBytes = _controllerSettings.CommLogMaxFileSizeBytes;
			writer.MaxNumArchivedFiles = _controllerSettings.CommLogMaxNumFiles;
			_client.StartLogging(writer);
			Notification.Warning("Logging TalsaRen communication to " + path + ". These files can become quite large.");
		}
		catch (Exception ex)
		{
			Notification.Warning("Error creating communication log: " + ex.Message);
		}
	}


	/// <summary>
	/// Updates every existing axis from one status snapshot. The snapshot is either the one
	/// returned by the previous multi-axis command or a fresh GetStatus. It is also stored in
	/// _lastECatStatus for logging and the homing script. The method runs each cycle and again
	/// after each enable or disable request.
	/// </summary>
	private TalsaRenStatus UpdateStatus()
	{
		// Update our in-memory representation of the controller's/axes' status
		TalsaRenStatus status;
		if (_multiGotoStatus != null)
		{
			status = _multiGotoStatus;
			_multiGotoStatus = null;
		}
		else
		{
			status = _client.GetStatus();
		}
		_lastECatStatus = status;

		for (int i = 0; i < status.NumAxes; i++)
		{
			// Status entries are indexed by network position. GetByApAddressAbs maps a position
			// back to its axis, and positions with no existing axis are skipped.
			var axis = _myAxes?.GetByApAddressAbs(i);
			if (axis == null || !axis.Exists)
				continue;
			var axisStatus = status.Axis[i];

			// Focuser homing adapters receive every status update so the running FindHomeScript
			// can see the axis state.
			if (_findHomeAxisAdapter.TryGetValue(axis.Role, out var homeAxisAdapter))
				homeAxisAdapter.AxisStatusReceived(axisStatus);

			axis.IsEnergized = axisStatus.IsMotorEnabled;
			axis.IsEmergencyStopPressed = axisStatus.EmergencyStopPressed;
			
			if (axisStatus.MotorFault)
			{
				// The MF fault code is read only on the first cycle of a fault. The description
				// therefore reflects the fault at its onset. HasError clears as soon as the status
				// no longer reports a motor fault.
				if (!axis.HasError)
				{
					var errNum = _client.ElmoGetInt(axis.SdoIndex, "MF");
					var errDescs = ElmoDriveFault.GetDescriptions((uint)errNum);
					var errStr = string.Join(", ", errDescs);
					axis.ErrorDescription = errStr;
				}
				axis.HasError = true;
			}
			else
			{
				axis.HasError = false;
			}

			axis.MotorCountsRaw = axisStatus.ActualPosCounts;
			axis.MotorServoFollowingErrorCounts_TargetMinusActual = axisStatus.FollowingErrorCounts;
			axis.SetpointGeneratorVelocityPerSec = axis.MotorCountsToAngle(axisStatus.DemandVelCountsPerSec);
			axis.CurrentAmps = TalsaRenClient.RawTorqueToCurrentAmps(
				axis.ContinuousCurrentAmps, axisStatus.ActualTorqueRaw);

			// Calulate position as an angle
			axis.MotorPosition = axis.MotorCountsToAngle(axis.MotorCountsRaw);

			// Finally, update position timestamp
			if (_masterToPcTimeOffset == TimeSpan.MinValue)
			{
				// We'll estiumate the difference between master and PC clocks,
				// knowing that master clock is slightly later
				_masterToPcTimeOffset = status.LocalReceiveDateTimeUtc - status.DCDateTime;
			}
			axis.PositionTimestampUtc = status.DCDateTime + _masterToPcTimeOffset;

			axis.StdPosition = axis.MotorPosition;
			axis.EstimatedMotorVelocityPerSec = axis.MotorCountsToAngle(axisStatus.ActualVelCountsPerSec);
		}
		
		if (this.IsFollowingTarget)
		{
			foreach (var axis in _myAxes.MountAxes)
			{
				if (!axis.Exists)
					continue;
				var axisMountNum = MotionControllerTarget.AxisToMountAxisNum(axis);
				// DistToTarget compares the measured position with the target at the same
				// timestamp. TargetPositionNow instead evaluates the target at the current PC
				// time.
				axis.DistToTarget = axis.StdPosition - this.CurrentTarget.AxisPosAtTime(axisMountNum, axis.PositionTimestampUtc);
				axis.TargetPositionNow = this.CurrentTarget.AxisPosAtTime(axisMountNum, DateTime.UtcNow);
				axis.TargetVelocityNow = this.CurrentTarget.AxisRatePerSec[axisMountNum];
			}
		}
		else
		{
			// Without a target, the mount target fields are zeroed so the CSV columns and
			// throttling see no outstanding distance.
			foreach (var axis in _myAxes.MountAxes)
			{
				if (!axis.Exists)
					continue;
				axis.DistToTarget = Angle.Zero;
				axis.TargetPositionNow = Angle.Zero;
				axis.TargetVelocityNow = Angle.Zero;
			}
		}

		// Check unwinder class
		if (_mountSettings != null && _mountSettings.UnwinderSettings.MonitorSensors)
		{
			// When sensor monitoring is on, the azimuth unwinder is checked every cycle.
			// CheckAxis0UnwinderState disables the axis if the sensors disagree.
			if (_myAxes.MountAxis0.Exists)
				CheckAxis0UnwinderState(status.Axis[_myAxes.MountAxis0.ApAddressAbs]);
		}
		
		return status;
	}	

	/// <summary>
	/// Each value is written with a trailing ", ". Doubles use invariant formatting, DateTimes use
	/// microsecond resolution, and everything else uses ToString. Values are written to the current
	/// row without ending it.
	/// </summary>
	private void LogPartialValues(params object[] values)
	{
		if (_dataLogger == null)
			return;
		foreach (var value in values)
		{
			string str;
			if (value is double doubleValue)
				str = doubleValue.ToStringInvariant();
			else if (value is DateTime dateTimeValue)
				str = dateTimeValue.ToString("yyyy-MM-dd HH:mm:ss.ffffff");
			else
				str = value.ToString();
			_dataLogger.Write(str + ", ");
		}
	}

	/// <summary>
	/// Called with no arguments at the end of each loop cycle, it writes only the newline that ends
	/// the CSV row.
	/// </summary>
	private void LogValues(params object[] values)
	{
		if (_dataLogger == null)
			return;
		LogPartialValues(values);
		_dataLogger.WriteLine();
	}

	/// <summary>
	/// Unwinds the azimuth by whole turns so it lands within ±180 degrees of the dome's position
	/// minus the stored offset. For example, dome 370 degrees, offset 0 and mount 10 degrees give
	/// needsToTraverse = 360 and floor((360+180)/360) = 1, so one revolution is added. A difference
	/// of 170 gives floor(350/360) = 0 and no unwind.
	/// </summary>
	private void UnwindAbsoluteEncoderBasedOnDome()
	{
		var mountAxis = _myAxes.MountAxis0;
		var domeAxis = _myAxes.DomeRotation;
		
		var status = _client.GetStatus();
		var mountAxisStatus = status.Axis[mountAxis.ApAddressAbs];
		var domeAxisStatus = status.Axis[domeAxis.ApAddressAbs];

		var mountPositionD = mountAxis.MotorCountsToAngle(mountAxisStatus.ActualPosCounts).Degs;
		var domePositionD = domeAxis.MotorCountsToAngle(domeAxisStatus.ActualPosCounts).Degs - DomeToMountAzimuthOffset.Degs;

		var needsToTraverse = domePositionD - mountPositionD;

		
		var numRevsToUnwind = (int)Math.Floor((needsToTraverse + 180) / 360);
		
		if (numRevsToUnwind != 0)
		{
			// perform the unwind
			_log.Info($"Unwinding axis. Dome position: {domePositionD}; Mount position: {mountPositionD}; Revs to unwind: {numRevsToUnwind}");
			DoUnwind(mountAxis, numRevsToUnwind);
		}
		else
		{
			_log.Info($"Skipping unwinding. Dome position: {domePositionD}; Mount position: {mountPositionD}");
		}
	}
	
	/// <summary>
	/// Rejects any encoder type other than 5 with an exception, which makes Connect fail. Input1 is
	/// read as the clockwise region switch and Input2 as the counter-clockwise one; they are passed
	/// to Unwind in CCW, CW order. The unwinder's revolution count is applied only when non-zero.
	/// </summary>
	private void UnwindAbsoluteEncoderIfNeeded(TalsaRenAxis axis, AbsoluteEncoderUnwinder unwinder)
	{
		var myNodeID = axis.SdoIndex;

		// Sanity check - confirm the encoder type is the absolute type
		var encoderType = _client.ElmoGetInt(myNodeID, "CA[41]");
		if (encoderType != 5)
			throw new Exception($"Cannot unwind absolute encoder for encoder type {encoderType}");

		// Retrieve current position from the controller
		var status = _client.GetStatus();
		var axisStatus = status.Axis[axis.ApAddressAbs];
		var currentMotorPosCounts = axisStatus.ActualPosCounts;
		var currentMotorPosDegs = axis.MotorCountsToAngle(currentMotorPosCounts).Degs;

		var switchStateCw = axisStatus.Input1;
		var switchStateCcw = axisStatus.Input2;

		// Compute how many revs we need to unwind
		var result = unwinder.Unwind(currentMotorPosDegs, switchStateCcw, switchStateCw);
		_log.Info(result.ToString());
		
		if (result.NumRevsToUnwind != 0)
		{
			DoUnwind(axis, result.NumRevsToUnwind);
		}
	}
	
	/// <summary>
	/// The altitude is unwound at most one turn. Above 190 degrees one revolution is removed, and
	/// below -10 degrees one is added. For example, 355 degrees becomes -5, and 100 degrees is left
	/// alone.
	/// </summary>
	private void UnwindAltitudeAbsoluteEncoderIfNeeded(TalsaRenAxis axis)
	{
		var myNodeID = axis.SdoIndex;

		// Sanity check - confirm the encoder type is the absolute type
		var encoderType = _client.ElmoGetInt(myNodeID, "CA[41]");
		if (encoderType != 5)
			throw new Exception($"Cannot unwind absolute encoder for encoder type {encoderType}");

		// Retrieve current position from the controller
		var status = _client.GetStatus();
		var axisStatus = status.Axis[axis.ApAddressAbs];
		var currentMotorPosCounts = axisStatus.ActualPosCounts;
		var currentMotorPosDegs = axis.MotorCountsToAngle(currentMotorPosCounts).Degs;

		//Compute how many revs we need to unwind
		var numRevsToUnwind = 0;
		if (currentMotorPosDegs > 190)
			numRevsToUnwind = -1;
		else if (currentMotorPosDegs < -10)
			numRevsToUnwind = 1;

		if (numRevsToUnwind != 0)
		{
			_log.Info($"Unwinding altitude axis by {numRevsToUnwind} rev. Current position: {currentMotorPosDegs} degs");
			DoUnwind(axis, numRevsToUnwind);
		}
		else
		{
			_log.Info($"No need to unwind altitude axis encoder. Current position: {currentMotorPosDegs} degs");
		}
	}
	
	/// <summary>
	/// Re-homes the drive to the same physical position expressed revsToUnwind turns away. For
	/// example, at 10,000 counts with 67,108,864 counts per rev and revsToUnwind = -1, HM[2]
	/// becomes 10,000 - 67,108,864 = -67,098,864. The drive's HM[7] is then read back, and its
	/// difference from the pre-unwind count is logged as a possible loss.
	/// </summary>
	private void DoUnwind(TalsaRenAxis axis, int revsToUnwind)
	{
		var myNodeID = axis.SdoIndex;
		
		// Call ELMO's home command with negative counts to unwind encoder
		// This both sets the encoder position and aligns the commanded position
		
		// Set homing acceleration (HM[3]) to 0 (max speed)
		// Set homing deceleration (HM[4]) to 0 (max speed)
		// Set homing velocity (HM[5]) to 0 (max speed)
		// Setting them to zero seems to work correctly.
		_client.ElmoSetInt(myNodeID, "HM[3]", 0);
		_client.ElmoSetInt(myNodeID, "HM[4]", 0);
		_client.ElmoSetInt(myNodeID, "HM[5]", 0);
		
		// Retrieve current position from the controller
		var status = _client.GetStatus();
		var axisStatus = status.Axis[axis.ApAddressAbs];
		var currentMotorPosCounts = axisStatus.ActualPosCounts;
		
		// Set homing offset (HM[2]) to raw counts + revsToUnwind
		var newMotorPosCounts = (Int32)MathUtil.RoundInt(currentMotorPosCounts + revsToUnwind * axis.MotorCountsPerRev);
		_client.ElmoSetInt(myNodeID, "HM[2]", newMotorPosCounts);
		
		// Trigger homing
		_client.ElmoSetInt(myNodeID, "HM[1]", 1);
		
		// Calculate how much this unwind changed the axis position
		var newActualPosCounts = _client.ElmoGetInt(myNodeID, "HM[7]");
		var deltaMotorPosCounts = currentMotorPosCounts - newActualPosCounts;
		var deltaDegs = axis.MotorCountsToAngle(deltaMotorPosCounts);
		
		_log.Info($"Unwound {axis.Role} {revsToUnwind*360} degs from {currentMotorPosCounts} to {newMotorPosCounts} counts. Possible loss of {deltaMotorPosCounts} counts ({deltaDegs.TotalArcsec} arcsec)");
	}

	/// <summary>
	/// Caches the last SD value written per axis. The drive is written only when the requested
	/// acceleration changes, so repeated cycles at the same acceleration cost no extra transfer.
	/// </summary>
	private void EnsureSDValueUnclamped(TalsaRenAxis axis, int axisAccelCountsPerSec)
	{
		if (axisAccelCountsPerSec == axis.LastSDSet)
			return;
		
		_log.Info($"Axis {axis.Role}: updating SD value from {axis.LastSDSet} to {axisAccelCountsPerSec}");
		
		_client.ElmoSetInt(axis.SdoIndex, "SD", axisAccelCountsPerSec);
		axis.LastSDSet = axisAccelCountsPerSec;
	}

	/// <summary>
	/// Computes dome commands from the mount's commands and positions. When both the leader's
	/// remaining distance to target and the leader-plus-offset versus follower error lie within the
	/// deadband, the follower simply targets the leader's current position plus offset at the given
	/// limits, and the leader values pass through unchanged. Otherwise both are throttled. Returned
	/// values are leader velocity, leader acceleration, follower stop, follower velocity and
	/// follower acceleration, in each axis's own counts.
	/// </summary>
	private (int, int, int, int, int) GetThrottleParameters(
		TalsaRenAxis leaderAxis, TalsaRenAxis followerAxis, 
		int leaderStopAtPosCounts, int leaderVelCounts, int leaderAccelCounts, 
		Angle axisOffset, Angle maxVelPerSec, 
		Angle maxAccPerSecSqr, 
		double deadband, double kP)
	{
		var dp1 = leaderAxis.MotorPosition + axisOffset;
		var dp2 = followerAxis.MotorPosition;
		var error = dp1.Degs - dp2.Degs;

		int followerStop = followerAxis.AngleToIntMotorCounts(dp1);
		int followerVelLimit = followerAxis.AngleToIntMotorCounts(maxVelPerSec);
		int followerAccelLimit = followerAxis.AngleToIntMotorCounts(maxAccPerSecSqr);
		// The follower's stop moves to the leader's commanded stop plus offset. Its velocity and
		// acceleration become the smaller of its limits and the leader's, converted through
		// degrees. The leader's velocity and acceleration are then recomputed from those follower
		// values, so both axes move at matched angular rates.
		if (Math.Abs(leaderAxis.DistToTarget.Degs) > deadband || Math.Abs(error) > deadband)
		{
			// The dome is too far from the mount center position or
			// it's still moving towards the mount position.
			// Do some throttling to avoid/reduce overshooting.

			// Retain original intention, but throttle vel & accel to
			// the new position (the mount converted to dome units).
			var domeTargetPosAngle = leaderAxis.MotorCountsToAngle(leaderStopAtPosCounts) + axisOffset;
			followerStop = followerAxis.AngleToIntMotorCounts(domeTargetPosAngle);
			followerVelLimit = followerAxis.AngleToIntMotorCounts(Angle.FromDegs(Math.Min(followerAxis.MaxVelPerSec.Degs, leaderAxis.MotorCountsToAngle(leaderVelCounts).Degs)));
			followerAccelLimit = MathUtil.RoundInt(Math.Min(maxAccPerSecSqr.Degs, leaderAxis.MotorCountsToAngle(leaderAccelCounts).Degs) / 360 * followerAxis.MotorCountsPerRev);
			leaderVelCounts = leaderAxis.AngleToIntMotorCounts(followerAxis.MotorCountsToAngle(followerVelLimit));
			leaderAccelCounts = leaderAxis.AngleToIntMotorCounts(followerAxis.MotorCountsToAngle(followerAccelLimit));

			// Dome throttling
			var errorExceedsLimit = (domeTargetPosAngle.Degs - dp1.Degs > 0);
			// movingTowardsMount is true when the error and the leader's direction of travel have
			// opposite signs. In that case the follower's velocity is reduced; otherwise the
			// leader's is.
			var movingTowardsMount = ((error < 0) & errorExceedsLimit) || ((error > 0) & !errorExceedsLimit);
			// The proportional reduction is kP × |error| degrees per second. For example, a 4
			// degree error with kP 0.3 removes 1.2 degrees per second. It is zero when this branch
			// was entered only because of the leader's distance to target.
			double delta_v = kP * Math.Abs(error);
			if (Math.Abs(error) < deadband)
				delta_v = 0;
			if (movingTowardsMount)
			{
				followerVelLimit = Math.Max(0, followerVelLimit - followerAxis.AngleToIntMotorCounts(Angle.FromDegs(delta_v)));	// no negative vel limits
			}
			else
			{
				leaderVelCounts = Math.Max(0, leaderVelCounts - leaderAxis.AngleToIntMotorCounts(Angle.FromDegs(delta_v)));	// no negative vel limits
			}
		}
		
		return (leaderVelCounts, leaderAccelCounts, followerStop, followerVelLimit, followerAccelLimit);
	}

	/// <summary>
	/// Makes the follower chase the leader's current position and the velocity last sent to the
	/// leader's drive, in degrees with no offset applied. The rate comes from CalcTargetRate within
	/// the follower's limits. The follower's maximum acceleration is returned unchanged.
	/// </summary>
	private (Angle ratePerSec, Angle accelPerSecSqr) ChaseAxis(
		MotionControllerAxis leaderAxis, 
		MotionControllerAxis followerAxis)
	{
		double allowedVelPerSec = followerAxis.MaxVelPerSec.Degs;
		double allowedAccPerSec = followerAxis.MaxAccPerSecSqr.Degs;
		double operatingPosFollowerAzimuth = followerAxis.MotorPosition.Degs;
		double desiredPosFollowerAzimuth = leaderAxis.MotorPosition.Degs;
		double desiredVelFollowerAzimuth = leaderAxis.VelocityPerSecSentToDrive.Degs;
		var operatingVelFollowerAzimuth = followerAxis.EstimatedMotorVelocityPerSec.Degs;
		var targetRatePerSec = VelocityControl.CalcTargetRate(desiredPosFollowerAzimuth, desiredVelFollowerAzimuth, operatingPosFollowerAzimuth, 
			operatingVelFollowerAzimuth, allowedVelPerSec, allowedAccPerSec, this.PathTimeConstant);
		
		return (Angle.FromDegs(targetRatePerSec), followerAxis.MaxAccPerSecSqr);
	}

	protected override void CommLoop()
	{
		// Both flags are reset on entry, so a loop restarted after an earlier Disconnect runs
		// until a new request.
		_terminateRequested = false;
		_terminated = false;

		try
		{
			var commLoopTime = Stopwatch.StartNew();
			
			var profileWatch = Stopwatch.StartNew();
			// With a period of 0 ms, ElapsedMilliseconds >= profileMsPerRun is always true, so the
			// multi-move command is sent on every cycle.
			const int profileMsPerRun = 0;
			while (!_terminateRequested)
			{
				// Performance debugging: roughly record the time
				// of all major operations in the comm loop.
				StringBuilder benchmarkStr = new StringBuilder() ;
				void MarkTime(String mark)
				{
					benchmarkStr.AppendLine($"{commLoopTime.Elapsed.TotalMilliseconds:0.0}: {mark}");
				}

				MarkTime("Begin");
				
				// Update status
				TalsaRenStatus status = UpdateStatus();
				// The PDO round-trip time starts each CSV row, matching the first header column.
				this.LogPartialValues(status != null ? status.PDORoundTripUsec : -1);

				MarkTime("Status updated");

				// Enable and disable requests are applied before motion, so an axis enabled this
				// cycle is already energized for the commands below.
				HandleIncomingCommands();

				MarkTime("Handled incoming commands");

				// Build log buffer
				foreach (var axis in _myAxes.MountAxes)
				{
					if (!axis.Exists)
						continue;
					double axisPos = 0;
					if (_lastECatStatus != null)
					{
						// The logged setpoint is the target position the controller reported in
						// the latest status.
						axisPos = axis.MotorCountsToAngle(_lastECatStatus.Axis[axis.ApAddressAbs].TargetPosCounts).Degs;
					}
					LogPartialValues(axis.PositionTimestampUtc, axis.MotorPosition.Degs, axisPos, axis.MotorServoFollowingError_TargetMinusActual.TotalArcsec, axis.SetpointGeneratorVelocityPerSec.Degs, axis.EstimatedMotorVelocityPerSec.Degs, axis.DistToTarget.TotalArcsec, axis.TargetPositionNow.Degs, axis.TargetVelocityNow.Degs, axis.CurrentAmps);
				}
				
				MarkTime("Values logged");

				var isMountMoving = false;
				bool useMultiGoto = _mountSettings != null && _mountSettings.UseMultiGoto;

				// Tracking runs only while the target is within its time window. Outside it, the
				// hold branch below commands the axes to stop.
				if (IsFollowingTarget && CurrentTarget.IsWithinTimeWindow)
				{
					var axis2Counts = new int[2];
					var axis2VelCounts = new int[2];
					var axis2AccelCounts = new int[2];
					
					var trajectories = new TalsaRenMultiMotionCommand();
					
					// Note following states
					foreach (var axis in _myAxes.MountAxes)
					{
						Angle maxVelPerSec = axis.MaxVelPerSec;
						Angle maxAccPerSecSqr = axis.MaxAccPerSecSqr;

						// While the dome follows, the azimuth is limited to the slower of the
						// mount and dome speeds and accelerations so the dome can keep up.
						if (_domeRotationFollowingMount && axis.Role == AxisRole.MountAxis0)
						{
							var axisDomeRotation = _myAxes[AxisRole.DomeRotation];
							maxVelPerSec = Angle.Min(maxVelPerSec, axisDomeRotation.MaxVelPerSec);
							maxAccPerSecSqr = Angle.Min(maxAccPerSecSqr, axisDomeRotation.MaxAccPerSecSqr);
						}
						GetMovingTargetParams(axis, maxVelPerSec, maxAccPerSecSqr,
							out int axisAccelTicksPerSec, out int axisAbsTicksPerSec, out int axisStopAtPosTicks);
						
						// Always ensure unclamped, even when handling profiled trajectories,
						// because the status loop still handles SD clamped.
						EnsureSDValueUnclamped(axis, axisAccelTicksPerSec);

						// On every tracking cycle where the dome follows and the azimuth is
						// energized, a dome goto is sent. The azimuth's velocity and acceleration
						// are replaced by the throttled values before they are sent or stored.
						if (_domeRotationFollowingMount && (int)axis.Role == RALRIVIK_AXIS_AZIMUTH && 
						    axis.IsEnergized)
						{
							var axisDomeRotation = _myAxes[AxisRole.DomeRotation];
							var kP = 0.3;
							var deadband = Math.Abs(_maxDomeOffsetWhileFollowing.Degs);
							
							var (newAxisAbsTicksPerSec, newAxisAccelTicksPerSec, domeStopAtPosCounts, domeAbsTicksPerSec, domeAccelTicksPerSec) = GetThrottleParameters(
								axis, axisDomeRotation, 
								axisStopAtPosTicks, axisAbsTicksPerSec, axisAccelTicksPerSec, 
								DomeToMountAzimuthOffset, maxVelPerSec, maxAccPerSecSqr,
								deadband, kP);
							
							axisAccelTicksPerSec = newAxisAccelTicksPerSec;
							axisAbsTicksPerSec = newAxisAbsTicksPerSec;

							EnsureSDValueUnclamped(axisDomeRotation, domeAccelTicksPerSec);

							_client.Goto(axisDomeRotation.ApAddressAbs, domeStopAtPosCounts, domeAbsTicksPerSec,
								domeAccelTicksPerSec, domeAccelTicksPerSec);
						}

						// Dome window follows the mount altitude axis
						if (_domeWindowFollowingMount && axis.Role == AxisRole.MountAxis1 && axis.IsEnergized && _myAxes.DomeWindow.Exists)
						{
							var axisWindow = _myAxes[AxisRole.DomeWindow];
							var (vel, acc) = ChaseAxis(axis, axisWindow);
							var preReduction = 1.5;
							var relPos = VelocityControl.CalcRelativeStopPositionForVelocity(axisWindow.EstimatedMotorVelocityPerSec.Degs, vel.Degs, acc.Degs, preReduction);
							var velC = axisWindow.AngleToIntMotorCounts(vel);
							var accC = axisWindow.AngleToIntMotorCounts(acc);
							var posC = axisWindow.AngleToIntMotorCounts(axisWindow.MotorPosition + Angle.FromDegs(relPos));

							EnsureSDValueUnclamped(axisWindow, accC);
							velC = Math.Abs(velC);
							_client.Goto(axisWindow.ApAddressAbs, posC, velC, accC, accC);
						}

						// Exactly one of three ways to command the mount is used. Multi-goto
						// collects values indexed by ApAddressAbs into two-element arrays, so it
						// requires the mount axes at network positions 0 and 1. Profiled mode adds
						// a trajectory per axis. Otherwise a plain goto is sent per axis.
						if (useMultiGoto)
						{
							axis2Counts[axis.ApAddressAbs] = axisStopAtPosTicks;
							axis2VelCounts[axis.ApAddressAbs] = axisAbsTicksPerSec;
							axis2AccelCounts[axis.ApAddressAbs] = axisAccelTicksPerSec;
						}
						else if (_useProfiledPathFollowing)
						{
							var mountAxisNum = MotionControllerTarget.AxisToMountAxisNum(axis);
							
							var posNow = this.CurrentTarget.AxisPosAtTime(mountAxisNum, axis.PositionTimestampUtc);
							var rateNow = this.CurrentTarget.AxisRatePerSec[mountAxisNum];

							var leadTimeNsec = TalsaRenStatus.DateTimeToDCTimeNSec(axis.PositionTimestampUtc);

							// Look ahead along the current rate by the time needed to reach max velocity
							var velToAccRatio = axis.MaxVelPerSec.Rads / axis.MaxAccPerSecSqr.Rads;
							var startPos = posNow;
							var projectedPos = posNow + velToAccRatio * rateNow;

							// Do not cross the soft limit
							var hardPosLimit = axis.PositiveSoftwareLimit;
							var hardNegLimit = axis.NegativeSoftwareLimit;
							if (startPos > hardPosLimit || projectedPos > hardPosLimit)
							{
								posNow = hardPosLimit;
								rateNow = Angle.Zero;
							}
							if (startPos < hardNegLimit || projectedPos < hardNegLimit)
							{
								posNow = hardNegLimit;
								rateNow = Angle.Zero;
							}
							_log.Debug($"MultiMove axis {axis.ApAddressAbs} to {posNow} rate {rateNow} maxVel {axis.MaxVelPerSec} maxAcc {axis.MaxAccPerSecSqr}");
							trajectories.Add(TalsaRenAxisMotionRequest.ProfiledPolynomialPlusSquare(TalsaRenMotionType.MultiMoveRapidTrajectoryWithIoTrigger, 
								axis.ApAddressAbs, 
								0,
								axis.AngleToIntMotorCounts(posNow),
								axis.AngleToIntMotorCounts(rateNow),
								0,
								0, 
								0,
								0, 
								axis.AngleToIntMotorCounts(axis.MaxVelPerSec),
								axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr),
								0.006d));
						}
						else
						{
							_client.Goto(axis.ApAddressAbs, axisStopAtPosTicks, axisAbsTicksPerSec, axisAccelTicksPerSec, axisAccelTicksPerSec);
						}

						// The goto columns are logged from the computed counts, including in
						// profiled mode where the counts were not sent as a goto.
						Angle axisStopAtPosAngle = axis.MotorCountsToAngle(axisStopAtPosTicks);
						Angle axisVel = axis.MotorCountsToAngle(axisAbsTicksPerSec);
						Angle axisAccel = axis.MotorCountsToAngle(axisAccelTicksPerSec);

						LogPartialValues(axisStopAtPosAngle.Degs, axisVel.Degs, axisAccel.Degs);
						isMountMoving = true;
					}

					if (useMultiGoto)
					{
						// One combined call carries both axes. The status it returns is used by
						// the next UpdateStatus in place of a separate poll.
						_multiGotoStatus = _client.MultiGotoWithStatus(axis2Counts[0], axis2VelCounts[0], axis2AccelCounts[0], axis2AccelCounts[0], axis2Counts[1], axis2VelCounts[1], axis2AccelCounts[1], axis2AccelCounts[1]);
					}
					else if (_useProfiledPathFollowing)
					{
						if (profileWatch.ElapsedMilliseconds >= profileMsPerRun)
						{
							_multiGotoStatus = _client.MultiMoveWithStatus(trajectories);
							profileWatch.Restart();
						}

					}
				}
				else if (_myAxes.MountAxis0.Jogging || _myAxes.MountAxis1.Jogging)
				{
					// Jogging moves each axis towards its software limit
					// with the jog rate it was given when starting the jog.
					
					// Remember that when multi-moving, it needs to send commands
					// to all axes on the controller, even if they're unchanged.
					var trajectories = new TalsaRenMultiMotionCommand();

					foreach (var axis in _myAxes.MountAxes)
					{
						if (!axis.Exists)
							continue;
						if (!axis.IsEnergized)
							continue;

						// Despite its name, velRadsPerSec holds the jog rate in motor counts per
						// second from AngleToMotorCounts. It is negated when negative so the
						// velocity sent is always positive.
						var velRadsPerSec = axis.AngleToMotorCounts(axis.JogRatePerSec);
						int posCounts;
						if (velRadsPerSec < 0)
						{
							velRadsPerSec = -velRadsPerSec;
							posCounts = axis.AngleToIntMotorCounts(axis.NegativeSoftwareLimit);
							if (axis.MotorPosition < axis.NegativeSoftwareLimit)
								velRadsPerSec = 0;
						}
						else
						{
							posCounts = axis.AngleToIntMotorCounts(axis.PositiveSoftwareLimit);
							if (axis.MotorPosition > axis.PositiveSoftwareLimit)
								velRadsPerSec = 0;
						}
						
						var accRadsPerSecSqr = axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr);
						EnsureSDValueUnclamped(axis, accRadsPerSecSqr);

						
						
						Angle maxVelPerSec = axis.MaxVelPerSec;
						Angle maxAccPerSecSqr = axis.MaxAccPerSecSqr;

						if (_domeRotationFollowingMount && axis.Role == AxisRole.MountAxis0)
						{
							var axisDomeRotation = _myAxes[AxisRole.DomeRotation];
							maxVelPerSec = Angle.Min(axis.MaxVelPerSec, axisDomeRotation.MaxVelPerSec);
							maxAccPerSecSqr = Angle.Min(axis.MaxAccPerSecSqr, axisDomeRotation.MaxAccPerSecSqr);
						}
						
						if (_domeRotationFollowingMount && (int)axis.Role == RALRIVIK_AXIS_AZIMUTH && 
						    axis.Jogging && 
						    axis.IsEnergized)
						{
							// Estimate the position of the mount in the next cycle
							var alt = axis.MotorPosition + axis.JogRatePerSec * commLoopTime.Elapsed.TotalSeconds;
							var axisStopAtPosTicks = axis.AngleToIntMotorCounts(alt);
							
							var axisDomeRotation = _myAxes[AxisRole.DomeRotation];
							var kP = 1.0;
							var deadband = Math.Abs(_maxDomeOffsetWhileFollowing.Degs);
							
							var (newAxisAbsTicksPerSec, newAxisAccelTicksPerSec, domeStopAtPosCounts, domeAbsTicksPerSec, domeAccelTicksPerSec) = GetThrottleParameters(
								axis, axisDomeRotation, 
								axisStopAtPosTicks, (int)velRadsPerSec, accRadsPerSecSqr, 
								DomeToMountAzimuthOffset, maxVelPerSec, maxAccPerSecSqr,
								deadband, kP);

							accRadsPerSecSqr = newAxisAccelTicksPerSec;
							velRadsPerSec = newAxisAbsTicksPerSec;
							
							EnsureSDValueUnclamped(axisDomeRotation, domeAccelTicksPerSec);
							
							_client.Goto(axisDomeRotation.ApAddressAbs, domeStopAtPosCounts, domeAbsTicksPerSec,
								domeAccelTicksPerSec, domeAccelTicksPerSec);
						}
						
						if (_useProfiledPathFollowing)
						{
							trajectories.Add(TalsaRenAxisMotionRequest.Goto(axis.ApAddressAbs, posCounts, (int)velRadsPerSec, accRadsPerSecSqr, accRadsPerSecSqr));
						}
						else
						{
							_client.Goto(axis.ApAddressAbs, posCounts, (Int32)velRadsPerSec, accRadsPerSecSqr, accRadsPerSecSqr);
						}
					}

					// Note that even when the mount is not moving, we must send a MultiMove request
					// that demands non-moving - the controller will check that we're updating
					// each axis within the communication period every cycle.
					if (_useProfiledPathFollowing)
					{
						if (profileWatch.ElapsedMilliseconds >= profileMsPerRun)
						{
							_multiGotoStatus = _client.MultiMoveWithStatus(trajectories);
							profileWatch.Restart();
						}
					}
				}
				else
				{
					// Either mount is not being told to follow a target,
					// or we're outside the time window of the target.
					// Either way, we want limited motion for both axes in this case
					
					var trajectories = new TalsaRenMultiMotionCommand();

					// Note that we must still command each axis periodically
					// when not trying to track - the ECAT controller will shut down
					// if the host PC stops issuing heartbeats
					foreach (var axis in _myAxes.MountAxes)
					{
						if (!axis.Exists)
							continue;
						var accelTicksPerSec = axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr);
						// With the dome following, the azimuth's FakeStop uses the dome's maximum
						// acceleration. The profiled Stop request uses the mount's own
						// acceleration.
						if (_domeRotationFollowingMount && axis.Role == AxisRole.MountAxis0)
						{
							var axisDomeRotation = _myAxes[AxisRole.DomeRotation];
							accelTicksPerSec = axis.AngleToIntMotorCounts(axisDomeRotation.MaxAccPerSecSqr);
						}
						
						if (axis.IsEnergized)
						{
							if (_useProfiledPathFollowing)
							{
								trajectories.Add(TalsaRenAxisMotionRequest.Stop(axis.ApAddressAbs, axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr)));
								
							}
							else
							{
								_client.FakeStop(axis.ApAddressAbs, accelTicksPerSec);
							}
						}

						axis.VelocityPerSecSentToDrive = Angle.Zero;
					}
					if (_useProfiledPathFollowing)
					{
						// The status returned here is not kept, so the next UpdateStatus polls the
						// controller again.
						_client.MultiMoveWithStatus(trajectories);
					}
					
					// Dome tracking logic
					if (_domeRotationFollowingMount && _myAxes.DomeRotation.Exists)
					{
						var axisDome = _myAxes[AxisRole.DomeRotation];
						
						var axisMaxAccelCounts = axisDome.AngleToIntMotorCounts(axisDome.MaxAccPerSecSqr);
						var axisPosD = _myAxes.MountAxis0.MotorPosition.Degs + DomeToMountAzimuthOffset.Degs;
						
						var axis = _myAxes[AxisRole.DomeRotation];
						var axisMaxVelCounts = axis.AngleToIntMotorCounts(axis.MaxVelPerSec);
						var axisCurrPos = axis.MotorPosition;
						var distToTarget = Math.Abs(axisPosD - axisCurrPos.Degs);
						_log.Trace($"TalsaRen: Follower distance: {distToTarget}");
						_client.Goto(axis.ApAddressAbs, axis.AngleToIntMotorCounts(Angle.FromDegs(axisPosD)), axisMaxVelCounts, axisMaxAccelCounts, axisMaxAccelCounts);
					}
				}

				MarkTime("Motion handling done");

				// Process any new commands
				lock (_commandQueueLock)
				{
					// Only one queued command runs per cycle; the rest wait for later cycles. The
					// command runs while the lock is held, so EnqueueCommand callers block until
					// it finishes.
					if (_commandQueue.Count > 0)
					{
						var command = _commandQueue.Dequeue();
						command.Invoke();
					}
				}

				MarkTime("Command queue finished");

				// cycle through all axes to process their
				foreach (var axis in _myAxes.All)
				{
					if (!axis.Exists)
						continue;
					
					var motionHandler = axis.MotionHandler;
					// IsGotoInProgress is cleared for any handler other than GotoFixed, including
					// no handler. A goto that gets replaced therefore stops reporting as in
					// progress.
					if (motionHandler?.MotionType != AxisMotionType.GotoFixed)
						axis.IsGotoInProgress = false;
					if (motionHandler == null || motionHandler.IsNone)
						continue;
					try
					{
						motionHandler.Step();
					}
					catch (Exception ex)
					{
						// A failing handler is replaced with None and reported. The loop and the
						// other axes continue.
						axis.MotionHandler = AxisMotionHandler.None();
						Notification.Error($"Error moving axis {axis.Role}: {ex.Message}");
					}
				}
				
				MarkTime("Axis motion handlers finished");

				// Stats tracking
				CommLoopTimeMsec = commLoopTime.Elapsed.TotalMilliseconds;
				CommLoopMsecStats.Add(CommLoopTimeMsec);
				
				// Six zeros fill the two sets of three goto columns when the mount was not
				// tracking this cycle.
				if (!isMountMoving)
					this.LogPartialValues(0, 0, 0, 0, 0, 0);
				this.LogPartialValues(CommLoopTimeMsec);
				foreach (var axis in _myAxes.DomeAxes)
				{
					if (!axis.Exists)
						continue;
					double axisPos = 0;
					if (_lastECatStatus != null)
					{
						axisPos = axis.MotorCountsToAngle(_lastECatStatus.Axis[axis.ApAddressAbs].TargetPosCounts).Degs;
					}
					LogPartialValues(axis.PositionTimestampUtc, axis.MotorPosition.Degs, axisPos, axis.MotorServoFollowingError_TargetMinusActual.TotalArcsec, axis.SetpointGeneratorVelocityPerSec.Degs, axis.EstimatedMotorVelocityPerSec.Degs, axis.DistToTarget.TotalArcsec, axis.TargetPositionNow.Degs, axis.TargetVelocityNow.Degs, axis.CurrentAmps);
				}
				// Ends the CSV row that began with the round-trip value.
				this.LogValues();
				
				MarkTime("Final values logged");
				
				// New high frequency log
				CheckHighFreqLogRollover();
				
				if (_newHighFreqLogRequested)
				{
					// Create a second high-freq log
					// Calling this on our thread since it accesses member variables
					// (this could prolong the comm loop by up to a second!)
					CreateHighFreqLog(_newHighFreqLogDescription);
					_newHighFreqLogRequested = false;
				}
				if (_stopHighFreqLogRequested)
				{
					CloseHighFreqLog();
					_stopHighFreqLogRequested = false;
				}
				
				// Self-tune time constant
				if (CommLoopMsecStats.NumSamples > 10
				    && (CommLoopMsecStats.Mean*2) / 1000.0 > PathTimeConstant)
				{
					var newTimeConstantSec = (CommLoopMsecStats.Mean * 2.1) / 1000.0;
					Notification.Warning(
						$"Slow communication loop time ({CommLoopMsecStats.Mean:0.0} msec). Increasing path time constant from {PathTimeConstant:0.00} to {newTimeConstantSec:0.00}");
					PathTimeConstant = newTimeConstantSec;
				}
				CommLoopTimeMeanMsec = CommLoopMsecStats.Mean;
				CommLoopTimeStdDevMsec = CommLoopMsecStats.StdDevP;
				CommLoopTimeNumSamples = CommLoopMsecStats.NumSamples;

				if (commLoopTime.ElapsedMilliseconds > 20)
				{
					MarkTime("Reporting slow comm loop");
				}
				
				// A fresh stopwatch per cycle means CommLoopTimeMsec covers one full pass from
				// status read to log handling.
				commLoopTime = Stopwatch.StartNew();
			}
		}
		catch (Exception ex)
		{
			// _terminated is set before Disconnect so its two-second wait ends immediately.
			_terminated = true;
			Disconnect();
			OnExceptionOccurred(ex);
		}

		_log.Info("TalsaRenMotionController thread terminated");
		_terminated = true;
	}

	/// <summary>
	/// Runs the azimuth unwinder against the live position and region sensors. Any error, or a
	/// non-zero unwind count on an axis that should already be unwound, sends one notification and
	/// disables MountAxis0. Further reports are suppressed until the axis is enabled again.
	/// </summary>
	private void CheckAxis0UnwinderState(TalsaRenAxisStatus axisStatus)
	{
		if (!_unwindAzimuthAbsoluteEncoder)
			return;

		// Don't keep more than one report every so often
		if (_hasReportedAxis0UnwinderError)
		{
			return;
		}

		var posD = _myAxes.MountAxis0.MotorCountsToAngle(axisStatus.ActualPosCounts).Degs;
		var switchStateCw = axisStatus.Input1;
		var switchStateCcw = axisStatus.Input2;
		var result = _azimuthEncoderUnwinder.Unwind(posD, switchStateCcw, switchStateCw);

		string? failReason = null;
			
		if (result.HasError)
		{
			failReason = result.FailedConstraintInfo;
		}
		else if (result.NumRevsToUnwind != 0)
		{
			failReason = $"encoder should already be unwound, but region sensors indicate that the position needs to be unwound {result.NumRevsToUnwind} turn(s)";
		}

		if (failReason != null)
		{
			_hasReportedAxis0UnwinderError = true;
			Notification.Info($"Axis0 encoder unwinder error at position {posD} degs, CW sensor {switchStateCw}, CCW sensor {switchStateCcw}: {failReason}");
			_myAxes.MountAxis0.Disable();
		}
	}

	/*
	 * Calculates the velocity to command from the controller
	 * from the target path. The computation considers
	 * limiting current errors and chases the target trajectory.
	 */
	private void GetMovingTargetParams(
		MotionControllerAxis axis, 
		Angle maxVelPerSec, 
		Angle maxAccPerSecSqr, 
		out int axisAccelTicksPerSec, 
		out int axisAbsTicksPerSec, 
		out int axisStopAtPosTicks)
	{
		// Get the current target position (also limit it to axis position limits)
		// For us, axis here is always one of the defined axes
		var mountAxisNum = MotionControllerTarget.AxisToMountAxisNum(axis);
		Angle velAngleAzmPerSec;

		// The target position at the axis's status timestamp is clamped into the enabled software
		// limits. When clamped, the target velocity becomes zero so the axis settles at the limit.
		var axisTargetPos = this.CurrentTarget.AxisPosAtTime(mountAxisNum, axis.PositionTimestampUtc).Degs;
		var axisTargetVel = this.CurrentTarget.AxisRatePerSec[mountAxisNum].Degs;
		if (axis.HasNegativeSoftwareLimit && axisTargetPos < axis.NegativeSoftwareLimit.Degs)
		{
			axisTargetPos = axis.NegativeSoftwareLimit.Degs;
			axisTargetVel = 0;
		}

		if (axis.HasPositiveSoftwareLimit && axisTargetPos > axis.PositiveSoftwareLimit.Degs)
		{
			axisTargetPos = axis.PositiveSoftwareLimit.Degs;
			axisTargetVel = 0;
		}

		// Adding the following error (target minus actual) to the measured position recovers the
		// drive's commanded position. The chase therefore starts from the setpoint rather than the
		// lagging encoder reading.
		var axisCurrPos =
			axis.MotorPosition.Degs +
			axis.MotorServoFollowingError_TargetMinusActual.Degs;
		var axisCurrRate = axis.SetpointGeneratorVelocityPerSec.Degs;
		var maxVelDegs = maxVelPerSec.Degs;
		var maxAccDegs = maxAccPerSecSqr.Degs;
		
		// Despite its name, positionNow holds the rate returned by CalcTargetRate, in degrees per
		// second.
		var positionNow =
			VelocityControl.CalcTargetRate(axisTargetPos, axisTargetVel, axisCurrPos, axisCurrRate, maxVelDegs, maxAccDegs, this.PathTimeConstant);
		
		
		var preReduction = 1.5;	// prevent overshooting
		// The stop point is placed where the current setpoint rate would carry the axis toward the
		// new rate, using the 1.5 factor. It is then clamped to the software limits.
		var relativePositionNow = VelocityControl.CalcRelativeStopPositionForVelocity(axisCurrRate, positionNow, maxAccDegs, preReduction);
		var targetLimitedRelativePositionNow = axisCurrPos + relativePositionNow;

		if (axis.HasNegativeSoftwareLimit && targetLimitedRelativePositionNow < axis.NegativeSoftwareLimit.Degs)
			targetLimitedRelativePositionNow = axis.NegativeSoftwareLimit.Degs;
		if (axis.HasPositiveSoftwareLimit && targetLimitedRelativePositionNow > axis.PositiveSoftwareLimit.Degs)
			targetLimitedRelativePositionNow = axis.PositiveSoftwareLimit.Degs;
		
		double azimuthTargetPos = targetLimitedRelativePositionNow;

		// Do not go faster than the defined maximum axis velocity
		velAngleAzmPerSec = Angle.FromDegs(MathUtil.Clamp(positionNow, -maxVelPerSec.Degs, maxVelPerSec.Degs));

		// Hacky mechanical limit checks
		if (velAngleAzmPerSec.Degs > 0 && axis.PositiveSoftwareLimitExceeded)
			velAngleAzmPerSec = Angle.Zero;
		if (velAngleAzmPerSec.Degs < 0 && axis.NegativeSoftwareLimitExceeded)
			velAngleAzmPerSec = Angle.Zero;

		// Stored for ChaseAxis, which uses it as the leader velocity when the dome window follows
		// altitude.
		axis.VelocityPerSecSentToDrive = velAngleAzmPerSec;
		//---------------------------------
		int velTicksAzmPerSec_FF =
			MathUtil.RoundInt((velAngleAzmPerSec.Degs / 360.0 * axis.MotorCountsPerRev));

		// Always use max acceleration
		axisAccelTicksPerSec =
			MathUtil.RoundInt(axis.MaxAccPerSecSqr.Degs / 360.0 * axis.MotorCountsPerRev);
		//--------------------------------

		// Always use absolute velocities for gotos
		axisAbsTicksPerSec = Math.Abs(velTicksAzmPerSec_FF);

		// The goto velocity is made absolute because the direction comes from the stop position
		// rather than the sign of the velocity.
		axisStopAtPosTicks = axis.AngleToIntMotorCounts(Angle.FromDegs(azimuthTargetPos));
	}

	/// <summary>
	/// Applies each existing axis's pending enable and disable requests on the loop thread. An
	/// enable is skipped when the axis is already energized, but the request is still cleared. Each
	/// applied request is followed by UpdateStatus, so IsEnergized reflects the change within the
	/// same cycle.
	/// </summary>
	private void HandleIncomingCommands()
	{
		foreach (var axis in _myAxes.All)
		{
			if (!axis.Exists)
				continue;
			
			if (axis.EnableRequested)
			{
				_log.Trace($"Enabling {axis} for ap address {axis.ApAddressAbs}");

				if (axis.IsEnergized)
				{
					_log.Trace($"Axis {axis} is already enabled. Will not send command to drive.");
				}
				else
				{
					// Before the shutter motor is enabled, the auto-close is acknowledged and the
					// motor lockout cleared. A failure is reported but the enable is still sent.
					if (axis.Role == AxisRole.DomeShutter)
					{
						try
						{
							// Clear motor lockout flag before enabling motor.
							// Otherwise the drive will automatically disable.
							_log.Info("Ensuring that motor lockout is cleared for dome shutter");

							var elmoGetterSetter = new TalsaRenElmoGetterSetter(_client, axis.SdoIndex);
							ElmoOnBoardPrograms.AcknowledgeAutoClose(elmoGetterSetter);
							ElmoOnBoardPrograms.SetMotorLockout(elmoGetterSetter, false);
						}
						catch (Exception ex)
						{
							Notification.Error("Error clearing shutter watchdog lockout: " + ex.Message);
						}
					}

					_client.EnableMotor(axis.ApAddressAbs);
				}
				
				axis.EnableRequested = false;

				if (axis.Role == AxisRole.MountAxis0)
				{
					// Reset on enable - we'll alert user again if they power him off
					_hasReportedAxis0UnwinderError = false;
				}
				
				// update status to inform others of new enabled state
				UpdateStatus();
			}

			if (axis.DisableRequested)
			{
				_log.Trace($"Disabling {axis} for ap address {axis.ApAddressAbs}");
				_client.DisableMotor(axis.ApAddressAbs);
				axis.DisableRequested = false;
				
				// update status to inform others of new disabled state
				UpdateStatus();
			}

			if (axis.FindHomeRequested)
			{
				axis.FindHomeRequested = false;
			}

			if (axis.SyncRequested)
			{
				axis.SyncRequested = false;

				Int32 deltaCounts = MathUtil.RoundInt(axis.AngleToMotorCounts(axis.SyncValue));
			}
		}
	}


	protected override void OnStop()
	{
	}

	/// <summary>
	/// Legacy overload that maps the integer index to a role and forwards.
	/// </summary>
	public void MotionController_FindHome(Int32 ralrivikAxisIndex)
	{
		MotionController_FindHome(_myAxes.LegacyIndexToRole(ralrivikAxisIndex));
	}

	/// <summary>
	/// Homing is supported only for Focuser1 and Focuser2 with fixed focuser parameters; any other
	/// role throws. The script runs as the axis motion handler, and success marks the position as
	/// initialized, which later lets Jog stop at the software limits.
	/// </summary>
	public void MotionController_FindHome(AxisRole axisRole)
	{
		TalsaRenAxis axis = _myAxes[axisRole];
		var homeAxisAdapter = _findHomeAxisAdapter[axis.Role];
		var homeScript = new FindHomeScript(homeAxisAdapter);
		if (axisRole == AxisRole.Focuser1 || axisRole == AxisRole.Focuser2)
			homeScript.Params = FindHomeScriptParams.PW1000FocuserDefaults;
		else
			throw new InvalidOperationException("Homing not support for axis role " + axisRole);
		homeScript.MessageLogged += message => {
			Notification.Info($"Homing axis {axisRole}: {message}");
		};
		homeScript.FindHomeSucceeded += () => {
			axis.IsPositionInitialized = true;
		};
		axis.MotionHandler = new AxisMotionHandler(AxisMotionType.FindHome, homeScript);
	}

	public void MotionController_Goto(Int32 ralrivikAxisIndex, double targetDegsOrMicrons)
	{
		MotionController_Goto(_myAxes.LegacyIndexToRole(ralrivikAxisIndex), targetDegsOrMicrons);
	}

	/// <summary>
	/// Installs a GotoFixed handler. The target is in degrees, or microns for focusers. Axes other
	/// than the two mount axes reject targets outside their software limits with an error
	/// notification. Once the goto is sent, the handler ends when the axis is no longer energized,
	/// reports an error, or its setpoint velocity stays exactly zero for more than three
	/// consecutive cycles, that is on the fourth.
	/// </summary>
	public void MotionController_Goto(AxisRole axisRole, double targetDegsOrMicrons)
	{
		TalsaRenAxis axis = _myAxes[axisRole];
		
		axis.MotionHandler = new AxisMotionHandler(AxisMotionType.GotoFixed, YieldAndLoop);

		IEnumerator YieldAndLoop(YieldScript ctx)
		{
			if (axisRole != AxisRole.MountAxis0 && axisRole != AxisRole.MountAxis1)
			{
				// Ensure target in range before moving.
				if (targetDegsOrMicrons < axis.NegativeSoftwareLimit.Degs || targetDegsOrMicrons > axis.PositiveSoftwareLimit.Degs)
				{
					Notification.Error($"{axisRole} - Cannot move to {targetDegsOrMicrons}: target is outside the configured software limits.");
					yield break;
				}
			}
			
			Int32 axisStopAtPosTicks = axis.AngleToIntMotorCounts(Angle.FromDegs(targetDegsOrMicrons));
			Int32 axisAbsTicksPerSec = axis.AngleToIntMotorCounts(axis.MaxVelPerSec);
			Int32 axisAccelTicksPerSec = axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr);

			_log.Info($"TalsaRen Goto {axisStopAtPosTicks} {axisAbsTicksPerSec} {axisAccelTicksPerSec}");
			
			EnsureSDValueUnclamped(axis, axisAccelTicksPerSec);

			_client.Goto(axis.ApAddressAbs, axisStopAtPosTicks, axisAbsTicksPerSec, axisAccelTicksPerSec,
				axisAccelTicksPerSec);
			axis.IsGotoInProgress = true;
			
			// Yielding here lets at least one status update arrive before stillness is first
			// tested, so a goto that has not started yet is not mistaken for a finished one.
			yield return 0;

			const Int32 MAX_STILL_COUNT = 3;
			Int32 stillCount = 0;
			while (true)
			{
				bool hasFollowingError = !axis.IsEnergized || axis.HasError;
				bool isStill = (axis.SetpointGeneratorVelocityPerSec.Rads == 0);
				
				if (isStill)
				{
					stillCount++;
				}
				else
				{
					stillCount = 0;
				}

				bool isStillTooLong = stillCount > MAX_STILL_COUNT;

				// The following error state does not necessarily mean an error.
				// Either way, we end the wait because it would otherwise hang forever
				if (hasFollowingError || isStillTooLong || axis.MotionHandler == AxisMotionHandler.None())
				{
					axis.MotionHandler = AxisMotionHandler.None();
					break;
				}

				yield return 0;
			}
		}
	}



	public Angle DomeToMountAzimuthOffset { get; set; }

	/// <summary>
	/// Only DomeRotation and DomeWindow may follow. The leader role is used only in the error
	/// message; rotation always follows MountAxis0 and the window MountAxis1 in CommLoop.
	/// </summary>
	public void MotionController_Follow(AxisRole followerAxisRole, AxisRole leaderAxisRole)
	{
		if (followerAxisRole == AxisRole.DomeRotation)
			_domeRotationFollowingMount = true;
		else if (followerAxisRole == AxisRole.DomeWindow)
			_domeWindowFollowingMount = true;
		else
			throw new NotSupportedException($"The axis follower configuration is invalid: '{followerAxisRole}' cannot follow '{leaderAxisRole}'. Please review the configuration and ensure the axis roles are compatible.");
	}

	/// <summary>
	/// Legacy overload that maps the integer index to a role and forwards.
	/// </summary>
	public void MotionController_Jog(Int32 ralrivikAxisIndex, double velDegsOrMicronsPerSec)
	{
		MotionController_Jog(_myAxes.LegacyIndexToRole(ralrivikAxisIndex), velDegsOrMicronsPerSec);
	}
	
	/// <summary>
	/// Jogs by sending one goto toward a distant stop. The sign of velDegsOrMicronsPerSec picks the
	/// direction, and its magnitude is capped at MaxVelPerSec. With an initialized position the
	/// stop is the effective limit in that direction; otherwise it is raw counts ±1,000,000,000.
	/// The handler then idles until another motion command replaces it.
	/// </summary>
	public void MotionController_Jog(AxisRole axisRole, double velDegsOrMicronsPerSec)
	{
		TalsaRenAxis axis = _myAxes[axisRole];
		
		axis.MotionHandler = new AxisMotionHandler(AxisMotionType.Jog, YieldAndLoop);

		IEnumerator YieldAndLoop(YieldScript ctx)
		{
			Angle speed = Angle.FromDegs(Math.Abs(velDegsOrMicronsPerSec));
			
			if (speed > axis.MaxVelPerSec)
			{
				// To much speed. We'll limit it to the max
				speed = axis.MaxVelPerSec;
			}

			Int32 axisAbsTicksPerSec = axis.AngleToIntMotorCounts(speed);

			// Always use max acceleration
			Int32 axisAccelTicksPerSec = axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr);

			Int32 axisStopAtPosTicks;
			if (axis.IsPositionInitialized)
			{
				var limitPos = axis.EffectivePositiveLimit;
				if (velDegsOrMicronsPerSec < 0)
					limitPos = axis.EffectiveNegativeLimit;
				axisStopAtPosTicks = axis.AngleToIntMotorCounts(limitPos);
			}
			else
			{
				var delta = 1_000_000_000;
				if (velDegsOrMicronsPerSec < 0)
					delta = -delta;
				axisStopAtPosTicks = (int)axis.MotorCountsRaw + delta;
			}
			
			EnsureSDValueUnclamped(axis, axisAccelTicksPerSec);
			
			_log.Debug($"TalsaRen Axis {axis}: Jog via Goto {axisStopAtPosTicks} counts, vel {axisAbsTicksPerSec}, accel {axisAccelTicksPerSec} ---- Limits {axis.EffectiveNegativeLimit}|{axis.EffectivePositiveLimit}");
			
			_client.Goto(axis.ApAddressAbs, axisStopAtPosTicks, axisAbsTicksPerSec, axisAccelTicksPerSec,
				axisAccelTicksPerSec);

			// Keep the jog handler active until another motion command replaces it
			while (true)
			{
				yield return 0;
			}
		}
	}

	/// <summary>
	/// Legacy overload that maps the integer index to a role and forwards.
	/// </summary>
	public void MotionController_Stop(Int32 ralrivikAxisIndex)
	{
		MotionController_Stop(_myAxes.LegacyIndexToRole(ralrivikAxisIndex));
	}
	
	/// <summary>
	/// Stopping a follower role also ends its dome following. The installed handler sends one
	/// FakeStop at maximum acceleration on the loop thread and then removes itself. A log line is
	/// written only if a handler was active.
	/// </summary>
	public void MotionController_Stop(AxisRole axisRole)
	{
		if (axisRole == AxisRole.DomeRotation)
			_domeRotationFollowingMount = false;
		else if (axisRole == AxisRole.DomeWindow)
			_domeWindowFollowingMount = false;
		
		var axis = _myAxes[axisRole];
		if (axis.MotionHandler != null && !axis.MotionHandler.IsNone)
		{
			_log.Info($"TalsaRen Axis {axis.Role}: Stop");
		}
		
		axis.MotionHandler = new AxisMotionHandler(AxisMotionType.Stop, YieldAndLoop);

		IEnumerator YieldAndLoop(YieldScript ctx)
		{
			// Apply max acceleration in order to decelerate more rapidly, if the axis is moving.

			Int32 axisAccelTicksPerSec = axis.AngleToIntMotorCounts(axis.MaxAccPerSecSqr);
			EnsureSDValueUnclamped(axis, axisAccelTicksPerSec);
			
			// Instructing the axis to move to its exact current position does not work,
			// and may be sensitive to a race condition between the moment when we decide
			// attempt a 'stop' and the moment when the command is sent.
			// Solution: Issue a stop command (zero speed, motor still energized)

			_client.FakeStop(axis.ApAddressAbs, axisAccelTicksPerSec);
			axis.MotionHandler = AxisMotionHandler.None();
			yield return 0;
		}
	}

	// Finds the hardstops of the mount azimuth axis, stores the
	// dome-to-mount azimuth offset on the drive and moves the mount
	// to the midpoint of its range.
	internal void HomeDomeRotationAxis()
	{
		// The search runs as a FindHome motion handler on MountAxis0, so CommLoop steps it one
		// yield per cycle.
		var axis = _myAxes.MountAxis0;

		
		axis.MotionHandler = new AxisMotionHandler(AxisMotionType.FindHome, MountAzFindCenterScript);
	}

	/// <summary>
	/// Uses drive disable as the sign that a hardstop was reached. It jogs negative at 2 deg/s
	/// until the motor reports disabled, settles and re-enables, then does the same in the positive
	/// direction. The midpoint and the dome-minus-mount offset are computed, the offset is stored
	/// in the dome drive's UI[10] and saved to flash, and finally the mount jogs back negative
	/// until it reaches the midpoint. It reads _lastECatStatus without a null check, so it needs a
	/// running loop.
	/// </summary>
	private IEnumerator MountAzFindCenterScript(YieldScript ctx)
	{
		var velDegsPerSec = 2.0;
		
		var azimuthAxis = _myAxes.MountAxis0;
		
		// Stop azimuth if running
		App.MountManager.StopMount();
		
		_log.Info("Aligning azimuth to midpoint");

		var azStatus = _lastECatStatus.Axis[azimuthAxis.ApAddressAbs];
		if (!azStatus.IsMotorEnabled)
		{
			_log.Info("Re-enabling motor...");
			_client.EnableMotor(azimuthAxis.ApAddressAbs);
			
			yield return 0;
			
			// Wait for motor to become enabled
			var watch = Stopwatch.StartNew();
			// Each wait for re-enabling allows up to 3000 ms. If the motor is still disabled
			// afterwards, the whole script ends without changing the offset.
			while (watch.ElapsedMilliseconds < 3000)
			{
				azStatus = _lastECatStatus.Axis[azimuthAxis.ApAddressAbs];
				if (azStatus.IsMotorEnabled)
					break;
				yield return 0;
			}
			if (!_lastECatStatus.Axis[azimuthAxis.ApAddressAbs].IsMotorEnabled)
			{
				// Failed to re-enable - abort
				_log.Info("Motor could not be enabled");
				yield break;
			}
		}

		// Search for CCW limit
		_log.Info("Searching for negative limit...");
		App.MountManager.JogAxes(-velDegsPerSec, 0);
		int negativeHardstopCounts;
		double negativeHardstopDegs;
		while (true)
		{
			azStatus = _lastECatStatus.Axis[azimuthAxis.ApAddressAbs];
			if (!azStatus.IsMotorEnabled)
			{
				// Limit found
				negativeHardstopCounts = azStatus.ActualPosCounts;
				negativeHardstopDegs = azimuthAxis.MotorCountsToAngle(negativeHardstopCounts).Degs;
				_log.Info($"Found hardstop at {negativeHardstopCounts} counts ({negativeHardstopDegs:0.0000} degs)");
				break;
			}
			yield return 0;
		}

		// Settle down before searching for CW limit
		App.MountManager.JogAxes(0, 0);
		
		_log.Info("Letting axis settle...");
		// ctx.Delay followed by a yield pauses the script for about three seconds, letting the
		// axis come to rest against the hardstop before it is re-enabled.
		ctx.Delay(3000);
		yield return 0;
		
		_log.Info("Re-enabling motor...");
		_client.EnableMotor(azimuthAxis.ApAddressAbs);
		
		yield return 0;
		
		// Wait for motor to become enabled
		var sw = Stopwatch.StartNew();
		while (sw.ElapsedMilliseconds < 3_000)
		{
			azStatus = _lastECatStatus.Axis[azimuthAxis.ApAddressAbs];
			if (azStatus.IsMotorEnabled)
				break;
			yield return 0;
		}
		if (!_lastECatStatus.Axis[azimuthAxis.ApAddressAbs].IsMotorEnabled)
		{
			// Failed to re-enable - abort
			_log.Info("Motor was not enabled");
			yield break;
		}
		
		// Search for CW limit
		_log.Info("Searching for positive limit...");
		App.MountManager.JogAxes(velDegsPerSec, 0);
		int positiveHardstopCounts;
		double positiveHardstopDegs;
		while (true)
		{
			azStatus = _lastECatStatus.Axis[azimuthAxis.ApAddressAbs];
			if (!azStatus.IsMotorEnabled)
			{
				// Limit found
				positiveHardstopCounts = azStatus.ActualPosCounts;
				positiveHardstopDegs = azimuthAxis.MotorCountsToAngle(positiveHardstopCounts).Degs;
				_log.Info($"Found hardstop at {positiveHardstopCounts} counts ({positiveHardstopDegs:0.0000} degs)");
				break;
			}
			yield return 0;
		}
		
		// Settle down
		App.MountManager.JogAxes(0, 0);
		
		_log.Info("Letting axis settle...");
		ctx.Delay(3000);
		yield return 0;
		
		
		_log.Info("Re-enabling motor...");
		_client.EnableMotor(azimuthAxis.ApAddressAbs);
		
		yield return 0;
		
		// Wait for motor to become enabled
		sw = Stopwatch.StartNew();
		while (sw.ElapsedMilliseconds < 3000)
		{
			azStatus = _lastECatStatus.Axis[azimuthAxis.ApAddressAbs];
			if (azStatus.IsMotorEnabled)
				break;
			yield return 0;
		}
		if (!_lastECatStatus.Axis[azimuthAxis.ApAddressAbs].IsMotorEnabled)
		{
			// Failed to re-enable - abort
			_log.Info("Motor was not enabled");
			yield break;
		}

		// The midpoint uses integer division. For example, hardstops at -100,000 and 300,000
		// counts give 100,000.
		var midpointCounts = (positiveHardstopCounts + negativeHardstopCounts) / 2;
		var midpointDegs = azimuthAxis.MotorCountsToAngle(midpointCounts).Degs;
		var rangeDegs = positiveHardstopDegs - negativeHardstopDegs;
		_log.Info($"Motion range is {rangeDegs:0.000} degs (+/- {rangeDegs/2.0:0.000} degs)");

		// Allow some time to settle
		yield return 0;

		// The offset is the dome's current position minus the mount midpoint.
		// ReadDomeToMountOffset restores it on the next connect, and
		// UnwindAbsoluteEncoderBasedOnDome and dome following then use it.
		var offset =  Angle.FromDegs(_myAxes.DomeRotation.MotorPosition.Degs - midpointDegs);
		var domeToMountAzimuthOffsetMotorCounts = _myAxes.DomeRotation.AngleToIntMotorCounts(offset);
		_log.Info($"Dome To Mount Azimuth Offset calculated at {offset}° | {domeToMountAzimuthOffsetMotorCounts} counts. Mount {midpointDegs} / Dome {_myAxes.DomeRotation.MotorPosition.Degs}");
		_client.ElmoSetInt(_myAxes.DomeRotation.SdoIndex, "UI[10]", domeToMountAzimuthOffsetMotorCounts);
		
		DomeToMountAzimuthOffset = offset;
		
		var rotationStatus = _lastECatStatus.Axis[_myAxes.DomeRotation.ApAddressAbs];
		// If the dome rotation motor is enabled, it is disabled, with up to three seconds of
		// waiting, before the flash save. It is re-enabled after a further three-second delay.
		if (rotationStatus.IsMotorEnabled)
		{
			_log.Info("Disabling dome rotation motor to save to persistant drive storage");
			_client.DisableMotor(_myAxes.DomeRotation.ApAddressAbs);
			
			sw = Stopwatch.StartNew();
			while (sw.ElapsedMilliseconds < 3000)
			{
				var status = _lastECatStatus.Axis[_myAxes.DomeRotation.ApAddressAbs];
				if (!status.IsMotorEnabled)
					break;
				yield return 0;
			}
		}
		
		_log.Info("Writing data to persistant storage on drive...");
		_client.ElmoSaveToFlash(_myAxes.DomeRotation.SdoIndex);
		
		if (rotationStatus.IsMotorEnabled)
		{
			ctx.Delay(3_000);
			yield return 0;
			_log.Info("Restoring original dome rotation motor state to enabled");
			_client.EnableMotor(_myAxes.DomeRotation.ApAddressAbs);
		}
		
		_log.Info($"Moving mount to midpoint at {midpointCounts} ({midpointDegs:0.0000} degs)");
		// The negative jog assumes the axis now sits at its positive hardstop, so moving negative
		// reaches the midpoint. The loop ends at the first cycle where counts are at or below the
		// midpoint, or when the motor drops out.
		App.MountManager.JogAxes(-velDegsPerSec, 0);
		
		while (true)
		{
			azStatus = _lastECatStatus.Axis[azimuthAxis.ApAddressAbs];
			if (!azStatus.IsMotorEnabled)
			{
				_log.Info("Motor disabled. Cancelling midpoint slew.");
				break;
			}
			
			if (azStatus.ActualPosCounts <= midpointCounts)
			{
				// Axis reached the midpoint offset
				break;
			}
			
			yield return 0;
		}

		App.MountManager.JogAxes(0, 0);
		_log.Info("Done finding center...");
	}

	/// <summary>
	/// Returns 0 for an axis that was not detected. The read goes straight to the client on the
	/// caller's thread, not through the command queue.
	/// </summary>
	public int ReadElmoInt(AxisRole role, string command)
	{
		var axis = _myAxes[role];
		if (!axis.Exists)
			return 0;
		return _client.ElmoGetInt(axis.SdoIndex, command);
	}

	/// <summary>
	/// Does nothing for an undetected axis. Like ReadElmoInt, it writes directly on the caller's
	/// thread.
	/// </summary>
	public void WriteElmoInt(AxisRole role, string command, Int32 value)
	{
		var axis = _myAxes[role];
		if (!axis.Exists)
			return;
		_client.ElmoSetInt(axis.SdoIndex, command, value);
	}

	/// <summary>
	/// The output write is queued, so it takes effect on the loop thread in a later cycle.
	/// </summary>
	public void SetIoOutputPin(Int32 panelIndex, Int32 pin, bool isOn)
	{
		EnqueueCommand(() => {
			_client.SetIoPanelOutputBit(panelIndex, pin, isOn);
		});
	}

	/// <summary>
	/// Does nothing for an undetected axis; otherwise the flash save is sent directly on the
	/// caller's thread.
	/// </summary>
	public void SaveToFlash(AxisRole role)
	{
		var axis = _myAxes[role];
		if (!axis.Exists)
			return;
		_client.ElmoSaveToFlash(axis.SdoIndex);
	}

	/// <summary>
	/// Default shutter positions, replaced on connect by ReadDomeShutterOpenClosePosition when a
	/// shutter axis exists.
	/// </summary>
	public TalviRen.Maths.Angle ShutterOpenPosition { get; private set; } = Angle.FromDegs(120);
	public TalviRen.Maths.Angle ShutterClosedPosition { get; private set; } = Angle.FromDegs(0);
	
	/// <summary>
	/// Uses the normal goto handler, so the open position must lie within the shutter's software
	/// limits or the move is refused with an error.
	/// </summary>
	internal void OpenShutter()
	{
		this.MotionController_Goto(AxisRole.DomeShutter, ShutterOpenPosition.Degs);
	}

	internal void CloseShutter()
	{
		this.MotionController_Goto(AxisRole.DomeShutter, ShutterClosedPosition.Degs);
	}

	/// <summary>
	/// Returns the cached state. Hardware changes made outside SetEnclosureFanState are seen only
	/// on the next connect.
	/// </summary>
	internal bool GetEnclosureFanState()
	{
		return _lastKnownEnclosureFanState;
	}

	/// <summary>
	/// The cache is updated at once, before the queued output write has actually run on the loop
	/// thread.
	/// </summary>
	public void SetEnclosureFanState(bool isOn)
	{
		SetIoOutputPin(
			ENCLOSURE_FAN_OUTPUT_PANEL, 
			ENCLOSURE_FAN_OUTPUT_BIT, 
			isOn);
		_lastKnownEnclosureFanState = isOn;
	}
}
