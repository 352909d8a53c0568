using System;
using System.Collections.Generic;
using System.Threading;
using NLog;
using TalviRen;
using TalviRen.Config;
using TalviRen.Hardware.Elmo;
using TalviRen.Maths;
using FENREFEN.Settings;
using FENREFEN.Settings.Devices.Mounts;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace FENREFEN.Services
{
    /// <summary>
    /// The L-mount controller: one Elmo drive per mount axis, each reached through its own
    /// ElmoCommSession (USB, serial or Ethernet). A comm loop reads the drives' status, runs queued
    /// commands and turns the axis requests (enable, jog, goto, follow a target, home) into drive
    /// commands.
    /// </summary>
    internal class ElmoControllerService : MotionControllerServiceBase, IMotionControllerService
    {
        /// <summary>
        /// On Ethernet the board serves axis 0 on this TCP port and axis 1 on the next one
        /// ("host:port" in IPAddress moves both).
        /// </summary>
        public const int DEFAULT_TCP_PORT = 5001;
        /// <summary>
        /// This is the target comm loop period. A pass that takes 12 ms sleeps 38 ms, and a pass of
        /// 50 ms or more does not sleep at all.
        /// </summary>
        const int LOOP_INTERVAL_MSEC = 50;

        private Logger _log = LogManager.GetCurrentClassLogger();
        private ElmoControllerSettings _controllerSettings;
        private LMountSettings _mountSettings;
        private SettingChangedTracker _mountSettingsChangedTracker;
        /// <summary>
        /// The two sessions are created once and reused across Connect/Disconnect cycles. Index 0
        /// is always axis 0 and index 1 is always axis 1.
        /// </summary>
        private ElmoCommSession[] _drive = { new ElmoCommSession("Axis0"), new ElmoCommSession("Axis1") };
        private AxisCollection<MotionControllerAxis> _myAxes = new AxisCollection<MotionControllerAxis>();
        /// <summary>
        /// There is one slot per axis, and it is null whenever that axis is not homing.
        /// </summary>
        private ElmoHomingScript[] _homingScript = new ElmoHomingScript[2];
        private Queue<Action<ElmoCommSession, ElmoCommSession>> _commandQueue = new Queue<Action<ElmoCommSession, ElmoCommSession>>();
        private object _commandQueueLock = new object();
        private object _connectLock = new object();
        private bool _terminateRequested = false;
        /// <summary>
        /// This starts true so that a Disconnect before any Connect does not wait for a comm loop
        /// that never ran.
        /// </summary>
        private bool _terminated = true;
        /// <summary>
        /// This records whether a JV/BG was sent last time, so ST is sent once when motion stops
        /// instead of on every pass.
        /// </summary>
        private bool[] _isMoving = new bool[2];

        public ElmoControllerService(ElmoControllerSettings settings)
        {
            _controllerSettings = settings;
            _myAxes.AddAxis(0, new MotionControllerAxis(AxisRole.MountAxis0));
            _myAxes.AddAxis(1, new MotionControllerAxis(AxisRole.MountAxis1));
            Axis = _myAxes;
        }

        /// <summary>
        /// The M3 port last read from user variable UI[2] of axis 0 (CDK700-047), and how that
        /// read went.
        /// </summary>
        public int CurrentM3Port { get; private set; }
        public string M3StatusString { get; private set; } = "Not connected";

        /// <summary>
        /// The controller counts as connected only when both drives are connected. One open session
        /// alone still reads as disconnected.
        /// </summary>
        public override bool IsConnected => _drive[0].IsConnected && _drive[1].IsConnected;

        public bool IsAxisConnected(AxisRole axisRole) => IsConnected && _myAxes.Exists(axisRole);

        public void SetupMount(LMountSettings settings)
        {
            _mountSettings = settings;
            // ApplyMountSettings is registered as the change callback, so axis limits and
            // velocities follow later edits to the mount settings.
            _mountSettingsChangedTracker = settings.SetAndTrackChanges(ApplyMountSettings);
        }

        public void TeardownMount()
        {
            _mountSettingsChangedTracker?.Unregister();
            _mountSettings = null;
        }

        private void ApplyMountSettings()
        {
            var s = _mountSettings;
            foreach (var axis in _myAxes.All)
            {
                axis.MaxVelPerSec = Angle.FromDegs(s.MaxVelDegsPerSec);
                axis.MaxAccPerSecSqr = Angle.FromDegs(s.AccelDegsPerSecSqr);
                // Both software limits are switched on for every axis. HandleAxisRequests depends
                // on them to stop velocity moves.
                axis.HasNegativeSoftwareLimit = true;
                axis.HasPositiveSoftwareLimit = true;
                axis.CanHome = true;
            }
            _myAxes[0].NegativeSoftwareLimit = Angle.FromDegs(s.Axis0NegativeLimitDegs);
            _myAxes[0].PositiveSoftwareLimit = Angle.FromDegs(s.Axis0PositiveLimitDegs);
            // Axis 1 uses the Effective limit values, while axis 0 uses the plain ones.
            _myAxes[1].NegativeSoftwareLimit = Angle.FromDegs(s.EffectiveAxis1NegativeLimitDegs);
            _myAxes[1].PositiveSoftwareLimit = Angle.FromDegs(s.EffectiveAxis1PositiveLimitDegs);
            PathTimeConstant = s.ApproachTimeConstantSec;
        }

        /// <summary>
        /// Opens both drives (NumAttempts tries), reads their scaling, backs up their parameters if
        /// so set, and starts the comm loop. A failure disconnects and is reported through
        /// ExceptionOccurred.
        /// </summary>
        public override void Connect()
        {
            // Connect and Disconnect are serialized by this lock. The Disconnect call in the catch
            // below re-enters the same lock on the same thread, which C# lock allows.
            lock (_connectLock)
            {
                if (IsConnected)
                    return;

                // Leftover requests are cleared before opening, so nothing queued while
                // disconnected acts on the drives once they come up.
                ResetState();
                foreach (var axis in Axis.All)
                    axis.ClearAllCommands();

                try
                {
                    for (int attempt = 1; ; attempt++)
                    {
                        try
                        {
                            OpenDrives();
                            break;
                        }
                        catch (Exception ex) when (attempt < _controllerSettings.NumAttempts)
                        {
                            _log.Warn($"Connection attempt {attempt} failed: {ex.Message}");
                            CloseDrives();
                        }
                    }

                    for (int i = 0; i < 2; i++)
                    {
                        _drive[i].DefaultTimeoutMsec = _controllerSettings.TimeoutMsec;
                        _drive[i].NumAttempts = _controllerSettings.NumAttempts;
                        _drive[i].SleepBeforeReceiveMsec = _controllerSettings.SleepBeforeReceiveMilliseconds;
                        // Scaling is read from the drive on each connect, so every count-to-angle
                        // conversion depends on this read succeeding.
                        _myAxes[i].MotorCountsPerRev = _drive[i].GetInt("CA[18]");
                        _myAxes[i].IsPositionInitialized = ElmoController.IsEncoderInitialized(_drive[i]);
                    }

                    if (_controllerSettings.AutoBackUpDriveParameters)
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            var backup = new ElmoParameterBackupScript(_drive[i], i);
                            // Step is called until it returns false, which blocks Connect until
                            // both backups are done.
                            while (backup.Step())
                            {
                            }
                        }
                    }

                    _log.Info("Connected to Elmo controller");
                    // The flag must be cleared before the loop starts. Otherwise a loop started
                    // after an earlier Disconnect would exit on its first check.
                    _terminateRequested = false;
                    _terminated = false;
                    StartCommLoop();

                    if (_mountSettings != null && _mountSettings.AutoEnableMotorsOnConnect)
                    {
                        // This only sets enable requests. The comm loop sends MO=1 on its next
                        // pass.
                        foreach (var axis in Axis.All)
                            axis.Enable();
                    }
                }
                catch (Exception ex)
                {
                    // The drives are closed and the error is reported, not rethrown, so callers of
                    // Connect see failures only through ExceptionOccurred.
                    Disconnect();
                    OnExceptionOccurred(ex);
                }
            }
        }

        private void OpenDrives()
        {
            switch (_controllerSettings.ConnectionMethod.Value)
            {
                case ConnectionMethod.USBAutodetect:
                    ElmoUsb.FindSerialPorts(out string axis0Port, out string axis1Port);
                    _log.Info($"Connecting to L mount on USB ports {axis0Port}, {axis1Port}");
                    _drive[0].ConnectSerial(axis0Port);
                    _drive[1].ConnectSerial(axis1Port);
                    break;
                case ConnectionMethod.Serial:
                    _log.Info($"Connecting to L mount on serial ports {_controllerSettings.ManualSerialPortAxis0}, {_controllerSettings.ManualSerialPortAxis1}");
                    _drive[0].ConnectSerial(_controllerSettings.ManualSerialPortAxis0);
                    _drive[1].ConnectSerial(_controllerSettings.ManualSerialPortAxis1);
                    break;
                case ConnectionMethod.Ethernet:
                    string host = _controllerSettings.IPAddress;
                    int port = DEFAULT_TCP_PORT;
                    int colon = host.IndexOf(':');
                    if (colon >= 0)
                    {
                        // For example, "ctrl:6000" gives host "ctrl" with ports 6000 and 6001,
                        // while a value without a colon uses 5001 and 5002. A non-numeric port
                        // throws, and that throw is retried like a connection failure.
                        port = int.Parse(host.Substring(colon + 1));
                        host = host.Substring(0, colon);
                    }
                    _log.Info($"Connecting to L mount at {host}, ports {port} and {port + 1}");
                    _drive[0].ConnectTcp(host, port);
                    _drive[1].ConnectTcp(host, port + 1);
                    break;
                default:
                    throw new InvalidOperationException("Unsupported connection method: " + _controllerSettings.ConnectionMethod.Value);
            }
        }

        private void CloseDrives()
        {
            foreach (var drive in _drive)
            {
                // Each drive is closed in its own try, so a failure on axis 0 still lets axis 1
                // close.
                try
                {
                    drive.Disconnect();
                }
                catch (Exception ex)
                {
                    _log.Warn("Error closing drive connection: " + ex.Message);
                }
            }
        }

        public override void Disconnect()
        {
            lock (_connectLock)
            {
                _terminateRequested = true;
                // This waits at most 20 × 100 ms = 2 s for the comm loop to finish its current
                // pass.
                for (int i = 0; i < 20 && !_terminated; i++)
                {
                    Thread.Sleep(100);
                }
                // MO=0 is sent only while both drives are still connected. A comm loop that died
                // on an error has already closed them.
                if (_mountSettings != null && _mountSettings.AutoDisableMotorsOnDisconnect && IsConnected)
                {
                    foreach (var drive in _drive)
                        drive.SendCommand("MO=0");
                }
                CloseDrives();
                M3StatusString = "Not connected";
            }
        }

        /// <summary>
        /// Queued commands run on the comm loop thread with the sessions of axis 0 and axis 1.
        /// </summary>
        public void EnqueueCommand(Action<ElmoCommSession, ElmoCommSession> command)
        {
            lock (_commandQueueLock)
            {
                _commandQueue.Enqueue(command);
            }
        }

        protected override void CommLoop()
        {
            try
            {
                var loopTime = new Stopwatch();
                while (!_terminateRequested)
                {
                    loopTime.Restart();
                    // Queued commands run before the status read, so a goto queued this pass is
                    // polled by HandleAxisRequests in the same pass.
                    RunQueuedCommands();
                    for (int i = 0; i < 2; i++)
                    {
                        UpdateAxisStatus(i);
                        HandleAxisRequests(i);
                    }
                    // ReadM3Port swallows its own errors, so an M3 read failure never ends the
                    // loop.
                    ReadM3Port();

                    CommLoopTimeMsec = loopTime.Elapsed.TotalMilliseconds;
                    CommLoopMsecStats.Add(CommLoopTimeMsec);
                    int sleepMsec = LOOP_INTERVAL_MSEC - (int)CommLoopTimeMsec;
                    if (sleepMsec > 0)
                        Thread.Sleep(sleepMsec);
                }
            }
            catch (Exception ex)
            {
                _log.Error("Elmo comm loop stopped: " + ex);
                // Any drive I/O error ends the loop for good. The drives are closed and a new
                // Connect is needed.
                CloseDrives();
                OnExceptionOccurred(ex);
            }
            finally
            {
                // This is set on every exit path, which is what ends the wait in Disconnect.
                _terminated = true;
            }
        }

        private void RunQueuedCommands()
        {
            while (true)
            {
                Action<ElmoCommSession, ElmoCommSession> command;
                lock (_commandQueueLock)
                {
                    if (_commandQueue.Count == 0)
                        return;
                    // The command is taken under the lock but run outside it, so callers
                    // enqueueing from other threads are not held up by drive I/O.
                    command = _commandQueue.Dequeue();
                }
                try
                {
                    command(_drive[0], _drive[1]);
                }
                catch (Exception ex)
                {
                    // A failing command is reported and the remaining commands still run.
                    Notification.Error("Elmo command failed: " + ex.Message, ex.ToString(), ex);
                }
            }
        }

        private void UpdateAxisStatus(int i)
        {
            var drive = _drive[i];
            var axis = _myAxes[i];
            axis.MotorCountsRaw = drive.GetInt("PX");
            axis.PositionTimestampUtc = DateTime.UtcNow;
            axis.EstimatedMotorVelocityPerSec = axis.MotorCountsToAngle(drive.GetInt("VX"));
            axis.IsEnergized = drive.GetInt("MO") != 0;
            int motorFault = drive.GetInt("MF");
            axis.HasError = motorFault != 0;
            axis.ErrorDescription = $"Motor fault MF={motorFault}";
            axis.MotorPosition = axis.MotorCountsToAngle(axis.MotorCountsRaw);
            axis.StdPosition = axis.MotorPosition;

            // DistToTarget is position minus target, so it has the opposite sign from the error
            // used to compute the follow rate.
            if (IsFollowingTarget && CurrentTarget != null)
            {
                axis.TargetPositionNow = CurrentTarget.AxisPosAtTime(i, axis.PositionTimestampUtc);
                axis.TargetVelocityNow = CurrentTarget.AxisRatePerSec[i];
                axis.DistToTarget = axis.StdPosition - axis.TargetPositionNow;
            }
        }

        /// <summary>
        /// Turns the axis requests into drive commands: enable/disable, homing, jogging, and
        /// following the target at its rate plus the position error over PathTimeConstant; any
        /// motion stops at the software limits.
        /// </summary>
        private void HandleAxisRequests(int i)
        {
            var drive = _drive[i];
            var axis = _myAxes[i];
            if (axis.EnableRequested)
            {
                axis.EnableRequested = false;
                // Enable is handled before disable, so if both are requested in one pass the axis
                // ends with MO=0.
                drive.SendCommand("MO=1");
            }
            if (axis.DisableRequested)
            {
                axis.DisableRequested = false;
                // Disabling abandons any homing in progress.
                _homingScript[i] = null;
                drive.SendCommand("MO=0");
            }
            if (axis.FindHomeRequested)
            {
                axis.FindHomeRequested = false;
                // A new home request replaces any homing script already running on this axis.
                _homingScript[i] = CreateHomingScript(i);
            }
            if (_homingScript[i] != null)
            {
                if (!_homingScript[i].Step())
                {
                    // The position counts as initialized only when the script finished without an
                    // error message.
                    axis.IsPositionInitialized = _homingScript[i].ErrorMessage == null;
                    _homingScript[i] = null;
                }
                // While homing, the jog, follow and stop handling below is skipped, so the script
                // has sole control of the drive.
                return;
            }

            Angle? rate = null;
            // Jogging takes priority over following, and following takes priority over a goto in
            // progress.
            if (axis.Jogging)
            {
                rate = axis.JogRatePerSec;
            }
            else if (IsFollowingTarget && CurrentTarget != null && CurrentTarget.IsWithinTimeWindow)
            {
                var error = axis.TargetPositionNow - axis.StdPosition;
                // This is the target rate plus the error divided by the time constant, which is
                // floored at 0.05 s so it never divides by zero. For example, a 0.1° error with a
                // 2 s constant adds 0.05°/s.
                rate = axis.TargetVelocityNow + error * (1.0 / Math.Max(PathTimeConstant, 0.05));
            }
            else if (axis.IsGotoInProgress)
            {
                // While MS is non-zero the goto is still running. The early return keeps the ST
                // branch below from stopping it.
                axis.IsGotoInProgress = drive.GetInt("MS") != 0;
                return;
            }

            if (rate.HasValue && axis.IsEnergized)
            {
                // The rate is clamped to ±MaxVelPerSec.
                double degsPerSec = Math.Max(-axis.MaxVelPerSec.Degs, Math.Min(axis.MaxVelPerSec.Degs, rate.Value.Degs));
                // Only motion toward an exceeded limit is zeroed, so the axis can still be driven
                // back out of the limit.
                if ((degsPerSec > 0 && axis.PositiveSoftwareLimitExceeded) || (degsPerSec < 0 && axis.NegativeSoftwareLimitExceeded))
                    degsPerSec = 0;
                axis.VelocityPerSecSentToDrive = Angle.FromDegs(degsPerSec);
                drive.SendCommand($"JV={axis.AngleToIntMotorCounts(axis.VelocityPerSecSentToDrive)}");
                // JV and BG are resent on every pass while a rate applies, so the commanded
                // velocity tracks the latest value.
                drive.SendCommand("BG");
                _isMoving[i] = true;
            }
            else if (_isMoving[i])
            {
                drive.SendCommand("ST");
                axis.VelocityPerSecSentToDrive = Angle.Zero;
                _isMoving[i] = false;
            }
        }

        private ElmoHomingScript CreateHomingScript(int i)
        {
            var script = new ElmoHomingScript(_drive[i]);
            if (i == 0)
                script.SetLMountAzimuthDefaultSettings();
            else
                script.SetLMountAltitudeDefaultSettings();
            script.UseInput2RegionSensor = i == 0 && _mountSettings.Axis0HomingUseInput2;
            double homeDegs = i == 0 ? _mountSettings.Axis0HomePositionDegs : _mountSettings.Axis1HomePositionDegs;
            // When the home position setting is -999.0, SetMotorTicks is left unset.
            if (homeDegs != -999.0)
                script.SetMotorTicks = _myAxes[i].AngleToIntMotorCounts(Angle.FromDegs(homeDegs));
            // The handler captures this call's axis index, so each script reports its own axis.
            script.ReportStatus += (msg) => Notification.Info($"Homing axis {i}: {msg}");
            return script;
        }

        private void ReadM3Port()
        {
            try
            {
                CurrentM3Port = _drive[0].GetInt("UI[2]");
                M3StatusString = "OK";
            }
            catch (Exception ex)
            {
                // On failure CurrentM3Port keeps its last good value, and only the status string
                // shows the error.
                M3StatusString = ex.Message;
            }
        }

        /// <summary>
        /// These overloads map a numeric axis index to its role and forward to the role-based
        /// methods.
        /// </summary>
        public void MotionController_FindHome(int axisIndex) => MotionController_FindHome(_myAxes.LegacyIndexToRole(axisIndex));
        public void MotionController_Goto(int axisIndex, double targetDegs) => MotionController_Goto(_myAxes.LegacyIndexToRole(axisIndex), targetDegs);
        public void MotionController_Jog(int axisIndex, double degsPerSec) => MotionController_Jog(_myAxes.LegacyIndexToRole(axisIndex), degsPerSec);
        public void MotionController_Stop(int axisIndex) => MotionController_Stop(_myAxes.LegacyIndexToRole(axisIndex));

        public void MotionController_FindHome(AxisRole axisRole)
        {
            _myAxes[axisRole].FindHome();
        }

        /// <summary>
        /// A point-to-point move at the axis' maximum velocity, inside the software limits.
        /// </summary>
        public void MotionController_Goto(AxisRole axisRole, double targetDegs)
        {
            var axis = _myAxes[axisRole];
            // Targets exactly on a limit are accepted. A rejected target leaves any current motion
            // untouched.
            if (targetDegs < axis.NegativeSoftwareLimit.Degs || targetDegs > axis.PositiveSoftwareLimit.Degs)
                throw new InvalidOperationException($"Cannot move {axisRole} to {targetDegs}: target is outside the software limits");
            // Following and pending axis commands are cleared first. Otherwise the comm loop would
            // resend JV and override the position move.
            Stop();
            axis.ClearAllCommands();
            int index = _myAxes.RoleToLegacyIndex(axisRole);
            EnqueueCommand((axis0, axis1) =>
            {
                var drive = index == 0 ? axis0 : axis1;
                drive.SendCommand($"SP={axis.AngleToIntMotorCounts(axis.MaxVelPerSec)}");
                drive.SendCommand($"PA={axis.AngleToIntMotorCounts(Angle.FromDegs(targetDegs))}");
                drive.SendCommand("BG");
                // This is set only after BG is sent, on the loop thread, so the MS polling starts
                // on the next pass.
                axis.IsGotoInProgress = true;
            });
        }

        public void MotionController_Jog(AxisRole axisRole, double degsPerSec)
        {
            _myAxes[axisRole].Jog(Angle.FromDegs(degsPerSec));
        }

        public void MotionController_Stop(AxisRole axisRole)
        {
            var axis = _myAxes[axisRole];
            // Pending requests are cleared at once, but ST itself goes out on the comm loop
            // thread, up to one loop period later.
            axis.ClearAllCommands();
            int index = _myAxes.RoleToLegacyIndex(axisRole);
            EnqueueCommand((axis0, axis1) =>
            {
                (index == 0 ? axis0 : axis1).SendCommand("ST");
                axis.IsGotoInProgress = false;
            });
        }

        public void MotionController_Follow(AxisRole followerAxisRole, AxisRole leaderAxisRole)
        {
            throw new NotSupportedException("Axis following is not supported by this controller");
        }

        public override string ToString()
        {
            return $"Elmo controller ({_controllerSettings.ConnectionMethod.Value}), connected={IsConnected}";
        }
    }
}
