/*
 * Drives a serial motion controller with a focuser on axis 0 and a rotator on axis 1, and also
 * reports its temperature sensors and fan state. Connect opens the shared AuxCommSession, enables
 * stop detection on each axis already set up, and starts CommLoop. Each pass of that loop
 * refreshes both axes' positions plus one fan or temperature reading, runs at most one queued
 * command, and steps both axis motion handlers. The public motion calls only swap in a yield-based
 * state machine (stop, goto, jog or home) for the loop to step, and each machine resets its
 * handler to None when it finishes. Disconnect asks the loop to end, waits up to about two
 * seconds, stops both axes and closes the session.
 */
using FENREFEN.Settings;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;
using TalviRen.Maths;
using TalviRen.Hardware.Solvavo;
using TalviRen.MotionControl;
using FENREFEN.Settings.Devices;
using FENREFEN.Settings.Devices.Controllers;
using FENREFEN.Services.TemperatureService;
using TalviRen.Scripting;
using FENREFEN.Services.FanService;
using FENREFEN.Settings.Devices.Shared;

namespace FENREFEN.Services
{
    /// <summary>
    /// Gives the driver software access to the SOLVAVO motion controller
    /// </summary>
    internal class SolvavoControllerService : MotionControllerServiceBase, IMotionControllerService, ITemperatureService, IFanService
    {
        /// <summary>
        /// Index of the focuser in Axis, _axisMotionHandler and GetAxisByIndex; it matches the
        /// AddAxis(0, ...) call in the constructor.
        /// </summary>
        public const int AXIS_FOCUSER = 0;
        /// <summary>
        /// Index of the rotator; it matches AddAxis(1, ...) and AuxAddress.Axis1 in SetupRotator.
        /// </summary>
        public const int AXIS_ROTATOR = 1;

        private Logger _log = LogManager.GetCurrentClassLogger();

        // State machine for connecting/disconnecting
        private AuxCommSession _aux;
        /// <summary>
        /// Hardware handles for each axis. They are null until SetupFocuser or SetupRotator runs
        /// and again after teardown, and every user checks for null before issuing commands.
        /// </summary>
        private SolvavoAxis _focuserAxis;
        private SolvavoAxis _rotatorAxis;
        /// <summary>
        /// Settings held so the change callbacks and StateMachine_Home can read homing velocities
        /// and targets.
        /// </summary>
        private SolvavoControllerSettings _controllerSettings;
        private SolvavoFocuserSettings _focuserSettings;
        private SolvavoRotatorSettings _rotatorSettings;
        /// <summary>
        /// Returned by SetAndTrackChanges. Teardown unregisters it so ApplyFocuserSettings or
        /// ApplyRotatorSettings stops firing for a removed axis.
        /// </summary>
        private TalviRen.Config.SettingChangedTracker _focuserSettingChangedTracker;
        private TalviRen.Config.SettingChangedTracker _rotatorSettingChangedTracker;

        // State machine for thread control
        private bool _terminateRequested = false;
        /// <summary>
        /// Set by CommLoop when it exits, either normally or from its catch block. Disconnect polls
        /// it to know when the loop thread has stopped touching the session.
        /// </summary>
        private bool _terminated = false;
        private TempControllerStatus _temperatureStatus;
        private FanControllerStatus _fanControllerStatus;

        /// <summary>
        /// Lock object handed to FanControllerStatus.
        /// </summary>
        private object _statusLocker = new object();
        /// <summary>
        /// Typed reference to the same collection assigned to Axis, kept so AxisRole values can be
        /// mapped to the legacy 0/1 indices.
        /// </summary>
        private AxisCollection<MotionControllerAxis> _myAxes;
        /// <summary>
        /// Work to run on the comm loop thread, such as fan switching. CommLoop takes at most one
        /// entry per pass, so several queued actions take several passes to drain.
        /// </summary>
        private Queue<Action> _commandQueue = new Queue<Action>();
        private object _commandQueueLock = new object();

        /// <summary>
        /// One motion state machine per axis, indexed by AXIS_FOCUSER and AXIS_ROTATOR. Both start
        /// as None, so CommLoop can step them before any motion is requested.
        /// </summary>
        private AxisMotionHandler[] _axisMotionHandler = new AxisMotionHandler[]{ AxisMotionHandler.None(), AxisMotionHandler.None() };
        /// <summary>
        /// Cycles through 0 to 6. Value 0 reads the fans, and values 1 to 6 read the temperature
        /// sensor at index value minus 1, so each sensor is read once every seven loop passes.
        /// </summary>
        int _statusIteration = 0;

        /// <summary>
        /// Parallel to sensorRoles: the reading from sensorIDs[i] is stored under sensorRoles[i].
        /// Both arrays must keep the same length and order.
        /// </summary>
        TempSensorID[] sensorIDs = new TempSensorID[]
        {
                TempSensorID.FocuserBoardSensor,
                TempSensorID.GyroBoardSensor,
                TempSensorID.Notes_Sensor3,
                TempSensorID.Notes_Sensor4,
                TempSensorID.Notes_Sensor5,
        };

        TempSensorRole[] sensorRoles = new TempSensorRole[]
        {
                TempSensorRole.Ambient,
                TempSensorRole.M1Mirror,
                TempSensorRole.M2Mirror,
                TempSensorRole.Backplate,
                TempSensorRole.M3Mirror,
        };

