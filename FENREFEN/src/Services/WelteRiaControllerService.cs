/*
 * Drives one motion and accessory controller over a single shared communication session, serving
 * up to two focusers, two rotators, temperature sensors, fans, heaters, a port selector and a
 * mirror cover through several service interfaces. Public calls from any thread do not talk to the
 * hardware themselves: they either queue an action in _commandQueue or place a motion handler in
 * _pendingAxisMotionHandler. The communication loop started by Connect drains both on every cycle.
 * Each cycle also polls device status into status objects, and the getters return their Published
 * values. Setup methods must run before Connect, which probes only what is already set up;
 * Disconnect stops the loop before releasing the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NLog;
using NLog.Config;
using FENREFEN.Services.FanService;
using FENREFEN.Services.HeaterService;
using FENREFEN.Services.MotionControllerService;
using FENREFEN.Services.MirrorCoverService;
using FENREFEN.Services.PortSelectorService;
using FENREFEN.Services.TemperatureService;
using FENREFEN.Settings;
using FENREFEN.Settings.Devices;
using FENREFEN.Settings.Devices.Controllers;
using TalviRen;
using TalviRen.Config;
using TalviRen.Hardware;
using TalviRen.Hardware.Solvavo;
using TalviRen.MotionControl;
using TalviRen.Maths;
using TalviRen.Scripting;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace FENREFEN.Services
{
    partial class WelteRiaControllerService : MotionControllerServiceBase, IMotionControllerService, ITemperatureService, IFanService, IHeaterService, IPortSelectorService, IMirrorCoverService
    {
        /// <summary>
        /// Left at Autodetect, Connect asks the base controller for its address; any other value is
        /// pushed straight to the sub-clients and only the firmware version is queried.
        /// </summary>
        public AuxAddress UseKnownControllerAddress { get; set; } = AuxAddress.Autodetect;

        /// <summary>
        /// Reset when the communication loop starts and set when it exits, so
        /// EnqueueFunctionAndWait can stop waiting for a command that will no longer run.
        /// </summary>
        public ManualResetEvent ServiceEnded { get; private set; } = new ManualResetEvent(false);

        #region Constructor

        /// <summary>
        /// Builds the four axis slots, the communication session and the clients that share it, and
        /// publishes initial status objects; no connection is opened here.
        /// </summary>
        public WelteRiaControllerService(WelteRiaControllerSettings controllerSettings) :
            base()
        {
            // All four slots exist from the start; the Setup methods attach a client to a slot and
            // set its Exists flag.
            _myAxes = new AxisCollection<MotionControllerAxis>();
            _myAxes.AddAxis(AXIS_FOCUSER1, new MotionControllerAxis(AxisRole.Focuser1));
            _myAxes.AddAxis(AXIS_ROTATOR1, new MotionControllerAxis(AxisRole.Rotator1));
            _myAxes.AddAxis(AXIS_FOCUSER2, new MotionControllerAxis(AxisRole.Focuser2));
            _myAxes.AddAxis(AXIS_ROTATOR2, new MotionControllerAxis(AxisRole.Rotator2));
            Axis = _myAxes;

            // The static counter gives each service instance its own session identifier
            // ("WelteRia_0", "WelteRia_1", ...), keeping their communication logs apart. It is not
            // thread-safe if instances are built concurrently.
            int auxCommLogPostfixIndex = _auxLogPostfixIndex;
            _auxLogPostfixIndex++;
            string auxSessionIdentifier = "WelteRia_" + auxCommLogPostfixIndex.ToString();

            // Handed to the session as the pause after each serial send, in milliseconds.
            const int sleepMsecAfterSerialSend = 50;
            _aux = new AuxCommSession(true, sleepMsecAfterSerialSend, auxSessionIdentifier);

            _controllerSettings = controllerSettings;

            // Track changes in controller settings and handle appropriately
            _controllerSettingsChangedTracker = _controllerSettings.SetAndTrackChanges(ApplyControllerSettings);

            // Set up comm
            _baseControllerClient = new WelteRiaBaseControllerClient(_aux);
            _m3Client = new WelteRiaM3Client(_aux);

            _tempClient = new WelteRiaTemperatureClient(_aux);
            _heatersFansClient = new WelteRiaHeaterFanClient(_aux);

            // Seconds, used by GetMovingTargetParams for velocity control; CommLoop raises it when
            // cycles run slow.
            PathTimeConstant = 1.0;

            // Configure initial status
            _temperatureStatus = new TempControllerStatus(true);	// Simulate status online because we communicate with another controller behind the scenes, and don't know if it's online yet
            _temperatureStatus.Publish();

            _fanControllerStatus = new FanControllerStatus(_statusLocker);
            _fanControllerStatus.Publish();

            _heaterControllerStatus = new HeaterControllerStatus(_statusLocker);
            _heaterControllerStatus.Publish();

            // Indexed by I/O channel, with room for eight channels; zero means no power has been
            // recorded for that channel.
            _lastSentPowerPercent = new int[8];    // Initialize to all zeros

            // The port selector is reported absent until SetupPortSelector marks it present.
            _portSelectorStatus = new PortSelectorStatus(_statusLocker);
            _portSelectorStatus.Exists = false;
            _portSelectorStatus.Publish();

            _mirrorCoverStatus = new MirrorCoverStatus(_statusLocker);
            _mirrorCoverStatus.Publish();
            
            _shutterClient = new ShutterController(_aux);

            // Shutter actions routed through this hook run on the communication thread; the caller
            // waits at most 1000 ms and gets a TimeoutException if the loop has not reached the
            // action by then.
            _shutterClient.RunOnCommThread = (action) =>
                EnqueueFunctionAndWait(() => { action(); return 0; }, 1000);

        }

        #endregion

        /// <summary>
        /// Creates the client at the first focuser address and ties the axis limits, speeds and
        /// scale to the settings object through ApplyFocuserSettings. It must run before Connect,
        /// because Connect only probes focusers whose client exists.
        /// </summary>
        public void SetupFocuser1(WelteRiaFocuserSettings settings, FindHomeScriptParams homeScriptParams)
        {
            _focuser1 = new WelteRiaAxisClient(_aux, AuxAddress.Focuser);
            Axis[AXIS_FOCUSER1].Exists = true;

            _focuser1Settings = settings;
            // Kept for MotionController_FindHome, which hands these parameters to the homing
            // script for this axis.
            _focuser1HomeScriptParams = homeScriptParams;
            _focuser1SettingChangedTracker = settings.SetAndTrackChanges(() => ApplyFocuserSettings(AXIS_FOCUSER1));
        }

        public void SetupFocuser2(WelteRiaFocuserSettings settings, FindHomeScriptParams homeScriptParams)
        {
            _focuser2 = new WelteRiaAxisClient(_aux, AuxAddress.Focuser2);
            Axis[AXIS_FOCUSER2].Exists = true;

            _focuser2Settings = settings;
            _focuser2HomeScriptParams = homeScriptParams;
            _focuser2SettingChangedTracker = settings.SetAndTrackChanges(() => ApplyFocuserSettings(AXIS_FOCUSER2));
        }

        /// <summary>
        /// Unregisters the settings tracker; clearing _focuser1Settings also makes
        /// ApplyFocuserSettings return early for this slot if it still runs.
        /// </summary>
        public void TeardownFocuser1()
        {
            _focuser1SettingChangedTracker?.Unregister();

            _focuser1 = null;
            Axis[AXIS_FOCUSER1].Exists = false;

            _focuser1Settings = null;
        }

        public void TeardownFocuser2()
        {
            _focuser2SettingChangedTracker?.Unregister();

            _focuser2 = null;
            Axis[AXIS_FOCUSER2].Exists = false;

            _focuser2Settings = null;
        }

        /// <summary>
        /// Same pattern as the focuser setup, but at the rotator address and with rotator settings
        /// in degrees.
        /// </summary>
        public void SetupRotator1(WelteRiaRotatorSettings settings)
        {
            _rotator1 = new WelteRiaAxisClient(_aux, AuxAddress.Rotator);
            Axis[AXIS_ROTATOR1].Exists = true;

            _rotator1Settings = settings;
            _rotator1SettingChangedTracker = settings.SetAndTrackChanges(() => ApplyRotatorSettings(AXIS_ROTATOR1));
        }

        /// <summary>
        /// Mirrors TeardownFocuser1 for the first rotator slot.
        /// </summary>
        public void TeardownRotator1()
        {
            _rotator1SettingChangedTracker.Unregister();

            _rotator1 = null;
            Axis[AXIS_ROTATOR1].Exists = false;

            _rotator1Settings = null;
        }

        public void SetupRotator2(WelteRiaRotatorSettings settings)
        {
            _rotator2 = new WelteRiaAxisClient(_aux, AuxAddress.Rotator2);
            Axis[AXIS_ROTATOR2].Exists = true;

            _rotator2Settings = settings;
            _rotator2SettingChangedTracker = settings.SetAndTrackChanges(() => ApplyRotatorSettings(AXIS_ROTATOR2));
        }

        public void TeardownRotator2()
        {
            _rotator2SettingChangedTracker.Unregister();

            _rotator2 = null;
            Axis[AXIS_ROTATOR2].Exists = false;

            _rotator2Settings = null;
        }

        /// <summary>
        /// Only raises a flag; Connect then reads the sensor IDs and UpdateStatus polls the sensors
        /// each cycle.
        /// </summary>
        public void SetupTemps()
        {
            _hasTemps = true;
        }

        /// <summary>
        /// Only raises a flag read by Connect and UpdateStatus; Fans_SetFan and Heaters_SetPower do
        /// not check it.
        /// </summary>
        public void SetupFansHeaters()
        {
            _hasFansHeaters = true;
        }

        public void TeardownTemps()
        {
            _hasTemps = false;
        }

        public void TeardownFansHeaters()
        {
            _hasFansHeaters = false;
        }

        /// <summary>
        /// Publishes Exists at once, so readers see the selector before a connection; polling
        /// starts with the next UpdateStatus.
        /// </summary>
        public void SetupPortSelector()
        {
            _portSelectorStatus.Exists = true;
            _portSelectorStatus.Publish();
            
            _hasPortSelector = true;
        }

        public void TeardownPortSelector()
        {
            _portSelectorStatus.Exists = false;
            _portSelectorStatus.Publish();
            
            _hasPortSelector = false;
        }

        /// <summary>
        /// Only raises a flag; mirror cover commands are still queued when it is false.
        /// </summary>
        public void SetupMirrorCover()
        {
            _hasMirrorCover = true;
        }

        public void TeardownMirrorCover()
        {
            _hasMirrorCover = false;
        }

        #region Enable/Disable high level

        /// <summary>
        /// Reads MotorOffWhenStopped from the settings of the given slot; any index other than the
        /// four axis constants throws ArgumentException.
        /// </summary>
        private bool IsEnableMotorOnDemandConfigured(int axisIndex)
        {
            if(axisIndex == AXIS_FOCUSER1)
            {
                return _focuser1Settings.MotorOffWhenStopped;
            }
            else if(axisIndex == AXIS_ROTATOR1)
            {
                return _rotator1Settings.MotorOffWhenStopped;
            }
            else if(axisIndex == AXIS_FOCUSER2)
            {
                return _focuser2Settings.MotorOffWhenStopped;
            }
            else if (axisIndex == AXIS_ROTATOR2)
            {
                return _rotator2Settings.MotorOffWhenStopped;
            }
            else
            {
                throw new ArgumentException("Unrecognized axis: " + axisIndex);
            }
        }

        /// <summary>
        /// A move energizes the motor only when the axis is set to power off when stopped and an
        /// enable request has been handled; a disabled axis is not energized by a move request.
        /// </summary>
        private bool ShouldEnableMotorOnDemand(int axisIndex)
        {
            return IsEnableMotorOnDemandConfigured(axisIndex) && _isVirtuallyEnabled[axisIndex];
        }

        /// <summary>
        /// Converts the configured limit to int, returning 0 for an unknown index instead of
        /// throwing.
        /// </summary>
        private int GetMotorOffMaxPosErrorCounts(int serviceAxisIndex)
        {
            if (serviceAxisIndex == AXIS_FOCUSER1)
            {
                return (int)_focuser1Settings.MotorOffMaxPositionErrorCounts;
            }
            else if (serviceAxisIndex == AXIS_ROTATOR1)
            {
                return (int)_rotator1Settings.MotorOffMaxPositionErrorCounts;
            }
            else if (serviceAxisIndex == AXIS_FOCUSER2)
            {
                return (int)_focuser2Settings.MotorOffMaxPositionErrorCounts;
            }
            else if (serviceAxisIndex == AXIS_ROTATOR2)
            {
                return (int)_rotator2Settings.MotorOffMaxPositionErrorCounts;
            }
            else
                return 0;
        }


        #endregion

        #region High Level Motion Controller API using numeric axis indexes

        /// <summary>
        /// Only records the request; the communication loop installs it after its next round of
        /// handler steps, and a newer request for the same slot replaces one not yet installed.
        /// </summary>
        public void MotionController_Stop(int axisIndex)
        {
            _log.Debug($"WelteRia Axis {axisIndex}: Stop requested");
            _pendingAxisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.Stop, (ctx) => MotionController_Stop_Yielder(ctx, axisIndex));
        }

        /// <summary>
        /// Runs in a single step: stops the axis and clears the slot. Installing it over a running
        /// Goto or Jog ends that yielder, because the replaced handler is no longer stepped.
        /// </summary>
        private IEnumerator MotionController_Stop_Yielder(YieldScript ctx, int axisIndex)
        {
            _log.Debug($"WelteRia Axis {axisIndex}: Stop");

            var axis = GetAxisByIndex(axisIndex);
            // Null means the slot was never set up or was torn down; the slot is set back to idle.
            if (axis == null)
            {
                _log.Warn($"WelteRia Axis {axisIndex} does not exist");
                _axisMotionHandler[axisIndex] = AxisMotionHandler.None();
                yield break;
            }

            // Stop the motor
            axis.Stop();

            // End the yielder
            _axisMotionHandler[axisIndex] = AxisMotionHandler.None();

            _log.Debug($"WelteRia Axis {axisIndex}: Stop performed");
        }

        public void MotionController_Goto(int axisIndex, double targetDegsOrMicrons)
        {
            _log.Info($"WelteRia Axis {axisIndex}: Goto requested to {targetDegsOrMicrons}");
            _pendingAxisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.GotoFixed, (ctx) => MotionController_Goto_Yielder(ctx, axisIndex, targetDegsOrMicrons));
        }

        /// <summary>
        /// Moves the axis to a target in degrees for rotators or microns for focusers, optionally
        /// through a backlash overshoot, then waits until the move has ended and settled. Each
        /// yield hands control back to the communication loop for one cycle, so the status is
        /// polled once per cycle.
        /// </summary>
        private IEnumerator MotionController_Goto_Yielder(YieldScript ctx, int axisIndex, double _targetDegsOrMicrons)
        {
            _log.Info($"WelteRia Axis {axisIndex}: Goto {_targetDegsOrMicrons}");

            var axis = GetAxisByIndex(axisIndex);
            if (axis == null)
            {
                _log.Warn($"WelteRia Axis {axisIndex} does not exist");
                _axisMotionHandler[axisIndex] = AxisMotionHandler.None();
                yield break;
            }

            var serviceAxis = Axis[axisIndex];

            // Re-clamp the soft limit, with Axis using double values.
            var targetDegsOrMicrons = _targetDegsOrMicrons;
            bool lowLimitExceeded;
            bool highLimitExceeded;
            // Clamps the target into the soft limits in place; the flags report which limit was
            // crossed.
            MotionControllerHelper.CheckGotoLimits(targetDegsOrMicrons, serviceAxis, out targetDegsOrMicrons, out lowLimitExceeded, out highLimitExceeded);

            // Only the high-limit flag rejects the move; a target past the low limit goes ahead
            // with the clamped value.
            if (highLimitExceeded)
            {
                _log.Warn("Rejecting goto that would move farther from a limit");
                _axisMotionHandler[axisIndex] = AxisMotionHandler.None();
                yield break;
            }

            // Velocity and acceleration limits go through the same conversion to motor counts as
            // the position.
            int targetPos = serviceAxis.AngleToIntMotorCounts(Angle.FromDegs(targetDegsOrMicrons));
            int velTicksPerSec = serviceAxis.AngleToIntMotorCounts(serviceAxis.MaxVelPerSec);
            int accTicksPerSecSqr = serviceAxis.AngleToIntMotorCounts(serviceAxis.MaxAccPerSecSqr);
            
            // Only focusers get backlash handling; for rotators backlashTicks stays 0 and the move
            // is direct.
            int backlashTicks = 0;
            if (axisIndex == AXIS_FOCUSER1 && _focuser1Settings.Backlash.Enabled)
            {
                double backlashMicrons = _focuser1Settings.Backlash.OvershootMicrons;
                // The overshoot sign is set opposite to the final approach: with
                // FinalApproachPositive the overshoot lies below the target, so the last leg moves
                // upward onto it.
                if (_focuser1Settings.Backlash.FinalApproachPositive)
                {
                    backlashMicrons *= -1;
                }

                backlashTicks = Axis[axisIndex].AngleToIntMotorCounts(Angle.FromDegs(backlashMicrons));

                _log.Info($@"Focuser goto target = {targetDegsOrMicrons}, current position = {serviceAxis.MotorPosition.Degs}");

                // Applying backlash is only valid if both the overshoot and remaining path to target is 
                // in the same anti-backlash direction.
                var remg = targetDegsOrMicrons - serviceAxis.MotorPosition.Degs;
                // Example with a 20 micron overshoot and a positive final approach, so the
                // overshoot is −20. Moving from 1000 to 500 gives remg −500, the same sign, so the
                // axis first goes to 20 microns below 500 and then climbs. Moving from 1000 to
                // 1500 gives +500, the signs differ, and the approach is direct. A remg of 0 also
                // clears the overshoot.
                if (Math.Sign(remg) != Math.Sign(backlashTicks))
                {
                    backlashTicks = 0;
                }
            }
            // The same backlash calculation for the second focuser, using its own settings.
            if (axisIndex == AXIS_FOCUSER2 && _focuser2Settings.Backlash.Enabled)
            {
                double backlashMicrons = _focuser2Settings.Backlash.OvershootMicrons;
                if (_focuser2Settings.Backlash.FinalApproachPositive)
                {
                    backlashMicrons *= -1;
                }

                backlashTicks = Axis[axisIndex].AngleToIntMotorCounts(Angle.FromDegs(backlashMicrons));

                _log.Info($@"Focuser goto target = {targetDegsOrMicrons}, current position = {serviceAxis.MotorPosition.Degs}");

                // Applying backlash is only valid if both the overshoot and remaining path to target is 
                // in the same anti-backlash direction.
                var remg = targetDegsOrMicrons - serviceAxis.MotorPosition.Degs;
                if (Math.Sign(remg) != Math.Sign(backlashTicks))
                {
                    backlashTicks = 0;
                }
            }
            
            // Potentially enable motor
            if (ShouldEnableMotorOnDemand(axisIndex))
            {
                axis.EnableMotor();
            }

            // Handle backlash
            if (backlashTicks != 0)
            {
                // Head to backlash-compensated position
                int backlashedTargetPos = targetPos + backlashTicks;

                _log.Info($"WelteRia axis {axisIndex}: Goto backlash-compensating position {backlashedTargetPos}");
                axis.Goto(backlashedTargetPos, velTicksPerSec, accTicksPerSecSqr);
                // Gives up this cycle after sending the command, so the first status read happens
                // on a later pass of the loop.
                yield return null;

                // Wait until motion stops				
                while (true)
                {
                    var vals = axis.GetValues(new[] { WelteRiaAxisValue.StatusWordCode });
                    var statusWord = WelteRiaAxisClient.ParseStatusWord((int)vals[0]);
                    // Done ends the overshoot leg; any state other than Moving also ends it with a
                    // warning, and the final Goto is still sent.
                    if (statusWord.MotionState == MotionState.Done)
                    {
                        break;
                    }
                    else if (statusWord.MotionState != MotionState.Moving)
                    {
                        _log.Warn($"WelteRia Axis {axisIndex}: Goto status changed to {statusWord.MotionState} unexpectedly");
                        break;
                    }

                    yield return null;
                }
            }

            // Move to intended target
            _log.Info($"WelteRia axis {axisIndex}: Goto position {targetPos}");
            axis.Goto(targetPos, velTicksPerSec, accTicksPerSecSqr);
            yield return null;

            // Wait until motion stops
            Stopwatch settleTime = new Stopwatch();
            // Settling ends when Done is reported and the following error is within 100 counts, or
            // once 4000 ms have passed since Done was first seen. Example: Done at t=0 with an
            // error that stays at 250 counts ends the wait at about 4.0 s plus one cycle.
            int stableMsecRequired = 4000;
            const int errorCountSettleThreshold = 100;
            
            while (true)
            {
                var vals = axis.GetValues(new[] { WelteRiaAxisValue.StatusWordCode, WelteRiaAxisValue.MotorServoFollowingError_TargetMinusActual });
                var statusWord = WelteRiaAxisClient.ParseStatusWord((int)vals[0]);
                // Servo following error as target minus actual, in motor counts.
                float actualTruePosError = (float)vals[1];
                if (statusWord.MotionState == MotionState.Done)
                {
                    // The timer starts at the first Done reading and is never reset, so a brief
                    // return to Moving does not restart the 4000 ms window.
                    if (!settleTime.IsRunning)
                    {
                        settleTime.Start();
                    }
                    if (Math.Abs(actualTruePosError) <= errorCountSettleThreshold)
                    {
                        _log.Info($"WelteRia Axis {axisIndex}: Goto settled to within {actualTruePosError} counts");
                        break;
                    }
                    if (settleTime.ElapsedMilliseconds > stableMsecRequired)
                    {
                        _log.Info($"WelteRia Axis {axisIndex}: Goto considered settled {settleTime.ElapsedMilliseconds} msec after setpoint move ended");
                        break;
                    }
                }
                else if (statusWord.MotionState != MotionState.Moving)
                {
                    _log.Warn($"WelteRia Axis {axisIndex}: Goto status changed to {statusWord.MotionState} unexpectedly");
                    break;
                }

                yield return null;
            }

            _log.Info($"WelteRia Axis {axisIndex}: Goto ended");
            // Clearing the slot returns the axis to idle; the loop keeps stepping the None handler
            // until a new request arrives.
            _axisMotionHandler[axisIndex] = AxisMotionHandler.None();
        }

        /// <summary>
        /// Only records the request; the sign of the rate picks the direction and its size picks
        /// the speed.
        /// </summary>
        public void MotionController_Jog(int axisIndex, double velDegsOrMicronsPerSec)
        {
            _log.Debug($"WelteRia Axis {axisIndex}: Jog requested at rate {velDegsOrMicronsPerSec}");
            _pendingAxisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.Jog, (ctx) => MotionController_Jog_Yielder(ctx, axisIndex, velDegsOrMicronsPerSec));
        }

        /// <summary>
        /// Starts a long move in the requested direction at the requested speed and waits while the
        /// axis reports Moving; a Stop request replaces this handler and stops the axis.
        /// </summary>
        private IEnumerator MotionController_Jog_Yielder(YieldScript ctx, int axisIndex, double velDegsOrMicronsPerSec)
        {
            _log.Debug($"WelteRia Axis {axisIndex}: Jog at rate {velDegsOrMicronsPerSec}");

            var axis = GetAxisByIndex(axisIndex);
            if (axis == null)
            {
                _log.Warn($"WelteRia Axis {axisIndex} does not exist");
                _axisMotionHandler[axisIndex] = AxisMotionHandler.None();
                yield break;
            }

            var serviceAxis = Axis[axisIndex];

            // Compute jog velocity
            var jogVel = Angle.FromDegs(Math.Abs(velDegsOrMicronsPerSec));
            if (jogVel > serviceAxis.MaxVelPerSec)
            {
                jogVel = serviceAxis.MaxVelPerSec;
            }
            int velTicksPerSec = serviceAxis.AngleToIntMotorCounts(jogVel);
            int accTicksPerSecSqr = serviceAxis.AngleToIntMotorCounts(serviceAxis.MaxAccPerSecSqr);

            // Potentially enable motor
            if (ShouldEnableMotorOnDemand(axisIndex))
            {
                axis.EnableMotor();
            }

            // With a known position the jog becomes a goto toward a far target that is clamped to
            // the soft limits, so the axis stops at a limit. Example: a rate of −5 gives a target
            // of −100000, which is clamped to the negative limit.
            if (serviceAxis.IsPositionInitialized)
            {
                double targetDegsOrMicrons = 100000;
                if (velDegsOrMicronsPerSec < 0) { targetDegsOrMicrons *= -1; }

                // Re-clamp the soft limit, with Axis using double values.
                bool lowLimitExceeded;
                bool highLimitExceeded;
                MotionControllerHelper.CheckGotoLimits(targetDegsOrMicrons, serviceAxis, out targetDegsOrMicrons, out lowLimitExceeded, out highLimitExceeded);

                if (highLimitExceeded)
                {
                    _log.Warn("Rejecting jog that would move farther from a limit");
                    _axisMotionHandler[axisIndex] = AxisMotionHandler.None();
                    yield break;
                }

                int targetPos = serviceAxis.AngleToIntMotorCounts(Angle.FromDegs(targetDegsOrMicrons));
                axis.Goto(targetPos, velTicksPerSec, accTicksPerSecSqr);
            }
            else
            {
                // Without an initialized position the soft limits are not consulted; the target
                // sits just below Int32.MaxValue (2147483647) counts, or its negation, so the move
                // is effectively unbounded in the chosen direction.
                int targetPos = 2147483000;
                if (velDegsOrMicronsPerSec < 0) { targetPos = -targetPos; }
                axis.Goto(targetPos, velTicksPerSec, accTicksPerSecSqr);
            }
            yield return null;
            
            // Wait until motion stops
            while (true)
            {
                var vals = axis.GetValues(new[] { WelteRiaAxisValue.StatusWordCode });
                var statusWord = WelteRiaAxisClient.ParseStatusWord((int)vals[0]);
                // Unlike Goto, any state other than Moving ends the wait, including Done at a
                // limit.
                if (statusWord.MotionState != MotionState.Moving)
                {
                    break;
                }

                yield return null;
            }

            _axisMotionHandler[axisIndex] = AxisMotionHandler.None();
        }

        /// <summary>
        /// Builds a homing script around an adapter for the axis client and chooses its parameters:
        /// focusers use the parameters given at setup, and both rotators share one default set. The
        /// script is stepped on the communication thread by MotionController_FindHome_Yielder.
        /// </summary>
        public void MotionController_FindHome(int axisIndex)
        {
            _log.Info($"WelteRia Axis {axisIndex}: FindHome requested");
            // GetAxisByIndex throws here for an index outside the four axis constants.
            var axis = GetAxisByIndex(axisIndex);
            var findHomeAxisAdapter = new WelteRiaFindHomeAxisAdapter(axis);
            var findHomeScript = new FindHomeScript(findHomeAxisAdapter);
            if (axisIndex == AXIS_FOCUSER1)
            {
                findHomeScript.Params = _focuser1HomeScriptParams;
            }
            else if (axisIndex == AXIS_FOCUSER2)
            {
                findHomeScript.Params = _focuser2HomeScriptParams;
            }
            else if (axisIndex == AXIS_ROTATOR1)
            {
                findHomeScript.Params = FindHomeScriptParams.Series5RotatorDefaults;
            }
            else if (axisIndex == AXIS_ROTATOR2)
            {
                findHomeScript.Params = FindHomeScriptParams.Series5RotatorDefaults;
            }
            else
                return;
            findHomeScript.MessageLogged += (msg) => _log.Info($"Homing WelteRia axis {axisIndex}: {msg}");
            _pendingAxisMotionHandler[axisIndex] = new AxisMotionHandler(AxisMotionType.FindHome, (ctx) => MotionController_FindHome_Yielder(ctx, axisIndex, axis, findHomeScript));
        }

        /// <summary>
        /// The AxisRole overloads map each role to its numeric slot and forward to the index-based
        /// methods.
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

        public void MotionController_Follow(AxisRole followerAxisRole, AxisRole leaderAxisRole)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Temperature/Fan/Heater API

        /// <summary>
        /// The status getters return the Published value of each status object, which the loop
        /// refreshes; they do not touch the link.
        /// </summary>
        public TempControllerStatus Temps_GetStatus()
        {
            return _temperatureStatus.Published;
        }

        public FanControllerStatus Fans_GetStatus()
        {
            return _fanControllerStatus.Published;
        }

        /// <summary>
        /// Role lookup and channel checks run on the caller's thread, so their errors surface at
        /// once as InvalidOperationException; only the on/off switch is queued.
        /// </summary>
        public void Fans_SetFan(FanRole role, bool isOn)
        {
            WelteRiaIOChannelRole controllerRole;
            try
            {
                controllerRole = WelteRiaIORoleMapping.FanToIORole(role);
            }
            catch (KeyNotFoundException)
            {
                throw new InvalidOperationException($"Controller does not recognize fan role {role}");
            }

            // A negative channel means the current I/O assignment has no channel for this role.
            var channelIndex = _ioChannelAssignment.GetChannel(controllerRole);
            if (channelIndex < 0)
            {
                throw new InvalidOperationException($"Controller does not support fan role {role}");
            }

            EnqueueCommand(() =>
            {
                if (isOn)
                {
                    _heatersFansClient.TurnOn(channelIndex);
                }
                else
                {
                    _heatersFansClient.TurnOff(channelIndex);
                }
            });
        }

        public HeaterControllerStatus Heaters_GetStatus()
        {
            return _heaterControllerStatus.Published;
        }

        /// <summary>
        /// Clamps the requested power to the role's configured maximum, then queues the switch: a
        /// positive value turns the channel on at that power, and zero or less turns it off.
        /// Example: a request of 80 with a maximum of 60 sends 60; a request of −5 turns the heater
        /// off.
        /// </summary>
        public void Heaters_SetPower(HeaterRole role, int powerPercent)
        {
            WelteRiaIOChannelRole controllerRole;
            try
            {
                controllerRole = WelteRiaIORoleMapping.HeaterToIORole(role);
            }
            catch (KeyNotFoundException)
            {
                throw new InvalidOperationException($"Controller does not recognize heater role {role}");
            }

            // MaxPowerForHeaterRole returns 0 for roles other than the three mirror heaters, so a
            // request for any other mapped heater role turns it off.
            powerPercent = Math.Min(powerPercent, MaxPowerForHeaterRole(role));

            var channelIndex = _ioChannelAssignment.GetChannel(controllerRole);
            if (channelIndex < 0)
            {
                throw new InvalidOperationException($"Controller does not support heater role {role}");
            }

            var linkedChannelIndex = -1;
            // Only the M3 heater has a linked channel; the linked channel is switched together
            // with the heater but gets no power value.
            if (controllerRole == WelteRiaIOChannelRole.M3Heat)
            {
                linkedChannelIndex = _ioChannelAssignment.GetChannel(WelteRiaIOChannelRole.OutputSignalA);
            }

            EnqueueCommand(() =>
            {
                if (powerPercent > 0)
                {
                    // Passed to the client together with the percentage.
                    ushort period = 10;
                    _heatersFansClient.TurnOn(channelIndex, period, powerPercent);
                    // Recorded so ReadFansHeaters can report this value while the channel reads as
                    // on, because the status query returns only on or off per channel.
                    _lastSentPowerPercent[channelIndex] = powerPercent;

                    if (linkedChannelIndex >= 0)
                    {
                        // Turn on the OutputA also.  Right now, this corresponds to heating the
                        // CCD body at the same time as the interface plate.
                        _heatersFansClient.TurnOn(linkedChannelIndex);
                    }
                }
                else
                {
                    _heatersFansClient.TurnOff(channelIndex);
                    _lastSentPowerPercent[channelIndex] = 0;

                    if (linkedChannelIndex >= 0)
                    {
                        // Turn off the OutputA also.
                        _heatersFansClient.TurnOff(linkedChannelIndex);
                    }
                }
            });
        }

        #endregion

        #region Motion Control Interface (Private)

        /// <summary>
        /// Copies focuser settings in microns into an axis that stores degrees. With
        /// MotorCountsPerRev set to CountsPerMicron × 360, one micron is handled as one degree.
        /// Example: at 10 counts per micron, 50 microns/s becomes 50 / 360 × 3600 = 500 counts/s in
        /// GetMovingTargetParams.
        /// </summary>
        private void ApplyFocuserSettings(int axisIndex)
        {
            // Get out if the setting hasn't been set yet
            var axisStg = axisIndex == AXIS_FOCUSER1 ? _focuser1Settings : _focuser2Settings;
            // Settings are null before setup and after teardown, so a change notification then
            // does nothing.
            if (axisStg == null)
                return;

            var axis = Axis[axisIndex];
            axis.MaxVelPerSec = Angle.FromDegs(axisStg.Axis.VelocityMicronsPerSec);
            axis.MaxAccPerSecSqr = Angle.FromDegs(axisStg.Axis.AccelerationMicronsPerSecSqr);
            axis.HasPositiveSoftwareLimit = true;
            axis.NegativeSoftwareLimit = Angle.FromDegs(axisStg.Axis.NegativeSoftwareLimitMicrons);
            axis.HasNegativeSoftwareLimit = true;
            axis.PositiveSoftwareLimit = Angle.FromDegs(axisStg.Axis.PositiveSoftwareLimitMicrons);
            axis.MotorCountsPerRev = axisStg.Axis.CountsPerMicron * 360.0;
            axis.CanHome = true;
        }

        /// <summary>
        /// Same as the focuser version, but in degrees, with CountsPerRev taken as it is.
        /// </summary>
        private void ApplyRotatorSettings(int axisIndex)
        {
            // Get out if the setting hasn't been set yet
            var axisStg = axisIndex == AXIS_ROTATOR1 ? _rotator1Settings : _rotator2Settings;
            if (axisStg == null)
                return;

            var axis = Axis[axisIndex];
            axis.MaxVelPerSec = Angle.FromDegs(axisStg.Axis.VelocityDegsPerSec);
            axis.MaxAccPerSecSqr = Angle.FromDegs(axisStg.Axis.AccelerationDegsPerSecSqr);
            axis.HasPositiveSoftwareLimit = true;
            axis.NegativeSoftwareLimit = Angle.FromDegs(axisStg.Axis.NegativeSoftwareLimitDegs);
            axis.HasNegativeSoftwareLimit = true;
            axis.PositiveSoftwareLimit = Angle.FromDegs(axisStg.Axis.PositiveSoftwareLimitDegs);
            axis.MotorCountsPerRev = axisStg.Axis.CountsPerRev;
            axis.CanHome = true;
        }
        #endregion

        #region Core Service Interface

        /// <summary>
        /// Reflects only whether the session link is open, not whether any device has answered.
        /// </summary>
        public override bool IsConnected
        {
            get { return _aux.IsConnected; }
        }

        /// <summary>
        /// Rotator1 and Focuser1 must also have been detected at Connect; every other role reports
        /// only the link state.
        /// </summary>
        public bool IsAxisConnected(AxisRole axisRole)
        {
            if (axisRole == AxisRole.Rotator1)
            {
                return IsConnected && _isRotatorDetected;
            }
            else if (axisRole == AxisRole.Focuser1)
            {
                return IsConnected && _isFocuserDetected;
            }
            else
            {
                return IsConnected;
            }
        }

        /// <summary>
        /// Opens the link by serial or TCP, identifies the controller, reads the sensor IDs, probes
        /// the axes that were set up and does one status poll. It then starts the communication
        /// loop and can auto-enable motors. Any exception here disconnects and goes to
        /// OnExceptionOccurred instead of being thrown.
        /// </summary>
        public override void Connect()
        {
            #region Interlock

            // Shared with Disconnect, so connecting and disconnecting never interleave; a second
            // Connect while connected returns at once.
            lock (_connectLock)
            {
                if (IsConnected)
                {
                    // Already connected
                    return;
                }

                ResetState();

                // Clears queued axis commands for the first focuser and the first rotator before
                // reconnecting.
                Axis[AXIS_FOCUSER1].ClearAllCommands();
                Axis[AXIS_ROTATOR1].ClearAllCommands();

                try
                {
                    if (_controllerSettings.ConnectionMethod.Value == ConnectionMethod.Serial)
                    {
                        string portName = _controllerSettings.SerialPort.Value;
                        _log.Info("Connecting to WelteRia controller via serial connection on " + portName);

                        int baudRate = 115200;
                        _aux.ConnectSerial(portName, baudRate);
                    }
                    else if (_controllerSettings.ConnectionMethod.Value == ConnectionMethod.Ethernet)
                    {
                        string host = _controllerSettings.IPAddress.Value;
                        int port = 2242;

                        // A host written as name:port overrides both the default port 2242 and any
                        // configured port forward; for example, host:3000 connects to port 3000.
                        // int.Parse throws on a non-numeric port, and the outer catch then
                        // disconnects.
                        if (host.Contains(":"))
                        {
                            // Host has colon and port forward.  This is the style used for Share Internet AUX port numbers.
                            var parts = host.Split(new[] { ':' });
                            host = parts[0];
                            port = int.Parse(parts[1]);
                        }
                        else if (_controllerSettings.UsePortForwarding && _controllerSettings.DefaultPortForward > 0)
                        {
                            // Host has no colon, but use the configured port forward
                            port = _controllerSettings.DefaultPortForward;
                        }

                        _log.Info("Connecting to WelteRia controller via IP address " + host);

                        _aux.ConnectTcp(host, port);
                    }
                    else
                    {
                        throw new ArgumentOutOfRangeException(
                            string.Format("Unhandled connection method: {0}",
                                _controllerSettings.ConnectionMethod.Value));
                    }

                    // Identify controller address
                    if (UseKnownControllerAddress == AuxAddress.Autodetect)
                    {
                        // Comes before the other queries, because the controller-level clients get
                        // their address here and ReadTempSensorIDs depends on it.
                        QueryControllerAddress();
                    }
                    else
                    {
                        SetControllerAddress(UseKnownControllerAddress);
                        GetVersionBasic();
                    }

                    // Identify temperature sensors behind controller
                    if (_hasTemps)
                    {
                        ReadTempSensorIDs();
                    }

                    // Identify passthru devices
                    if (_focuser1 != null)
                    {
                        // A configured but missing device only gives a warning; its detection flag
                        // stays false, so UpdateStatus skips it.
                        _isFocuserDetected = DetectPassthruDevice(AuxAddress.Focuser);
                        if (!_isFocuserDetected)
                        {
                            Notification.Warning("Focuser #1 is configured, but is not detected on the Series 5 controller.", "", null);
                        }
                    }

                    if (_rotator1 != null)
                    {
                        _isRotatorDetected = DetectPassthruDevice(AuxAddress.Rotator);
                        if (!_isRotatorDetected)
                        {
                            Notification.Warning("Rotator #1 is configured, but is not detected on the Series 5 controller.", "", null);
                        }
                    }

                    if (_focuser2 != null)
                    {
                        _isFocuser2Detected = DetectPassthruDevice(AuxAddress.Focuser2);
                        if (!_isFocuser2Detected)
                        {
                            Notification.Warning("Focuser #2 is configured, but is not detected on the Series 5 controller.", "", null);
                        }
                    }

                    if (_rotator2 != null)
                    {
                        _isRotator2Detected = DetectPassthruDevice(AuxAddress.Rotator2);
                        if (!_isRotator2Detected)
                        {
                            Notification.Warning("Rotator #2 is configured, but is not detected on the Series 5 controller.", "", null);
                        }
                    }    

                    // One status poll on this thread before the loop starts, so the status objects
                    // hold readings before their connected flags are raised.
                    UpdateStatus();

                    if (_hasTemps)
                    {
                        // These connected flags reach readers at the next Publish, which the
                        // loop's status reads perform; the mirror cover status is published here
                        // directly.
                        _temperatureStatus.IsConnected = true;
                    }
                    if (_hasFansHeaters)
                    {
                        _fanControllerStatus.IsConnected = true;
                        _heaterControllerStatus.IsConnected = true;
                    }
                    if (_hasPortSelector)
                    {
                        _portSelectorStatus.IsConnected = true;
                    }

                    if (_hasMirrorCover)
                    {
                        _mirrorCoverStatus.IsConnected = true;
                        _mirrorCoverStatus.Publish();
                    }

                    // Auto-enabling follows the loop start; each failure is only reported as a
                    // warning, and the connection stays up.
                    StartCommLoop();

                    // Potentially auto-enable the motors
                    if ((_focuser1Settings != null) && (_focuser1Settings.AutoEnableMotorsOnConnect))
                    {
                        _log.Info("Auto-enabling focuser motor");
                        try
                        {
                            Axis[AXIS_FOCUSER1].Enable();
                        }
                        catch (Exception ex)
                        {
                            Notification.Warning("Error auto-enabling focuser motor: " + ex.Message, "", null);
                        }
                    }
                    if ((_rotator1Settings != null) && (_rotator1Settings.AutoEnableMotorsOnConnect))
                    {
                        _log.Info("Auto-enabling rotator motor");
                        try
                        {
                            Axis[AXIS_ROTATOR1].Enable();
                        }
                        catch (Exception ex)
                        {
                            Notification.Warning("Error auto-enabling rotator motor: " + ex.Message, "", null);
                        }
                    }
                    if ((_focuser2Settings != null) && (_focuser2Settings.AutoEnableMotorsOnConnect))
                    {
                        _log.Info("Auto-enabling focuser motor");
                        try
                        {
                            Axis[AXIS_FOCUSER2].Enable();
                        }
                        catch (Exception ex)
                        {
                            Notification.Warning("Error auto-enabling focuser motor: " + ex.Message, "", null);
                        }
                    }
                    if ((_rotator2Settings != null) && (_rotator2Settings.AutoEnableMotorsOnConnect))
                    {
                        _log.Info("Auto-enabling rotator motor");
                        try
                        {
                            Axis[AXIS_ROTATOR2].Enable();
                        }
                        catch (Exception ex)
                        {
                            Notification.Warning("Error auto-enabling rotator motor: " + ex.Message, "", null);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Disconnect takes the same lock, which the owning thread may re-enter, so
                    // calling it here does not deadlock.
                    Disconnect();
                    OnExceptionOccurred(ex);
                }
            }

            #endregion Interlock
        }

        /// <summary>
        /// Marks every status object disconnected and publishes it, asks the loop to end, waits up
        /// to 20 × 100 ms = 2 s for it, and then closes the session whether or not the loop has
        /// ended.
        /// </summary>
        public override void Disconnect()
        {
            #region Interlock

            lock (_connectLock)
            {
                _temperatureStatus.IsConnected = false;
                _temperatureStatus.Publish();

                _fanControllerStatus.IsConnected = false;
                _fanControllerStatus.Publish();

                _heaterControllerStatus.IsConnected = false;
                _heaterControllerStatus.Publish();

                _portSelectorStatus.IsConnected = false;
                _portSelectorStatus.Publish();

                _mirrorCoverStatus.IsConnected = false;
                _mirrorCoverStatus.Publish();

                // Stop thread if it's running, and wait for it
                // to respond to the request.
                if (IsConnected)
                {
                    // CommLoop checks this at the top of each cycle, so a cycle already running
                    // finishes before the loop exits.
                    _terminateRequested = true;

                    // When CommLoop calls Disconnect from its own error handler, _terminated is
                    // already true, so this wait ends at once instead of sleeping on the loop's
                    // own thread.
                    for (int i = 0; i < 20; i++)
                    {
                        if (_terminated)
                            break;

                        Thread.Sleep(100);
                    }
                }

                // Release the serial port
                _aux.Disconnect();
            }

            #endregion Interlock
        }
        #endregion

        #region Service Command Interface
        /// <summary>
        /// Queued actions run in order on the communication thread, after a later cycle's status
        /// poll; this call returns without waiting.
        /// </summary>
        public void EnqueueCommand(Action command)
        {
            lock (_commandQueueLock)
            {
                _commandQueue.Enqueue(command);
            }
        }

        /// <summary>
        /// Queues func and blocks the caller until it has run, the loop has ended, or timeoutMsec
        /// has passed. After a timeout the action stays queued and can still run later, after the
        /// caller has already received the TimeoutException.
        /// </summary>
        public T EnqueueFunctionAndWait<T>(Func<T> func, int timeoutMsec)
        {
            T result;
            var resultReady = new ManualResetEvent(false);

            result = default(T);

            // The communication thread writes the result before setting the event, and the caller
            // reads it only after the wait returns through that event.
            var command = new Action(() => { result = func(); resultReady.Set(); });

            lock (_commandQueueLock)
            {
                _commandQueue.Enqueue(command);
            }

            var endWaitHandles = new WaitHandle[] { resultReady, ServiceEnded };
            // Index 0 means the result is ready, and index 1 means ServiceEnded was signalled. If
            // both are set, WaitAny reports the lowest index, so a finished result wins.
            var index = WaitHandle.WaitAny(endWaitHandles, timeoutMsec);
            if (index == WaitHandle.WaitTimeout)
            {
                throw new TimeoutException("Timed out waiting for enqueued action to run");
            }
            else if (index == 1)
            {
                throw new InvalidOperationException("Service is no longer running");
            }

            return result;
        }
        #endregion Service Command Interface

        #region Utility Methods
        /// <summary>
        /// Asks the base controller whether a device answers at the given address and logs the time
        /// taken; an exception is logged and counts as not detected.
        /// </summary>
        private bool DetectPassthruDevice(AuxAddress auxAddress)
        {
            try
            {
                AuxVersion version;

                var sw = Stopwatch.StartNew();
                var passthruDetected = _baseControllerClient.LookForPassthruDevice(auxAddress, out version);
                sw.Stop();

                if (passthruDetected)
                {
                    _log.Info(string.Format("{0}: Detected, version={1} ({2} ms)", auxAddress, version, sw.ElapsedMilliseconds));
                    return true;
                }
                else
                {
                    _log.Info(string.Format("{0}: Not Detected after {1} ms", auxAddress, sw.ElapsedMilliseconds));
                    return false;
                }
            }
            catch (Exception ex)
            {
                _log.Error(ex.ToString());
            }

            return false;
        }

        /// <summary>
        /// Called once from Connect and then once per loop cycle; each section runs only for
        /// devices that were set up, or for axes detected at Connect.
        /// </summary>
        private void UpdateStatus()
        {
            // Update temperature data
            if (_hasTemps)
            {
                ReadTempSensors();
            }

            // Update fan/heater data
            if (_hasFansHeaters)
            {
                ReadFansHeaters();
            }

            // Update port selector
            if (_hasPortSelector)
            {
                ReadM3();
            }

            // Update mirror cover
            if (_hasMirrorCover)
            {
                ReadMirrorCover();
            }
            
            // Update focuser status
            if (_isFocuserDetected)
            {
                // Each focuser is polled under its own detection flag, set when it is probed in
                // Connect.
                UpdateAxisStatus(AXIS_FOCUSER1, _focuser1);
            }
            if (_isFocuser2Detected)
            {
                UpdateAxisStatus(AXIS_FOCUSER2, _focuser2);
            }

            // Update rotator status
            if (_isRotatorDetected)
            {
                UpdateAxisStatus(AXIS_ROTATOR1, _rotator1);
            }
            if (_isRotator2Detected)
            {
                UpdateAxisStatus(AXIS_ROTATOR2, _rotator2);
            }
        }

        /// <summary>
        /// Rebuilds the list of sensors to poll; clearing it first stops a reconnect from adding
        /// the same sensors twice. Sensors on the ignore list are logged but never polled.
        /// </summary>
        private void ReadTempSensorIDs()
        {
            _detectedTempSensors.Clear();

            int numSensors = _tempClient.GetNumTempSensors();
            _log.Info(string.Format("Controller reports {0} temperature sensors", numSensors));

            for (int i = 0; i < numSensors; i++)
            {
                var scratchpad = _tempClient.GetTempSensorScratchpad(i);
                // The numeric ID is cast to the enumeration; an ID with no named value still
                // passes through and maps to Unknown later.
                var sensorID = (TempSensorID)scratchpad.SensorId;
                _log.Info(string.Format("Temp sensor {0}: {1} ({2:0.000} C)", i, sensorID, scratchpad.TemperatureC));

                bool ignore = _tempSensorsToIgnore.Contains(sensorID);
                if (ignore)
                {
                    _log.Info("  (ignoring sensor)");
                    continue;
                }
                _detectedTempSensors.Add((TempSensorID)scratchpad.SensorId);
            }
        }

        /// <summary>
        /// Reads every detected sensor on every cycle, but stores only the ambient and the three
        /// mirror roles; readings for other roles are dropped.
        /// </summary>
        private void ReadTempSensors()
        {
            int numSensors = _detectedTempSensors.Count;
            for(int i = 0; i < numSensors; ++i)
            {
                var sensorID = _detectedTempSensors[i];
                var role = OneWireIDToRole(sensorID);
                var temp = _tempClient.GetTemperatureCelsius((TempSensorId)sensorID);

                switch (role)
                {
                    case TempSensorRole.Ambient:
                    case TempSensorRole.M1Mirror:
                    case TempSensorRole.M2Mirror:
                    case TempSensorRole.M3Mirror:
                        var status = _temperatureStatus.Allocate(role);

                        status.SetValidTemperatureC(temp);
                        break;
                }
            }

            _temperatureStatus.Publish();
        }

        /// <summary>
        /// Turns the per-channel on/off bits into fan and heater status; a heater's power level
        /// comes from _lastSentPowerPercent, since the query does not return it.
        /// </summary>
        private void ReadFansHeaters()
        {
            // Query all channels
            var statuses = _heatersFansClient.GetOnOffStatus();

            // Report what we find
            for (int i = 0; i < _ioChannelAssignment.NumChannels; ++i)
            {
                // Each channel's role comes from the current I/O assignment; a role that maps to
                // neither a fan nor a heater is skipped.
                var role = _ioChannelAssignment.GetRole(i);
                FanRole fanRole;
                HeaterRole heaterRole;
                if (WelteRiaIORoleMapping.TryIORoleToFan(role, out fanRole))
                {
                    var fanStatus = _fanControllerStatus.Allocate(fanRole);
                    fanStatus.IsOn = statuses[i];
                }
                else if (WelteRiaIORoleMapping.TryIORoleToHeater(role, out heaterRole))
                {
                    var heaterStatus = _heaterControllerStatus.Allocate(heaterRole);
                    if (!statuses[i])
                    {
                        // Off, so set power to zero
                        heaterStatus.PowerPercent = 0;
                    }
                    else
                    {
                        // On, so set heater power to last commanded value
                        if (_lastSentPowerPercent[i] == 0)
                        {
                            // Either we haven't commanded power, or it has been turned fully off manually
                            // in which case, set it to the max configured
                            _lastSentPowerPercent[i] = MaxPowerForHeaterRole(heaterRole);
                        }
                        // Example: with an M1 maximum of 60 and the channel on with nothing sent,
                        // 60 is reported; after Heaters_SetPower sends 40, 40 is reported until
                        // the channel reads as off.
                        heaterStatus.PowerPercent = _lastSentPowerPercent[i];
                    }
                }
            }

            _fanControllerStatus.Publish();
            _heaterControllerStatus.Publish();
        }

        /// <summary>
        /// Maximum power for each mirror heater comes from the controller settings; any other role
        /// yields 0.
        /// </summary>
        private int MaxPowerForHeaterRole(HeaterRole role)
        {
            switch (role)
            {
                case HeaterRole.M1Heater:
                    return _controllerSettings.M1HeaterMaxPower;
                case HeaterRole.M2Heater:
                    return _controllerSettings.M2HeaterMaxPower;
                case HeaterRole.M3Heater:
                    return _controllerSettings.M3HeaterMaxPower;
            }
            return 0;
        }

        /// <summary>
        /// Maps the selector status to port 1, port 2, or −1 when it is at neither, and publishes
        /// the move status as text.
        /// </summary>
        private void ReadM3()
        {
            // Get motor status
            var x = _m3Client.GetStatus();

            if (x.IsAtPort1)
            {
                _portSelectorStatus.CurrentPort = 1;
            }
            else if(x.IsAtPort2)
            {
                _portSelectorStatus.CurrentPort = 2;
            }
            else
            {
                _portSelectorStatus.CurrentPort = -1;               
            }

            _portSelectorStatus.StatusString = x.MoveStatus.ToString();
            
            _portSelectorStatus.Publish();
        }

        /// <summary>
        /// Copies the shutter client's state after a fresh read; the status array is cloned so the
        /// published status does not hold the client's own array.
        /// </summary>
        private void ReadMirrorCover()
        {
            // Get shutter states
            _shutterClient.GetAllShutterStates();
            
            // Only the first four shutter entries are copied.
            _mirrorCoverStatus.Shutter[0] = _shutterClient.Shutter[0];
            _mirrorCoverStatus.Shutter[1] = _shutterClient.Shutter[1];
            _mirrorCoverStatus.Shutter[2] = _shutterClient.Shutter[2];
            _mirrorCoverStatus.Shutter[3] = _shutterClient.Shutter[3];

            _mirrorCoverStatus.ShutterStatus = (ShutterAxisStatus[])_shutterClient.ShutterStatus.Clone();
            _mirrorCoverStatus.MainBoardOperation = _shutterClient.MainBoardOperation;
            _mirrorCoverStatus.MainBoardState = _shutterClient.MainBoardState;
            _mirrorCoverStatus.OverallState = _shutterClient.GetOverallShutterState();

            _mirrorCoverStatus.Publish();
        }

        #endregion Utility Methods

        #region Communication Thread

        /// <summary>
        /// Body of the communication thread. Each cycle polls status, runs queued commands, handles
        /// enable and disable requests, steps each axis handler once, installs pending handlers and
        /// updates the timing figures. The loop itself never sleeps, so the cycle rate depends on
        /// how long the link exchanges take. Any exception ends the loop and disconnects.
        /// </summary>
        protected override void CommLoop()
        {
            try
            {
                var commLoopTime = Stopwatch.StartNew();

                // Reset here, so callers that queue work after an earlier shutdown wait for this
                // loop to run it.
                ServiceEnded.Reset();
                _terminated = false;
                _terminateRequested = false;

                while (!_terminateRequested)
                {
                    // Read basic status every cycle
                    UpdateStatus();

                    // Get out commands. We'll process them outside the lock in case
                    // a command wants to send another command.

                    var commands = new List<Action>();
                    lock (_commandQueueLock)
                    {
                        while (_commandQueue.Count > 0)
                        {
                            var cmd2 = _commandQueue.Dequeue();
                            commands.Add(cmd2);
                        }
                    }

                    // Process only the commands we gathered upstairs
                    foreach (var cmd in commands)
                    {
                        // Commands queued while these run are left for the next cycle.
                        cmd();
                    }

                    // Handle enable/disable requests.
                    HandleEnableDisableRequests();

                    // Process axis motion handlers
                    this._axisMotionHandler[AXIS_FOCUSER1].Step();
                    // Each Step advances that slot's yielder to its next yield, so each motion
                    // handler makes one step of progress per cycle.
                    this._axisMotionHandler[AXIS_ROTATOR1].Step();
                    this._axisMotionHandler[AXIS_FOCUSER2].Step();
                    this._axisMotionHandler[AXIS_ROTATOR2].Step();

                    // Handle requests to reassign motion handlers
                    for (var i = 0; i < _pendingAxisMotionHandler.Length; ++i)
                    {
                        // Installed after stepping, so a new request starts on the next cycle; a
                        // slot its handler cleared this cycle is replaced here if a request is
                        // waiting.
                        var handler = _pendingAxisMotionHandler[i];
                        if (handler != null)
                        {
                            _axisMotionHandler[i] = handler;
                            _pendingAxisMotionHandler[i] = null;
                        }
                    }

                    // Maintain loop timing stats and adjust sleep time
                    CommLoopTimeMsec = commLoopTime.Elapsed.TotalMilliseconds;
                    CommLoopMsecStats.Add(CommLoopTimeMsec);

                    // After more than 10 samples, if twice the mean cycle time in seconds exceeds
                    // the path time constant, the constant is raised to 2.1 times the mean.
                    // Example: a mean of 600 ms gives 1.2 s > 1.0 s, so the constant becomes 1.26
                    // s and only rises again once the mean passes 630 ms.
                    if (CommLoopMsecStats.NumSamples > 10 && CommLoopMsecStats.Mean * 2 / 1000 > this.PathTimeConstant)
                    {
                        var newPathTimeConstant = (CommLoopMsecStats.Mean * 2.1) / 1000;
                        Notification.Warning(string.Format("WelteRiaController: slow communication loop time ({0:0.0} msec). Increasing path time constant from {1:0.00} to {2:0.00}", CommLoopMsecStats.Mean, this.PathTimeConstant, newPathTimeConstant), "", null);
                        this.PathTimeConstant = newPathTimeConstant;
                    }

                    CommLoopTimeMeanMsec = CommLoopMsecStats.Mean;
                    CommLoopTimeStdDevMsec = CommLoopMsecStats.StdDevP;
                    CommLoopTimeNumSamples = CommLoopMsecStats.NumSamples;

                    // Restarted at the end of the cycle, so each sample covers one full cycle,
                    // status poll included.
                    commLoopTime = Stopwatch.StartNew();

                } // while not quit
            }
            catch (Exception ex)
            {
                // Disconnect then runs on this thread under the connect lock and closes the
                // session; the exception goes to OnExceptionOccurred instead of escaping the
                // thread.
                _terminated = true;
                Disconnect();
                OnExceptionOccurred(ex);
            }

            Trace.WriteLine(this.GetType().Name + " thread terminated");
            _terminated = true;
            // Signalled on both normal and error exits, releasing any caller blocked in
            // EnqueueFunctionAndWait.
            ServiceEnded.Set();
        }

        /// <summary>
        /// Consumes the enable and disable flags of the four slots, switches the motor, and records
        /// the virtual state used by ShouldEnableMotorOnDemand. If both flags are set in one cycle,
        /// the enable runs first and the disable last, so the axis ends disabled.
        /// </summary>
        private void HandleEnableDisableRequests()
        {
            for (int i = 0; i < 4; ++i)
            {
                if (Axis[i].EnableRequested)
                {
                    GetAxisByIndex(i).EnableMotor();
                    _isVirtuallyEnabled[i] = true;
                    Axis[i].EnableRequested = false;
                    Axis[i].IsEnergized = true;
                }

                if (Axis[i].DisableRequested)
                {
                    GetAxisByIndex(i).DisableMotor();
                    _isVirtuallyEnabled[i] = false;
                    Axis[i].DisableRequested = false;
                    Axis[i].IsEnergized = false;
                }
            }
        }

        /// <summary>
        /// Converts the current tracking target for an axis into the speed, acceleration and stop
        /// position for the drive. A target position outside a soft limit is held at the limit with
        /// a zero rate. The rate comes from VelocityControl, and the stop point comes from the
        /// reference position and the stopping offset from VelocityControl, clamped to the limits.
        /// </summary>
        private void GetMovingTargetParams(int axisNum, out int axisAccelTicksPerSec, out int axisAbsTicksPerSec,
            out int axisStopAtPosTicks)
        {
            double calcRate;
            
            var axis = Axis[axisNum];
            var currentPos = CurrentTarget.AxisPosAtTime(axisNum, axis.PositionTimestampUtc).Degs;
            var requestedRatePerSec = CurrentTarget.AxisRatePerSec[axisNum].Degs;

            // Cancel velocity if we're hitting a soft limit
            if (axis.HasNegativeSoftwareLimit && currentPos < axis.NegativeSoftwareLimit.Degs)
            {
                currentPos = axis.NegativeSoftwareLimit.Degs;
                requestedRatePerSec = 0;
            }

            if (axis.HasPositiveSoftwareLimit && currentPos > axis.PositiveSoftwareLimit.Degs)
            {
                // Cancel velocity - we're hitting the soft limit
                currentPos = axis.PositiveSoftwareLimit.Degs;
                requestedRatePerSec = 0;
            }

            // Gather data for controller's servo calculations
            var referencePos = axis.MotorPosition.Degs + axis.MotorServoFollowingError_TargetMinusActual.Degs;
            var referenceVelPerSec = axis.SetpointGeneratorVelocityPerSec.Degs;
            var vMax = axis.MaxVelPerSec.Degs;
            var aMax = axis.MaxAccPerSecSqr.Degs;

            // Compute the rate - this can be any value
            calcRate = VelocityControl.CalcTargetRate(
                currentPos,
                requestedRatePerSec,
                referencePos, referenceVelPerSec,
                vMax, aMax,
                PathTimeConstant);

            double transitionTimeOverdriveFactor = 1.5;
            double stopOffsetRelativeToNow = VelocityControl.CalcRelativeStopPositionForVelocity(referenceVelPerSec, calcRate, aMax, transitionTimeOverdriveFactor);
            double stopAtPosDegs = referencePos + stopOffsetRelativeToNow;

            if (axis.HasNegativeSoftwareLimit && stopAtPosDegs < axis.NegativeSoftwareLimit.Degs)
            {
                stopAtPosDegs = axis.NegativeSoftwareLimit.Degs;
            }

            if (axis.HasPositiveSoftwareLimit && stopAtPosDegs > axis.PositiveSoftwareLimit.Degs)
            {
                stopAtPosDegs = axis.PositiveSoftwareLimit.Degs;
            }

            // Ensure we obey our soft limits and MaxVel radius in all cases, including the
            // case where calcRate was calculated to be a higher value to help the setpoint
            // track its reference
            calcRate = MathUtil.Clamp(calcRate, -axis.MaxVelPerSec.Degs, axis.MaxVelPerSec.Degs);

            // Past a soft limit, only motion back toward the range is allowed: a positive rate
            // beyond the positive limit, or a negative rate beyond the negative limit, becomes 0.
            if (calcRate > 0 && axis.PositiveSoftwareLimitExceeded)
            {
                calcRate = 0;
            }
            if (calcRate < 0 && axis.NegativeSoftwareLimitExceeded)
            {
                calcRate = 0;
            }

            // Save for logging
            axis.VelocityPerSecSentToDrive = Angle.FromDegs(calcRate);

            // Convert to controller-specific units
            int axisAbsTicksPerSecSigned = MathUtil.RoundInt(calcRate / 360.0 * axis.MotorCountsPerRev);
            // Example for a rotator with 3600 counts per revolution: 0.5 degrees/s becomes 0.5 /
            // 360 × 3600 = 5 counts/s. Only the magnitude of the speed is returned, together with
            // the stop position.
            axisAccelTicksPerSec = MathUtil.RoundInt((axis.MaxAccPerSecSqr.Degs / 360.0 * axis.MotorCountsPerRev));

            axisAbsTicksPerSec = Math.Abs(axisAbsTicksPerSecSigned);
            axisStopAtPosTicks = axis.AngleToIntMotorCounts(Angle.FromDegs(stopAtPosDegs));
        }

        protected override void OnStop()
        {

        }
        #endregion Comm Loop

        /// <summary>
        /// Energizes the axis if it is set to, then steps the homing script once per loop cycle
        /// until Step returns false.
        /// </summary>
        private IEnumerator MotionController_FindHome_Yielder(YieldScript ctx, int axisIndex, WelteRiaAxisClient axis, FindHomeScript findHomeScript)
        {
            // Potentially enable motor
            if (ShouldEnableMotorOnDemand(axisIndex))
            {
                axis.EnableMotor();
            }

            while (findHomeScript.Step())
            {
                yield return null;
            }
        }

        #region Controller/error handling

        /// <summary>
        /// Points the four controller-level clients at the given address; the axis clients keep the
        /// device addresses they were created with.
        /// </summary>
        public void SetControllerAddress(AuxAddress address)
        {
            _tempClient.Address = address;
            _heatersFansClient.Address = address;
            _m3Client.Address = address;
            _baseControllerClient.Address = address;
        }

        /// <summary>
        /// Reads the address and the firmware version in one exchange, then configures the
        /// sub-clients so later queries go to the detected address.
        /// </summary>
        private void QueryControllerAddress()
        {
            // Set the controller address, and query it
            AuxVersion version;
            var address = _baseControllerClient.GetControllerAddress(out version);
            _log.Info(string.Format("WelteRia controller address: 0x{0:X2} ({1})", (int)address, address));

            _log.Info(string.Format("WelteRia controller firmware version {0}", version));

            // Configure sub-clients
            SetControllerAddress(address);
        }

        private void GetVersionBasic()
        {
            var version = _baseControllerClient.GetVersion();
            _log.Info(string.Format("WelteRia controller firmware version {0}", version));
        }

        #endregion Controller/error handling

        /// <summary>
        /// Null means the slot has no client because it was not set up or was torn down; an index
        /// outside the four constants throws.
        /// </summary>
        private WelteRiaAxisClient GetAxisByIndex(int index)
        {
            if (index == AXIS_FOCUSER1) return _focuser1;
            if (index == AXIS_ROTATOR1) return _rotator1;
            if (index == AXIS_FOCUSER2) return _focuser2;
            if (index == AXIS_ROTATOR2) return _rotator2;

            throw new ArgumentOutOfRangeException(string.Format("GetAxisByIndex: invalid index {0}", index));
        }

        /// <summary>
        /// Fixed table from known sensor IDs to roles; any other ID maps to Unknown, which
        /// ReadTempSensors does not store.
        /// </summary>
        private TempSensorRole OneWireIDToRole(TempSensorID oneWireID)
        {
            switch (oneWireID)
            {
                case TempSensorID.DS1820_28_24FEA40A000000:
                case TempSensorID.DS1820_28_80BA09030000:
                    return TempSensorRole.Ambient;

                case TempSensorID.DS1820_28_050F07030000:
                    return TempSensorRole.M1Mirror;

                case TempSensorID.DS1820_28_1389030000:
                    return TempSensorRole.M2Mirror;

                case TempSensorID.DS1820_28_5A55070000:
                    return TempSensorRole.M3Mirror;

                case TempSensorID.DS1820_28_31E309030000:
                    return TempSensorRole.Backplate;

                case TempSensorID.DS1822_10_77FF3C010800:
                    return TempSensorRole.OtaControllerPcb;

                case TempSensorID.LM60_79_7F840B97:
                    return TempSensorRole.BaseControllerPcb;

                case TempSensorID.AD590_20_80:
                    return TempSensorRole.BackplatePcb;

                default:
                    return TempSensorRole.Unknown;
            }
        }

        #region ISeries5PortSelector API
        public PortSelectorStatus PortSelector_GetStatus()
        {
            return _portSelectorStatus.Published;
        }

        /// <summary>
        /// Queued; the move starts on a later loop cycle, and its progress shows in the status
        /// published by ReadM3.
        /// </summary>
        public void PortSelector_GotoPort(int portNumber)
        {
            EnqueueCommand(() =>
            {
                _m3Client.MovePort(portNumber);
            });
        }

        public void PortSelector_Stop()
        {
            EnqueueCommand(() =>
            {
                _m3Client.Stop();
            });
        }
        #endregion

        #region ISeries5MirrorCover API

        public MirrorCoverStatus MirrorCover_GetStatus()
        {
            return _mirrorCoverStatus.Published;
        }

        public void MirrorCover_Open()
        {
            EnqueueCommand(() =>
            {
                _shutterClient.OpenAll();
            });
        }

        public void MirrorCover_Close()
        {
            EnqueueCommand(() =>
            {
                _shutterClient.CloseAll();
            });
        }

        public void MirrorCover_Stop()
        {
            EnqueueCommand(() =>
            {
                _shutterClient.StopAll();
            });
        }

        /// <summary>
        /// Stops all shutters, waits 500 ms, then resets faults; the wait runs on the communication
        /// thread and holds up that loop cycle.
        /// </summary>
        public void MirrorCover_ResetFaults()
        {
            EnqueueCommand(() =>
            {
                _shutterClient.StopAll();
                Thread.Sleep(500);
                _shutterClient.ResetFaults();
            });
        }

        /// <summary>
        /// Exposes the shutter client directly; the constructor set its RunOnCommThread hook to run
        /// actions through EnqueueFunctionAndWait.
        /// </summary>
        public ShutterController ShutterInterface
        {
            get => _shutterClient;
        }

        #endregion

        /// <summary>
        /// Shared by all instances; the constructor reads it and increments it.
        /// </summary>
        private static int _auxLogPostfixIndex = 0;

        private NLog.Logger _log = LogManager.GetLogger("WelteRiaControllerService");

        #region Communication & Config

        private AuxCommSession _aux;
        private WelteRiaBaseControllerClient _baseControllerClient;
        private WelteRiaAxisClient _focuser1;
        private WelteRiaAxisClient _focuser2;
        private WelteRiaAxisClient _rotator1;
        private WelteRiaAxisClient _rotator2;
        private WelteRiaTemperatureClient _tempClient;
        private WelteRiaHeaterFanClient _heatersFansClient;
        private WelteRiaM3Client _m3Client;
        private ShutterController _shutterClient;

        private WelteRiaControllerSettings _controllerSettings;
        /// <summary>
        /// Rules registered for the communication file log; an empty list means none are
        /// registered.
        /// </summary>
        private List<NLog.Config.LoggingRule> _auxLogRules = new List<NLog.Config.LoggingRule>();

        private WelteRiaFocuserSettings _focuser1Settings;
        private FindHomeScriptParams _focuser1HomeScriptParams;
        private SettingChangedTracker _focuser1SettingChangedTracker;

        private WelteRiaFocuserSettings _focuser2Settings;
        private FindHomeScriptParams _focuser2HomeScriptParams;
        private SettingChangedTracker _focuser2SettingChangedTracker;

        private WelteRiaRotatorSettings _rotator1Settings;
        private SettingChangedTracker _rotator1SettingChangedTracker;

        private WelteRiaRotatorSettings _rotator2Settings;
        private SettingChangedTracker _rotator2SettingChangedTracker;

        /// <summary>
        /// Chooses which role each I/O channel plays; the fan, heater and status code read it at
        /// call time, so a change applies to the next command or cycle.
        /// </summary>
        public WelteRiaIOChannels IOChannels
        {
            get => _ioChannelAssignment;
            set => _ioChannelAssignment = value;
        }

        private const AuxAddress AutodetectAddress = AuxAddress.Autodetect;

        /// <summary>
        /// Pushes the timing and retry options to the session and turns the communication file log
        /// on or off. Turning the log on while rules already exist does nothing, so rules are not
        /// registered twice.
        /// </summary>
        void ApplyControllerSettings()
        {
            _aux.SleepBeforeReceiveMsec = (int)_controllerSettings.SleepBeforeReceiveMsec.Value;
            _aux.NumRetries = (int)_controllerSettings.Retries.Value;
            _aux.PacketReadTimeoutMsec = (int)_controllerSettings.TimeoutMilliseconds.Value;

            if (_controllerSettings.LogAllCommunication)
            {
                // Check if rule has already been registered
                if (_auxLogRules.Count == 0)
                {
                    string path = Path.Combine(_controllerSettings.CommLogDirectory.Value, "WelteRiaCommLog.txt");
                    var maxFileCount = (int) _controllerSettings.MaxNumCommLogFiles;
                    var maxFileSize = (int) _controllerSettings.MaxCommLogFileSizeBytes;
                    _auxLogRules = TalviRen.LogUtil.SetupFileLogging(path, NLog.LogLevel.Trace, maxFileSize, maxFileCount,
                        new[] {_aux.ByteLogID, _aux.SessionLogID});
                    
                    _log.Info($"Logging WelteRia communication ({_aux.ByteLogID}, {_aux.SessionLogID}) to {path}");
                }

            }
            else
            {
                TalviRen.LogUtil.RemoveRules(_auxLogRules);
                _auxLogRules.Clear();
            }
        }
        #endregion Communication & Config

        #region Axis Support

        /// <summary>
        /// Slot indexes for Axis, the two handler arrays and _isVirtuallyEnabled, each of which has
        /// exactly four entries.
        /// </summary>
        public const int AXIS_FOCUSER1 = 0;
        public const int AXIS_ROTATOR1 = 1;
        public const int AXIS_FOCUSER2 = 2;
        public const int AXIS_ROTATOR2 = 3;

        #endregion Axis Support

        #region Threading
        object _connectLock = new object();

        /// <summary>
        /// Set during Connect and read by UpdateStatus and IsAxisConnected.
        /// </summary>
        bool _isFocuserDetected = false;
        bool _isRotatorDetected = false;
        bool _isFocuser2Detected = false;
        bool _isRotator2Detected = false;
        /// <summary>
        /// Handshake between Disconnect and CommLoop: the first asks the loop to stop, and the
        /// second reports that it has stopped.
        /// </summary>
        bool _terminateRequested = false;
        bool _terminated = false;

        /// <summary>
        /// Passed to the fan, heater, port selector and mirror cover status objects.
        /// </summary>
        object _statusLocker = new object();
        /// <summary>
        /// Filled from any thread and drained by CommLoop, both under _commandQueueLock.
        /// </summary>
        Queue<Action> _commandQueue = new Queue<Action>();
        object _commandQueueLock = new object();
        #endregion Threading

        /// <summary>
        /// Channel assignment used until IOChannels is set.
        /// </summary>
        private WelteRiaIOChannels _ioChannelAssignment = WelteRiaIOChannels.DR350;

        /// <summary>
        /// Blacklist for sensors that shouldn't appear in the ambient temperature report.   
        /// </summary>
        TempSensorID[] _tempSensorsToIgnore = new[] { TempSensorID.DS1822_10_77FF3C010800,
            TempSensorID.LM60_79_7F840B97,
            TempSensorID.AD590_20_80 };

        /// <summary>
        /// The handler stepped for each slot, None when idle; it is written only on the
        /// communication thread, by yielders clearing their slot and by the loop installing pending
        /// handlers.
        /// </summary>
        private AxisMotionHandler[] _axisMotionHandler = new AxisMotionHandler[4]
        {
            AxisMotionHandler.None(),
            AxisMotionHandler.None(),
            AxisMotionHandler.None(),
            AxisMotionHandler.None()
        };

        /// <summary>
        /// Requests from any thread; null means nothing is waiting for that slot.
        /// </summary>
        private AxisMotionHandler[] _pendingAxisMotionHandler = new AxisMotionHandler[4]
        {
            null, null, null, null
        };
        
        /// <summary>
        /// True after an enable request has been handled and false after a disable; it controls
        /// whether a move powers the motor on demand.
        /// </summary>
        private bool[] _isVirtuallyEnabled = new bool[4]
        {
            false,
            false,
            false,
            false
        };

        private bool _hasTemps = false;
        /// <summary>
        /// Filled by ReadTempSensorIDs at Connect; ReadTempSensors polls only these sensors.
        /// </summary>
        private List<TempSensorID> _detectedTempSensors = new List<TempSensorID>();

        private TempControllerStatus _temperatureStatus;

        private bool _hasFansHeaters = false;
        private FanControllerStatus _fanControllerStatus;
        private HeaterControllerStatus _heaterControllerStatus;
        private int[] _lastSentPowerPercent;

        private bool _hasPortSelector = false;
        private PortSelectorStatus _portSelectorStatus;

        private bool _hasMirrorCover = false;
        private MirrorCoverStatus _mirrorCoverStatus;

        private SettingChangedTracker _controllerSettingsChangedTracker;

        /// <summary>
        /// The same collection that the constructor assigns to Axis, kept with its concrete type
        /// for role-to-index lookups.
        /// </summary>
        private AxisCollection<MotionControllerAxis> _myAxes;
    }
}