        /// <summary>
        /// Builds the serial session and the two service axes without touching hardware. Connect
        /// opens the port later.
        /// </summary>
        public SolvavoControllerService(SolvavoControllerSettings controllerSettings)
        {
            _controllerSettings = controllerSettings;
            int coordinationAddress = 20;
            // The session retries a packet up to 3 times and waits 300 ms for each read. A dead
            // link therefore surfaces as an exception from a hardware call, which the catch blocks
            // in Connect and CommLoop handle.
            _aux = new AuxCommSession(false, coordinationAddress, String.Empty)
            {
                NumRetries = 3,
                PacketReadTimeoutMsec = 300,
            };

            // Time constant passed to VelocityControl.CalcTargetRate in GetMovingTargetParams.
            PathTimeConstant = 0.5;
            var axisCollection = new AxisCollection<MotionControllerAxis>();
            axisCollection.AddAxis(0, new MotionControllerAxis(AxisRole.Focuser1));
            axisCollection.AddAxis(1, new MotionControllerAxis(AxisRole.Rotator1));
            _myAxes = axisCollection;
            Axis = axisCollection;

            // Both axes count as position-initialized from the start, so homing is not required
            // before a goto is accepted.
            Axis[0].IsPositionInitialized = true;
            Axis[1].IsPositionInitialized = true;

            // Publishing once here means Temps_GetStatus and Fans_GetStatus return a published
            // snapshot even before any connection.
            _temperatureStatus = new TempControllerStatus(true);
            _temperatureStatus.Publish();

            _fanControllerStatus = new FanControllerStatus(_statusLocker);
            _fanControllerStatus.Publish();
        }

        /// <summary>
        /// Creates the hardware handle for axis 0 on the shared session and marks the axis as
        /// existing. It then registers ApplyFocuserSettings to copy scaling and limits whenever the
        /// settings change.
        /// </summary>
        public void SetupFocuser(SolvavoFocuserSettings settings)
        {
            _focuserAxis = new SolvavoAxis(AuxAddress.Axis0, _aux);
            Axis[0].Exists = true;
            _focuserSettings = settings;
            _focuserSettingChangedTracker = settings.SetAndTrackChanges(ApplyFocuserSettings);
        }
        /// <summary>
        /// Unregisters the change callback before clearing the handle and settings, so a late
        /// settings change cannot reapply values to an axis that no longer exists.
        /// </summary>
        public void TeardownFocuser()
        {
            _focuserSettingChangedTracker?.Unregister();
            _focuserAxis = null;
            this.Axis[0].Exists = false;
            _focuserSettings = null;
        }

        /// <summary>
        /// Rotator counterpart of SetupFocuser, using AuxAddress.Axis1 and ApplyRotatorSettings.
        /// </summary>
        public void SetupRotator(SolvavoRotatorSettings settings)
        {
            _rotatorAxis = new SolvavoAxis(AuxAddress.Axis1, _aux);
            Axis[1].Exists = true;
            _rotatorSettings = settings;
            _rotatorSettingChangedTracker = settings.SetAndTrackChanges(ApplyRotatorSettings);
        }
        public void TeardownRotator()
        {
            _rotatorSettingChangedTracker?.Unregister();
            _rotatorAxis = null;
            this.Axis[1].Exists = false;
        }

        #region MotionControl

        /// <summary>
        /// Only installs a stop state machine. The hardware stop is issued from the comm loop
        /// thread on its next pass, and any goto, jog or home in progress on that axis is dropped
        /// without finishing.
        /// </summary>
        public void MotionController_Stop(int axisIndex)
        {
            _log.Debug($"SOLVAVO Axis {axisIndex}: Stop requested");
            _axisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.Stop, ctx => StateMachine_Stop(ctx, axisIndex));
        }

        /// <summary>
        /// Replaces the axis's current handler, so a new goto cancels a running one mid-move. The
        /// target is in degrees for the rotator and microns for the focuser.
        /// </summary>
        public void MotionController_Goto(int axisIndex, double targetDegsOrMicrons)
        {
            _axisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.GotoFixed, ctx => StateMachine_Goto(ctx, axisIndex, targetDegsOrMicrons));
        }

        public void MotionController_Jog(int axisIndex, double velDegsOrMicronsPerSec)
        {
            _axisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.Jog, ctx => StateMachine_Jog(ctx, axisIndex, velDegsOrMicronsPerSec));
        }

        /// <summary>
        /// Installs the homing state machine. It replaces whatever motion the axis was running.
        /// </summary>
        public void MotionController_FindHome(int axisIndex)
        {
            _axisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.Jog, ctx => StateMachine_Home(ctx, axisIndex));
        }

        /// <summary>
        /// The role overloads map the role to index 0 or 1 through the axis collection and delegate
        /// to the index versions.
        /// </summary>
        public void MotionController_FindHome(AxisRole axisRole)
        {
            MotionController_FindHome(_myAxes.RoleToLegacyIndex(axisRole));
        }

        public void MotionController_Goto(AxisRole axisRole, double targetDegsOrMicrons)
        {
            MotionController_Goto(_myAxes.RoleToLegacyIndex(axisRole), targetDegsOrMicrons);
        }

        public void MotionController_Jog(AxisRole axisRole, double degsOrMicronsPerSec)
        {
            MotionController_Jog(_myAxes.RoleToLegacyIndex(axisRole), degsOrMicronsPerSec);
        }

        public void MotionController_Stop(AxisRole axisRole)
        {
            MotionController_Stop(_myAxes.RoleToLegacyIndex(axisRole));
        }

        /// <summary>
        /// Always throws; this controller cannot slave one axis to another.
        /// </summary>
        public void MotionController_Follow(AxisRole followerAxisRole, AxisRole leaderAxisRole)
        {
            throw new NotSupportedException("Axis following is not supported by this controller");
        }

        #endregion

        #region TemperatureService members

        /// <summary>
        /// Returns the last published snapshot, which ReadTempSensors refreshes on the comm loop
        /// thread.
        /// </summary>
        public TempControllerStatus Temps_GetStatus()
        {
            return _temperatureStatus.Published;
        }

        #endregion

        #region FanService members

        public FanControllerStatus Fans_GetStatus()
        {
            return _fanControllerStatus.Published;
        }

        /// <summary>
        /// Only FanRole.M1Fans is accepted, and other roles throw on the caller's thread. The
        /// switch itself runs later on the comm loop thread via the queue. Fans_GetStatus shows the
        /// new state only after the next ReadFans, which runs every seventh loop pass.
        /// </summary>
        public void Fans_SetFan(FanRole role, bool isOn)
        {
            if (role != FanRole.M1Fans)
            {
                throw new InvalidOperationException($"Controller does not support fan role {role}");
            }

            this.EnqueueCommand(() =>
            {
                SolvavoKit.SetFans(_aux, isOn);
            });
        }

        #endregion

        /// <summary>
        /// Settings callback for the focuser. It returns early if the axis was torn down or has no
        /// settings, and otherwise copies scale, speed, acceleration and software limits into
        /// service axis 0.
        /// </summary>
        private void ApplyFocuserSettings()
        {
            if (!this.Axis[0].Exists)
            {
                return;
            }
            if (_focuserSettings is null)
            {
                return;
            }

            var axis = this.Axis[0];
            var setting = _focuserSettings.Axis;
            // Focuser distances are kept as degrees with one degree per micron. One rev of 360
            // degrees is therefore CountsPerMicron times 360 counts. With 2 counts per micron that
            // gives 720 counts per rev, so 1 degree equals 2 counts equals 1 micron.
            axis.MotorCountsPerRev = setting.CountsPerMicron * 360.0;
            // Micron values pass through Angle.FromDegs unchanged in number because of the
            // one-degree-per-micron scaling above.
            axis.MaxVelPerSec = Angle.FromDegs(setting.VelocityMicronsPerSec);
            axis.MaxAccPerSecSqr = Angle.FromDegs(setting.AccelerationMicronsPerSecSqr);
            axis.HasPositiveSoftwareLimit = true;
            axis.NegativeSoftwareLimit = Angle.FromDegs(setting.NegativeSoftwareLimitMicrons);
            axis.HasNegativeSoftwareLimit = true;
            axis.PositiveSoftwareLimit = Angle.FromDegs(setting.PositiveSoftwareLimitMicrons);
            axis.CanHome = true;
        }

        /// <summary>
        /// Rotator counterpart. Its settings are true degrees, so CountsPerRev is used directly.
        /// </summary>
        private void ApplyRotatorSettings()
        {
            if (!this.Axis[1].Exists)
            {
                return;
            }
            if (_rotatorSettings is null)
            {
                return;
            }

            var axis = this.Axis[1];
            var setting = _rotatorSettings.Axis;
            axis.MotorCountsPerRev = setting.CountsPerRev;
            axis.MaxVelPerSec = Angle.FromDegs(setting.VelocityDegsPerSec);
            axis.MaxAccPerSecSqr = Angle.FromDegs(setting.AccelerationDegsPerSecSqr);
            axis.HasPositiveSoftwareLimit = true;
            axis.NegativeSoftwareLimit = Angle.FromDegs(setting.NegativeSoftwareLimitDegs);
            axis.HasNegativeSoftwareLimit = true;
            axis.PositiveSoftwareLimit = Angle.FromDegs(setting.PositiveSoftwareLimitDegs);
            axis.CanHome = true;
        }

        public override bool IsConnected
        {
            get
            {
                return _aux.IsConnected;
            }
        }
        public bool IsAxisConnected(AxisRole axisRole)
        {
            // Only one serial channel so either (all) are connected or not
            return this.IsConnected;
        }

        /// <summary>
        /// Does nothing if already connected. Otherwise it clears old state and pending axis
        /// commands, opens the port, and initializes each axis that has been set up.
        /// </summary>
        public override void Connect()
        {
            if (this.IsConnected)
            {
                return;
            }

            // Make sure we don't have any stale state from any previous session
            ResetState();
            // Drops commands queued on the service axes during a previous session so they are not
            // replayed on the new connection.
            this.Axis[0].ClearAllCommands();
            this.Axis[1].ClearAllCommands();

            try
            {
                var port = this._controllerSettings.SerialPort;
                _log.Info("Connecting to SOLVAVO controller via serial connection on " + port.Value);
                // Opening the port happens before any axis call; every SolvavoAxis created in
                // Setup uses this same session.
                _aux.Connect(port);
                if (_focuserAxis != null)
                {
                    _log.Info("Axis0 firmware version: " + _focuserAxis.GetVersion());
                    // Turns on stop detection at connect time. StateMachine_Home relies on the
                    // same mode to halt at the hardstop.
                    _focuserAxis.SetStopDetect(true);
                    var pos = _focuserAxis.GetPosition();
                    _log.Info($"Initial focuser encoder position: {pos}");
                }
                if (_rotatorAxis != null)
                {
                    _rotatorAxis.SetStopDetect(true);
                    var pos = _rotatorAxis.GetPosition();
                    _log.Info($"Initial rotator encoder position: {pos}");
                }
                _fanControllerStatus.IsConnected = true;
                _temperatureStatus.IsConnected = true;

                // Starts the background loop, which runs CommLoop. This must come last so the loop
                // never sees a half-initialized connection.
                this.StartCommLoop();
            }
            catch (Exception ex)
            {
                // Any failure during connect tears down through Disconnect and then reports the
                // exception, so the service ends in a disconnected state.
                _log.Error("Unable to connect to SOLVAVO controller: " + ex.Message);
                this.Disconnect();
                OnExceptionOccurred(ex);
            }
        }

        /// <summary>
        /// Publishes disconnected fan and temperature status first, so readers see the change even
        /// if stopping the axes fails.
        /// </summary>
        public override void Disconnect()
        {
            _log.Info("Disconnecting from SOLVAVO controller");

            _temperatureStatus.IsConnected = false;
            _temperatureStatus.Publish();
            _fanControllerStatus.IsConnected = false;
            _fanControllerStatus.Publish();

            // The thread handshake and axis stops run only while the session is still open, since
            // they need the serial link.
            if (this.IsConnected)
            {
                // Stop the background thread
                _terminateRequested = true;
                // Waits up to 20 × 100 ms, about 2 s, for CommLoop to set _terminated. It proceeds
                // anyway after that, so the axis stops below may share the port with a loop pass
                // that is still finishing.
                for (int i = 0; i < 20; i++)
                {
                    if (_terminated)
                    {
                        break;
                    }
                    Thread.Sleep(100);
                }

                // Each axis is stopped in its own try, so a failure on the focuser still lets the
                // rotator be stopped.
                try
                {
                    _log.Info("Stopping focuser axis...");
                    if (_focuserAxis != null)
                    {
                        _focuserAxis.Stop();
                        _log.Info("Stopped");
                    }
                    else
                    {
                        _log.Info("(focuser axis not configured for use)");
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Error stopping focuser axis: " + ex.Message);
                }

                try
                {
                    _log.Info("Stopping rotator axis...");
                    if (_rotatorAxis != null)
                    {
                        _rotatorAxis.Stop();
                        _log.Info("Stopped");
                    }
                    else
                    {
                        _log.Info("(rotator axis not configured for use)");
                    }
                }
                catch (Exception ex)
                {
                    _log.Error("Error stopping rotator axis: " + ex.Message);
                }
            }

            // Runs even when not connected, so the session is always told to close.
            _aux.Disconnect();
        }

        /// <summary>
        /// Thread-safe entry point for work that must run on the comm thread. Commands run in FIFO
        /// order, one per loop pass.
        /// </summary>
        public void EnqueueCommand(Action command)
        {
            lock (_commandQueueLock)
            {
                _commandQueue.Enqueue(command);
            }
        }

        /// <summary>
        /// One status pass: both axis positions are read every time, then either the fans
        /// (iteration 0) or one temperature sensor (iterations 1 to 6). This keeps each pass to a
        /// few serial transactions.
        /// </summary>
        void UpdateStatus()
        {
            this.UpdateStatus(AXIS_FOCUSER, _focuserAxis);
            this.UpdateStatus(AXIS_ROTATOR, _rotatorAxis);
            // ReadTempSensors uses _statusIteration before it is incremented below, so sensor
            // index = iteration − 1.
            if (_statusIteration == 0)
            {
                this.ReadFans();
            }
            else
            {
                this.ReadTempSensors();
            }

            _statusIteration++;
            if (_statusIteration > 6)
            {
                _statusIteration = 0;
            }
        }
        /// <summary>
        /// Reads one axis's encoder and fills the service axis. Fields the controller does not
        /// report (following error, setpoint velocity, current, estimated velocity) are set to zero
        /// each pass.
        /// </summary>
        void UpdateStatus(int serviceAxisIndex, SolvavoAxis solvavoAxis)
        {
            // An axis that was torn down is marked as not existing, so nothing reads its stale
            // position.
            if (solvavoAxis is null)
            {
                this.Axis[serviceAxisIndex].Exists = false;
                return;
            }

            var unsignedPosCounts = solvavoAxis.GetPosition();
            var timestamp = DateTime.UtcNow;

            var axis = this.Axis[serviceAxisIndex];
            axis.IsEnergized = true;
            axis.MotorCountsRaw = unsignedPosCounts;
            axis.MotorServoFollowingErrorCounts_TargetMinusActual = 0.0;
            axis.SetpointGeneratorVelocityPerSec = Angle.Zero;
            axis.CurrentAmps = 0.0;

            // The encoder reports unsigned counts, so they are converted to signed before being
            // scaled to an angle. This lets positions just below zero appear negative instead of
            // near the top of the range.
            var posCounts = this.GetSignedPositionCounts(unsignedPosCounts);
            axis.MotorPosition = axis.MotorCountsToAngle(posCounts);
            axis.PositionTimestampUtc = timestamp;
            axis.StdPosition = axis.MotorPosition;
            axis.EstimatedMotorVelocityPerSec = Angle.Zero;

            // Target errors are refreshed for every axis, not just the one passed in, so this
            // block runs twice per status pass.
            if (this.IsFollowingTarget)
            {
                for (int iAxis = 0; iAxis < this.Axis.Length; iAxis++)
                {
                    // Calculate error at same time value as the feedback is taken at
                    this.Axis[iAxis].DistToTarget = this.Axis[iAxis].StdPosition - this.CurrentTarget.AxisPosAtTime(iAxis, timestamp);

                    // Calculate error compared to target "now" in case anyone wants it
                    this.Axis[iAxis].TargetPositionNow = this.CurrentTarget.AxisPosAtTime(iAxis, DateTime.UtcNow);
                    this.Axis[iAxis].TargetVelocityNow = this.CurrentTarget.AxisRatePerSec[iAxis];
                }
            }
            else
            {
                for (int iAxis = 0; iAxis < this.Axis.Length; iAxis++)
                {
                    this.Axis[iAxis].DistToTarget = Angle.Zero;
                    this.Axis[iAxis].TargetPositionNow = Angle.Zero;
                    this.Axis[iAxis].TargetVelocityNow = Angle.Zero;
                }
            }

        }

        /// <summary>
        /// Reads one sensor per call, chosen by _statusIteration. When the index passes the five
        /// sensors (iteration 6) it returns without reading or publishing.
        /// </summary>
        private void ReadTempSensors()
        {
            var solvavoKit = new SolvavoKit(_aux);
            int sensorIndex = _statusIteration - 1;
            if (sensorIndex >= sensorIDs.Length) return;

            var tempC = solvavoKit.GetTemperatureCelsius((int)sensorIDs[sensorIndex]);
            // A value of -999.0 is treated as no reading. The role is then not allocated, and
            // publishing still goes ahead with the other entries.
            if (tempC != -999.0)
            {
                var sensorStatus = _temperatureStatus.Allocate(sensorRoles[sensorIndex]);
                sensorStatus.SetValidTemperatureC(tempC);
            }

            _temperatureStatus.Publish();
        }
        /// <summary>
        /// Reads the M1 fan state from the controller and publishes it. This is how changes made
        /// through Fans_SetFan become visible.
        /// </summary>
        private void ReadFans()
        {
            var status = _fanControllerStatus.Allocate(FanRole.M1Fans);
            status.IsOn = SolvavoKit.GetFanState(_aux);
            _fanControllerStatus.Publish();
        }

        /// <summary>
        /// Runs until _terminateRequested is set. Every hardware exchange outside Connect and
        /// Disconnect happens here, so commands from other threads reach the hardware only through
        /// the queue or the motion handlers.
        /// </summary>
        protected override void CommLoop()
        {
            // This should run on its own thread
            try
            {
                // The stopwatch is restarted at the end of each pass, so each sample measures one
                // full pass including serial traffic.
                var commLoopTime = Stopwatch.StartNew();
                // Both flags are reset on entry so a flag left over from a previous session does
                // not end this loop at once.
                _terminated = false;
                _terminateRequested = false;
                while (!_terminateRequested)
                {
                    // Process pending work
                    StringBuilder benchmarkStr = new StringBuilder();
                    this.UpdateStatus();

                    // The queued command runs while the queue lock is held, so EnqueueCommand
                    // callers wait until it finishes.
                    lock (_commandQueueLock)
                    {
                        if (_commandQueue.Count > 0)
                        {
                            var command = _commandQueue.Dequeue();
                            command.Invoke();
                        }
                    }

                    this.HandleEnableDisableRequests();
                    // Each Step advances that axis's state machine. A machine that yields resumes
                    // at the same place on the next pass, and one that finishes resets its own
                    // slot to None.
                    _axisMotionHandler[AXIS_FOCUSER].Step();
                    _axisMotionHandler[AXIS_ROTATOR].Step();

                    // Performance stats
                    this.CommLoopTimeMsec = commLoopTime.Elapsed.TotalMilliseconds;
                    // Loop-time statistics are published through base class properties for
                    // diagnostics.
                    this.CommLoopMsecStats.Add(this.CommLoopTimeMsec);
                    this.CommLoopTimeMeanMsec = this.CommLoopMsecStats.Mean;
                    this.CommLoopTimeStdDevMsec = this.CommLoopMsecStats.StdDevP;
                    this.CommLoopTimeNumSamples = this.CommLoopMsecStats.NumSamples;

                    commLoopTime = Stopwatch.StartNew();
                }
            }
            catch (Exception ex)
            {
                // A hardware error ends the loop. _terminated is set before Disconnect so its wait
                // loop exits at once instead of waiting two seconds for this same thread.
                _log.Error("SolvavoControllerService thread terminating due to error: " + ex.Message);
                _terminated = true;
                this.Disconnect();
                OnExceptionOccurred(ex);
            }
            _log.Info(this.GetType().Name + " thread terminated");
            _terminated = true;
        }

        /// <summary>
        /// Clears pending enable and disable requests on both axes and reports them energized; the
        /// controller has no separate enable command here.
        /// </summary>
        private void HandleEnableDisableRequests()
        {
            for (int axisNum = 0; axisNum < 2; axisNum++)
            {
                if (this.Axis[axisNum].EnableRequested)
                {
                    this.Axis[axisNum].EnableRequested = false;
                    this.Axis[axisNum].IsEnergized = true;  // Pretend for now
                }

                if (this.Axis[axisNum].DisableRequested)
                {
                    this.Axis[axisNum].DisableRequested = false;
                    this.Axis[axisNum].IsEnergized = true;  // Pretend for now
                }
            }
        }

        /// <summary>
        /// Computes velocity, acceleration and stop-position commands in motor ticks for tracking
        /// the moving CurrentTarget. The target position is taken at the time of the last position
        /// reading so target and feedback refer to the same moment.
        /// </summary>
        private void GetMovingTargetParams(int axisNum, out int axisAccelTicksPerSec, out int axisAbsTicksPerSec, out int axisStopAtPosTicks)
        {
            // Get the pure asynchronous velocity value (that indicates target velocity at the time when feedback is obtained)
            double desiredUnreferencedVelocity;

            var axis = this.Axis[axisNum];
            // Predict target position now.
            double predictedTargetPositionDegs = this.CurrentTarget.AxisPosAtTime(axisNum, axis.PositionTimestampUtc).Degs;
            // The target's rate is zeroed whenever its position is clamped to a software limit, so
            // the axis is steered to rest at the limit instead of chasing past it.
            double predictedTargetVelocityDegsPerSec = this.CurrentTarget.AxisRatePerSec[axisNum].Degs;
            if (axis.HasNegativeSoftwareLimit && predictedTargetPositionDegs < axis.NegativeSoftwareLimit.Degs)
            {
                predictedTargetPositionDegs = axis.NegativeSoftwareLimit.Degs;
                predictedTargetVelocityDegsPerSec = 0.0;
            }
            if (axis.HasPositiveSoftwareLimit && predictedTargetPositionDegs > axis.PositiveSoftwareLimit.Degs)
            {
                predictedTargetPositionDegs = axis.PositiveSoftwareLimit.Degs;
                predictedTargetVelocityDegsPerSec = 0.0;
            }

            // We can look at what the controller's internal SetpointGenerator is doing via MotorServoFollowingError and
            // "MotorServoFollowingError = MotorPosition - SetpointGenPos_BeforeGettingThisFeedback"
            // The velocity trajectory controller has several things to stabilize:
            //      1. It wants the MotorServoFollowingError to equal zero
            //      2. It wants the MotorVelocity to equal the TargetMotorVelocity
            //
            // Zero following error is the most important thing. But if we naviely steered using this value as the feedback into
            // the velocity control, we would never know whether we really want the MotorVelocity to equal the TargetMotorVelocity,
            // i.e. there's an ambiguity.
            //
            // So we instead substitute the "Estimated setpoint position" - this is the SetpointGenerator's updated positions for
            // the next feedback cycle, and consequently represents where we're hoping the axis will be when the next feedback
            // is received. This will be PositionError_AfterHack closer to zero, so keeps the control loop from moving when just
            // the MotorPosition ISN'T yet at the setpoint. The control loop can safely keep the velocity the same as what it
            // would have been anyway, had the MotorPosition been at the adjusted SetpointGenPos position.
            //
            // As such, we must still calculate a command velocity that will hit our target "PositionError_AfterHack" position on the next loop.

            var estimatedPosDegs = axis.MotorPosition.Degs + axis.MotorServoFollowingError_TargetMinusActual.Degs;

            //
            // Account for the velocity the drive HAS been asked to achieve; we use it for the purposes of motion estimation.
            double achievedUnreferencedVelocity = axis.SetpointGeneratorVelocityPerSec.Degs;

            //
            // Calculate the speed we think the axis SHOULD be moving at (the "motor governor") if we're going to eventually
            // reach the correct position in the specified time constant.
            //
            // For the remaining calculations, deal only in degs, instead of angles, so we can just use usual arithmetic.
            //
            var maxVelocity = axis.MaxVelPerSec.Degs;
            // MotorPosition plus following error gives the estimate. UpdateStatus sets both the
            // following error and SetpointGeneratorVelocityPerSec to zero every pass, so here the
            // estimate equals MotorPosition and the achieved velocity is zero.
            var maxAccel = axis.MaxAccPerSecSqr.Degs;
            // Speed needed to close the gap to the target within PathTimeConstant (0.5 s as set in
            // the constructor), bounded by the axis's maximum velocity and acceleration.
            desiredUnreferencedVelocity = VelocityControl.CalcTargetRate(predictedTargetPositionDegs, predictedTargetVelocityDegsPerSec,
                estimatedPosDegs, achievedUnreferencedVelocity, maxVelocity, maxAccel, this.PathTimeConstant);

            // Calculate what relative distance our controller will want to stop from the currently-achieved speed:
            double controllerResponseDelaySecs = 1.5;
            // Distance the axis would cover going from the achieved to the desired velocity at
            // maxAccel, allowing 1.5 s of controller response delay. Added to the estimated
            // position below, it gives an absolute stop point.
            var relativeStopPositionOffsetDegs = VelocityControl.CalcRelativeStopPositionForVelocity(achievedUnreferencedVelocity, desiredUnreferencedVelocity, maxAccel, controllerResponseDelaySecs);

            // Add the controller's intended stopping distance to the estimated current position, to find the absolute position it wants to reach:
            var absoluteStopPositionDegs = estimatedPosDegs + relativeStopPositionOffsetDegs;

            // Clamp that stop position just in case we're out of bounds
            if (axis.HasNegativeSoftwareLimit && absoluteStopPositionDegs < axis.NegativeSoftwareLimit.Degs)
            {
                // The stop position is clamped to the software limits before conversion, so the
                // controller is never told to stop outside them.
                absoluteStopPositionDegs = axis.NegativeSoftwareLimit.Degs;
            }
            if (axis.HasPositiveSoftwareLimit && absoluteStopPositionDegs > axis.PositiveSoftwareLimit.Degs)
            {
                absoluteStopPositionDegs = axis.PositiveSoftwareLimit.Degs;
            }

            // For the focuser, degrees here are microns because of the scaling set in
            // ApplyFocuserSettings.
            axisStopAtPosTicks = axis.AngleToIntMotorCounts(Angle.FromDegs(absoluteStopPositionDegs));

            // Clamp velocity command to not exceed maximum
            desiredUnreferencedVelocity = MathUtil.Clamp(desiredUnreferencedVelocity, -axis.MaxVelPerSec.Degs, axis.MaxVelPerSec.Degs);

            // Don't attempt to exceed software limits
            if (desiredUnreferencedVelocity > 0.0 && axis.PositiveSoftwareLimitExceeded)
            {
                // Motion further into an exceeded limit is zeroed, while motion back out of it is
                // still allowed.
                desiredUnreferencedVelocity = 0.0;
            }
            if (desiredUnreferencedVelocity < 0.0 && axis.NegativeSoftwareLimitExceeded)
            {
                desiredUnreferencedVelocity = 0.0;
            }

            axis.VelocityPerSecSentToDrive = Angle.FromDegs(desiredUnreferencedVelocity);
            // Converts degrees per second to ticks per second. With MotorCountsPerRev 3600 and 10
            // deg/s, 10 / 360 × 3600 = 100 ticks/s.
            var casperVelocityTicksPerSecond = MathUtil.RoundInt(desiredUnreferencedVelocity / 360.0 * axis.MotorCountsPerRev);
            axisAccelTicksPerSec = MathUtil.RoundInt(axis.MaxAccPerSecSqr.Degs / 360.0 * axis.MotorCountsPerRev);
            // The velocity is returned as a magnitude only; its sign is not passed back through
            // these parameters.
            axisAbsTicksPerSec = Math.Abs(casperVelocityTicksPerSecond);
            return;
        }

        /// <summary>
        /// Empty, so the base class's stop hook does nothing for this controller; hardware stops go
        /// through Disconnect or StateMachine_Stop.
        /// </summary>
        protected override void OnStop()
        {
        }

        /// <summary>
        /// Maps 0 or 1 to the hardware handle. The result is null if that axis was not set up, and
        /// any other index throws.
        /// </summary>
        private TalviRen.Hardware.Solvavo.SolvavoAxis GetAxisByIndex(int index)
        {
            if (index == AXIS_FOCUSER)
            {
                return _focuserAxis;
            }
            else if (index == AXIS_ROTATOR)
            {
                return _rotatorAxis;
            }
            else
            {
                throw new ArgumentOutOfRangeException($"GetAxisByIndex: invalid index {index}");
            }
        }
        /// <summary>
        /// Turns the 24-bit unsigned encoder value into a signed count. Values above 16777216 −
        /// 3276720 = 13500496 wrap to negative, so 16777215 becomes −1, while 13500496 and below
        /// are returned unchanged.
        /// </summary>
        private int GetSignedPositionCounts(int unsignedPosCounts)
        {
            int negativeWindowSize = 3276720;
            int fullRange = 1 << 24;

            var signedPosCounts = unsignedPosCounts;
            if (signedPosCounts > fullRange - negativeWindowSize)
            {
                signedPosCounts -= fullRange;
            }

            return signedPosCounts;
        }
        /// <summary>
        /// Appends one benchmark line of elapsed milliseconds with one decimal followed by the mark
        /// text, for example "12.3: status".
        /// </summary>
        static private void MarkTime(string mark, ref Stopwatch commLoopTime, ref StringBuilder benchmarkStr)
        {
            benchmarkStr.AppendLine($"{commLoopTime.Elapsed.TotalMilliseconds:0.0}: {mark}");
        }

        /// <summary>
        /// Stops the axis in a single step and clears IsGotoInProgress. It then resets its own
        /// handler slot, so the loop steps None from the next pass onward.
        /// </summary>
        private IEnumerator StateMachine_Stop(YieldScript ctx, int axisIndex)
        {
            _log.Debug($"SOLVAVO Axis {axisIndex}: Stop");
            var axis = this.GetAxisByIndex(axisIndex);
            if (axis is null)
            {
                _log.Warn($"SOLVAVO Axis {axisIndex} does not exist");
                this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
                yield break;
            }

            axis.StopSlew();
            this.Axis[axisIndex].IsGotoInProgress = false;
            this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
            _log.Debug($"SOLVAVO Axis {axisIndex}: Stop performed");

            yield break;
        }

        /// <summary>
        /// Closed-loop goto driven by jogging. Each pass it reads MotorCountsRaw, which
        /// UpdateStatus refreshed that pass, and sets a jog speed proportional to the remaining
        /// error. It stops once within 50 counts.
        /// </summary>
        private IEnumerator StateMachine_Goto(YieldScript ctx, int axisIndex, double targetDegsOrMicrons)
        {
            _log.Info($"SOLVAVO Axis {axisIndex}: Goto {targetDegsOrMicrons}");
            var axis = this.GetAxisByIndex(axisIndex);
            if (axis is null)
            {
                _log.Warn($"SOLVAVO Axis {axisIndex} does not exist");
                this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
                yield break;
            }
            var axisService = this.Axis[axisIndex];
            axisService.IsGotoInProgress = true;

            // Both the target and the speed limit go through the same count conversion, so they
            // share units with the signed encoder counts compared below.
            int targetPos = axisService.AngleToIntMotorCounts(Angle.FromDegs(targetDegsOrMicrons));
            int maxVel = axisService.AngleToIntMotorCounts(axisService.MaxVelPerSec);

            int tolCounts = 50;
            // Starts at a value the clamped jog cannot take, so the first pass always sends a jog.
            int oldGuess = -99999999;
            while (true)
            {
                // MotorCountsRaw holds the unsigned hardware value, so it is converted again to
                // match the signed target.
                var currentPosCounts = GetSignedPositionCounts((int)axisService.MotorCountsRaw);
                double errorCounts = targetPos - currentPosCounts;
                if (Math.Abs(errorCounts) < tolCounts)
                {
                    break;
                }

                // Scale the current error and clamp it to the max velocity to use as a jog
                double slowDown = 0.7;
                // Dividing by 0.7 asks for about 1.43 × error ticks/s, truncated toward zero. An
                // error of 1000 gives 1428, which a maxVel of 500 then clamps to 500; as the error
                // shrinks the jog slows until it is within tolerance.
                int newGuess = (int)(errorCounts / slowDown);
                if (newGuess < -maxVel)
                {
                    newGuess = -maxVel;
                }
                if (newGuess > maxVel)
                {
                    newGuess = maxVel;
                }

                // Avoid spamming jog command if it's not changing
                if (newGuess != oldGuess)
                {
                    _log.Info($"Jog intercept {newGuess} (max {maxVel})");
                    axis.JogTicksPerSec(newGuess);
                    oldGuess = newGuess;
                }

                // Hands control back to the comm loop until the next pass, when the position has
                // been read again.
                yield return 0;
            }

            // Quick-goto has reached its limit
            axis.Stop();
            // Clears the handler and the goto flag only after the hardware stop has been sent.
            _log.Info("Quick goto finished");
            this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
            axisService.IsGotoInProgress = false;
            yield break;
        }

        /// <summary>
        /// Sends a single jog at the requested speed, clamped to ±MaxVelPerSec. It then stays
        /// active, polling once per loop pass, until the controller reports a status other than
        /// GotoFinishedOrRateInProgress.
        /// </summary>
        private IEnumerator StateMachine_Jog(YieldScript ctx, int axisIndex, double velDegsOrMicronsPerSec)
        {
            this.Axis[axisIndex].IsGotoInProgress = false;
            var axis = this.GetAxisByIndex(axisIndex);
            if (axis is null)
            {
                _log.Warn($"SOLVAVO Axis {axisIndex} does not exist");
                this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
                yield break;
            }
            var axisService = this.Axis[axisIndex];

            // Apply jog value to controller
            Angle jogVel = Angle.FromDegs(velDegsOrMicronsPerSec);
            if (jogVel > axisService.MaxVelPerSec) jogVel = axisService.MaxVelPerSec;
            if (jogVel < -axisService.MaxVelPerSec) jogVel = -axisService.MaxVelPerSec;

            // The same count conversion as the goto, so degrees per second or microns per second
            // become ticks per second.
            var jogVelCounts = axisService.AngleToIntMotorCounts(jogVel);
            axis.JogTicksPerSec(jogVelCounts);

            // Periodically check whether goto is still going
            while (true)
            {
                // The status is checked only after the first yield, giving the controller one loop
                // pass to take up the jog.
                yield return 0;

                var gotoStatus = axis.GetGotoStatus();
                if (gotoStatus != GotoStatus.GotoFinishedOrRateInProgress)
                {
                    _log.Warn($"SOLVAVO Axis {axisIndex}: Jog was aborted");
                    break;
                }
            }

            // Ending the jog here only clears the handler; no stop is sent, because the controller
            // has already left the rate state.
            this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
            yield break;
        }

        /// <summary>
        /// Homes by jogging in the negative direction until stop detection halts the axis at the
        /// hardstop. It then sets the encoder there to zero and can optionally go to a configured
        /// target.
        /// </summary>
        private IEnumerator StateMachine_Home(YieldScript ctx, int axisIndex)
        {
            _log.Info($"SOLVAVO Axis {axisIndex}: Find home");
            // The axis's settings object must be set, since the homing values are read from it
            // without a null check.
            this.Axis[axisIndex].IsGotoInProgress = false;
            var axis = this.GetAxisByIndex(axisIndex);
            if (axis is null)
            {
                _log.Warn($"SOLVAVO Axis {axisIndex} does not exist");
                this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
                yield break;
            }
            var axisService = this.Axis[axisIndex];

            // Tell controller to stop after finding a hardstop
            axis.SetStopDetect(true);

            // Get user settings about homing process
            double homingVelMicronsPerSec;
            bool afterHomingMoveToTarget;
            double afterHomingTargetPosMicrons;
            if (axisIndex == AXIS_FOCUSER)
            {
                homingVelMicronsPerSec = _focuserSettings.HomingVelocityMicronsPerSecond;
                afterHomingMoveToTarget = _focuserSettings.AfterHomingMoveToTarget;
                afterHomingTargetPosMicrons = _focuserSettings.AfterHomingTargetMicrons;
            }
            else
            {
                // For the rotator the same variables hold degree values. The conversion below
                // treats both kinds of value as degrees, matching each axis's scaling.
                homingVelMicronsPerSec = _rotatorSettings.HomingVelocityDegreesPerSecond;
                afterHomingMoveToTarget = _rotatorSettings.AfterHomingMoveToTarget;
                afterHomingTargetPosMicrons = _rotatorSettings.AfterHomingTargetDegrees;
            }

            // Apply jog value to controller
            int velCountsPerSec = axisService.AngleToIntMotorCounts(Angle.FromDegs(homingVelMicronsPerSec));
            // Negated so homing always runs toward the negative end, whatever sign the configured
            // velocity has.
            axis.JogTicksPerSec(-velCountsPerSec);

            // Periodically check whether goto is still going
            while (true)
            {
                yield return 0;

                // A change away from GotoFinishedOrRateInProgress is taken as the stop detector
                // halting the jog at the hardstop.
                var status = axis.GetGotoStatus();
                if (status != GotoStatus.GotoFinishedOrRateInProgress)
                {
                    _log.Info($"SOLVAVO Axis {axisIndex}: Hit hardstop (status = {status})");
                    break;
                }
            }

            // Controller has hit the hardstop and should now have stopped...?

            // Update unsigned encoder position to be equal to zero.
            // Presumably the presence of the stop at all, means we have the actual zero point somewhere between here and the hardstop
            int originalPos = axis.GetPosition();
            _log.Info($"Resetting encoder from {originalPos} to 0");
            // From here on, encoder zero is the hardstop position, so all later targets and
            // software limits are measured from it.
            axis.SetEncoderPosition(0);
            _log.Info($"SOLVAVO Axis {axisIndex}: Homing complete");

            if (afterHomingMoveToTarget)
            {

                // Go to specified position.  We *are* at zero, and somehow the homing is not perfect, we likely won't 
                // actually *stop* at zero, but it doesn't matter as long as we don't hit the hardstop again.

                _log.Info($"Go to {afterHomingTargetPosMicrons}");
                int targetPos = axisService.AngleToIntMotorCounts(Angle.FromDegs(afterHomingTargetPosMicrons));
                // A fine goto is used here rather than the jog loop of StateMachine_Goto.
                axis.GotoFine(targetPos);

                // Periodically check whether goto is finished
                while (true)
                {
                    // Unlike the loops above, this one checks the status before yielding. A goto
                    // that already reports finished ends on the same pass it was issued.
                    GotoStatus desiredGotoResult = GotoStatus.GotoFinishedOrRateInProgress;
                    var gotoStatus = axis.GetGotoStatus();
                    if (gotoStatus == desiredGotoResult)
                    {
                        _log.Info($"SOLVAVO Axis {axisIndex}: Goto finished");
                        break;
                    }

                    yield return 0;
                }
            }

            // Homing always ends by clearing the handler, whether or not the post-homing move was
            // requested.
            this._axisMotionHandler[axisIndex] = AxisMotionHandler.None();
            yield break;
        }
    }
}
