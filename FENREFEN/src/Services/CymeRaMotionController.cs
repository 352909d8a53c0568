/*
 * Runs a two-axis mount over a serial session. Connect opens the session on ComPort, reads counts
 * per revolution, slew speeds and accelerations into Axis[0] (the Y/Az drive) and Axis[1] (the
 * X/Alt drive), sets software limits and starts the comm loop. Each pass of CommLoop consumes the
 * request flags on the axes, then builds a new packet that holds a tracking rate toward
 * CurrentTarget, output from a find-home script, or a stop. It sends the packet and passes the
 * returned status through UpdateStatus. _packet is shared by the loop, the home scripts and their
 * cancel handlers, and _terminateRequested and _terminated connect Disconnect to the loop.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using TalviRen;
using TalviRen.Config;
using TalviRen.Maths;
using TalviRen.MotionControl;
using TalviRen.Scripting;
using TalviRen.CymeRa;
using TalviRen.Hardware.CymeRa;

namespace FENREFEN.Services
{
    /// <summary>
    /// Axis 0 reads and writes the drive's Y and Az values, and axis 1 reads and writes the X and
    /// Alt values.
    /// </summary>
    class CymeRaMotionController : MotionControllerServiceBase
    {
        /// <summary>
        /// A non-null session is the whole meaning of IsConnected, and Disconnect sets it back to
        /// null.
        /// </summary>
        CymeRaCommSession _cymera;
        /// <summary>
        /// The loop replaces this with a new packet on each pass, and the home scripts and their
        /// cancel handlers fill their axis's fields in it before it is sent.
        /// </summary>
        CymeRaYxrPacket _packet;
        /// <summary>
        /// Disconnect sets the request flag, and CommLoop sets _terminated when it leaves, so
        /// Disconnect can wait for the loop to stop before it disposes the session.
        /// </summary>
        bool _terminateRequested = false;
        bool _terminated = false;

        /// <summary>
        /// When true, rates come from VelocityControl.CalcTargetRate. When false, the target rate
        /// gets a proportional correction from DistToTarget.
        /// </summary>
        bool _useFastApproach = true;
        /// <summary>
        /// Selects whether StdPosition follows the axis encoders or the motor counts, and whether a
        /// sync shifts an encoder offset or writes the drive's motor counter.
        /// </summary>
        bool _useAxisEncoders = true;

        /// <summary>
        /// Each script is non-null while a home search runs on that axis, and it is stepped once
        /// per loop pass when no target is being tracked.
        /// </summary>
        YieldScript _axis0FindHomeScript;
        YieldScript _axis1FindHomeScript;

        public string ComPort;
        /// <summary>
        /// Added to the raw motor counts in UpdateStatus before they are turned into an angle, so
        /// they are zero unless set.
        /// </summary>
        public double Axis0OffsetTicks { get; private set; }
        public double Axis1OffsetTicks { get; private set; }

        public CymeRaMotionController()
        {
            // In the proportional mode a 1° position error adds 1 / 0.2 = 5°/s to the commanded
            // rate.
            PathTimeConstant = 0.2;
        }
        public override bool IsConnected
        {
            get
            {
                return _cymera != null;
            }
        }

        public override void Connect()
        {
            try
            {
                // Any throw from here on goes to the catch, which calls Disconnect, so a
                // half-opened session is not left behind.
                _cymera = new CymeRaCommSession(ComPort);
                _cymera.EnterAcsMode();

                Axis[0].MotorCountsPerRev = _cymera.GetYMotorCountsPerRev();
                Axis[1].MotorCountsPerRev = _cymera.GetXMotorCountsPerRev();

                Axis[0].AxisEncoderCountsPerRev = _cymera.GetYEncoderCountsPerRev();
                Axis[1].AxisEncoderCountsPerRev = _cymera.GetXEncoderCountsPerRev();

                // Axis 0 is held between 180° and 360°, and axis 1 between -70° and 250°.
                Axis[0].HasNegativeSoftwareLimit = true;
                Axis[0].NegativeSoftwareLimit = Angle.FromDegs(180.0);
                Axis[0].HasPositiveSoftwareLimit = true;
                Axis[0].PositiveSoftwareLimit = Angle.FromDegs(360.0);

                Axis[1].HasNegativeSoftwareLimit = true;
                Axis[1].NegativeSoftwareLimit = Angle.FromDegs(-70.0);
                Axis[1].HasPositiveSoftwareLimit = true;
                Axis[1].PositiveSoftwareLimit = Angle.FromDegs(250.0);

                // Turns counts per second into degrees per second, for example 360 × 100000 /
                // 1000000 = 36°/s for a slew of 100000 counts/s on a drive with 1000000 counts per
                // revolution.
                Axis[0].MaxVelPerSec = Angle.FromDegs(360.0 * _cymera.GetYSlewSpeedCountsPerSec() / Axis[0].MotorCountsPerRev);
                Axis[1].MaxVelPerSec = Angle.FromDegs(360.0 * _cymera.GetXSlewSpeedCountsPerSec() / Axis[1].MotorCountsPerRev);
                Axis[0].MaxAccPerSecSqr = Angle.FromDegs(360.0 * _cymera.GetYAccelCountsPerSecSqr() / Axis[0].MotorCountsPerRev);
                Axis[1].MaxAccPerSecSqr = Angle.FromDegs(360.0 * _cymera.GetXAccelCountsPerSecSqr() / Axis[1].MotorCountsPerRev);

                // The flags are cleared before the loop starts, so a terminate left over from an
                // earlier Disconnect does not end the new loop at once.
                _terminateRequested = false;
                _terminated = false;
                StartCommLoop();
            }
            catch (Exception e)
            {
                // Disconnect sets _cymera back to null, so IsConnected reports false after a
                // failed connect.
                OnExceptionOccurred(e);
                Disconnect();
            }
        }

        public override void Disconnect()
        {
            if (_cymera != null)
            {
                // Waits up to 20 × 100 ms = 2 s for CommLoop to exit, and tears down the session
                // even if the loop has not stopped by then.
                _terminateRequested = true;
                for (int i = 0; i < 20; i++)
                {
                    if (_terminated)
                        break;
                    Thread.Sleep(100);
                }

                // Errors while leaving the mode are ignored so that Dispose still runs.
                try
                {
                    _cymera.ExitAcsMode();
                }
                catch
                {
                }

                _cymera.Dispose();
            }
            _cymera = null;
        }

        /// <summary>
        /// Copies one status packet into both axes. The old positions and timestamp are read before
        /// they are overwritten because the velocity estimate needs them.
        /// </summary>
        private void UpdateStatus(CymeRaStatusPacket status)
        {
            var timestamp = DateTime.UtcNow;

            // An axis that the drive reports in manual mode is shown as not energized.
            Axis[0].IsEnergized = !status.YAxisManualMode;
            Axis[1].IsEnergized = !status.XAxisManualMode;

            Axis[0].MotorCountsRaw = status.AzMotorPosition;
            Axis[1].MotorCountsRaw = status.AltMotorPosition;
            Axis[0].AxisEncoderCountsRaw = status.AzAxisEncoder;
            Axis[1].AxisEncoderCountsRaw = status.AltAxisEncoder;

            var oldAz = Axis[0].MotorPosition;
            var oldAlt = Axis[1].MotorPosition;
            var oldTimestamp = Axis[0].PositionTimestampUtc;

            double az = status.AzMotorPosition + Axis0OffsetTicks;
            double alt = status.AltMotorPosition + Axis1OffsetTicks;

            Axis[0].MotorPosition = Axis[0].MotorCountsToAngle(az);
            Axis[1].MotorPosition = Axis[1].MotorCountsToAngle(alt);

            // StdPosition is the position that target tracking and DistToTarget use, so this
            // switch changes what the loop steers on.
            if (_useAxisEncoders)
            {
                Axis[0].StdPosition = Axis[0].AxisEncoderPositionStd;
                Axis[1].StdPosition = Axis[1].AxisEncoderPositionStd;
            }
            else
            {
                Axis[0].StdPosition = Axis[0].MotorPosition;
                Axis[1].StdPosition = Axis[1].MotorPosition;
            }

            Axis[0].PositionTimestampUtc = timestamp;
            Axis[1].PositionTimestampUtc = timestamp;

            // Axis 0 smooths its velocity with weights 0.8 and 0.2. For example, an estimate of
            // 10°/s and a new sample of 20°/s give 12°/s. Axis 1 takes each raw sample.
            var vAz = (Axis[0].MotorPosition - oldAz) / (Axis[0].PositionTimestampUtc - oldTimestamp).TotalSeconds;
            Axis[0].EstimatedMotorVelocityPerSec = 0.8 * Axis[0].EstimatedMotorVelocityPerSec + 0.2 * vAz;

            Axis[1].EstimatedMotorVelocityPerSec = (Axis[1].MotorPosition - oldAlt) / (Axis[1].PositionTimestampUtc - oldTimestamp).TotalSeconds;

            if (IsFollowingTarget)
            {
                // A positive distance means the axis is past the target position at the status
                // time. TargetPositionNow reads the clock again, so it can be a little later than
                // that time.
                Axis[0].DistToTarget = Axis[0].StdPosition - CurrentTarget.AxisPosAtTime(0, timestamp);
                Axis[1].DistToTarget = Axis[1].StdPosition - CurrentTarget.AxisPosAtTime(1, timestamp);
                Axis[0].TargetPositionNow = CurrentTarget.AxisPosAtTime(0, DateTime.UtcNow);
                Axis[1].TargetPositionNow = CurrentTarget.AxisPosAtTime(1, DateTime.UtcNow);
            }
            else
            {
                // Not tracking reports zero distance and a zero target, so no old values are left
                // behind.
                Axis[0].DistToTarget = Angle.Zero;
                Axis[1].DistToTarget = Angle.Zero;
                Axis[0].TargetPositionNow = Angle.Zero;
                Axis[1].TargetPositionNow = Angle.Zero;
            }
        }

        public override void CommLoop()
        {
            try
            {
                // One status read before the loop gives the axes positions and a timestamp before
                // the first rate is worked out.
                var status = _cymera.GetStatus();
                UpdateStatus(status);
                var sw = Stopwatch.StartNew();

                while (!_terminateRequested)
                {
                    // Each request flag is used once: the command is sent and the flag is cleared,
                    // so it is not sent again on the next pass.
                    if (Axis[0].EnableRequested)
                    {
                        _cymera.SendWithoutResponse("YA\r");
                        Axis[0].EnableRequested = false;
                    }

                    if (Axis[0].DisableRequested)
                    {
                        _cymera.SendWithoutResponse("YM\r");
                        Axis[0].DisableRequested = false;
                    }

                    if (Axis[1].EnableRequested)
                    {
                        _cymera.SendWithoutResponse("XA\r");
                        Axis[1].EnableRequested = false;
                    }

                    if (Axis[1].DisableRequested)
                    {
                        _cymera.SendWithoutResponse("XM\r");
                        Axis[1].DisableRequested = false;
                    }

                    // A new home request replaces any script already running on that axis.
                    if (Axis[0].FindHomeRequested)
                    {
                        _axis0FindHomeScript = new YieldScript(ctx => FindHomeScript(ctx, 0));
                        Axis[0].FindHomeRequested = false;
                    }

                    if (Axis[1].FindHomeRequested)
                    {
                        _axis1FindHomeScript = new YieldScript(ctx => FindHomeScript(ctx, 1));
                        Axis[1].FindHomeRequested = false;
                    }

                    // In encoder mode the offset is set so the encoder reads SyncValue, for
                    // example SyncValue 270° and raw 265° give an offset of 5°. In motor mode the
                    // angle is turned into counts and written to the drive.
                    if (Axis[0].SyncRequested)
                    {
                        Axis[0].SyncRequested = false;
                        if (_useAxisEncoders)
                        {
                            Axis[0].AxisEncoderRawToWorldOffset = Axis[0].SyncValue - Axis[0].AxisEncoderPositionRaw;
                        }
                        else
                        {
                            int ticks = Axis[0].AngleToIntMotorCounts(Axis[0].SyncValue);
                            _cymera.SetYMotorValue(ticks);
                        }
                    }

                    if (Axis[1].SyncRequested)
                    {
                        Axis[1].SyncRequested = false;
                        if (_useAxisEncoders)
                        {
                            Axis[1].AxisEncoderRawToWorldOffset = Axis[1].SyncValue - Axis[1].AxisEncoderPositionRaw;
                        }
                        else
                        {
                            int ticks = Axis[1].AngleToIntMotorCounts(Axis[1].SyncValue);
                            _cymera.SetXMotorValue(ticks);
                        }
                    }

                    // A new packet means any field not set below keeps its default.
                    _packet = new CymeRaYxrPacket();

                    // Tracking happens only while the target is inside its time window. Otherwise
                    // the pass runs the home scripts or stops both axes.
                    if (IsFollowingTarget && CurrentTarget.IsWithinTimeWindow)
                    {
                        var axisRateAdjDegs = new double[2];
                        var axisTicksPerSec = new double[2];
                        var axisRateClamped = new int[2];
                        var axisDir = new int[2];

                        for (var axisNum = 0; axisNum < 2; ++axisNum)
                        {
                            // Proportional mode: rate = target rate − DistToTarget /
                            // PathTimeConstant. For example, an axis 0.1° behind a target moving
                            // at 0.004°/s gets 0.004 + 0.5 = 0.504°/s.
                            if (!_useFastApproach)
                            {
                                var distToTargetDegs = -Axis[axisNum].DistToTarget.Degs;

                                var targetVelDegs = CurrentTarget.AxisRatePerSec[axisNum].Degs;
                                var adjusterDegs =
                                    distToTargetDegs / PathTimeConstant;

                                axisRateAdjDegs[axisNum] = targetVelDegs + adjusterDegs;
                            }
                            else
                            {
                                // The target position is taken at the time of the last axis
                                // reading, and only 90% of the axis's maximum acceleration is
                                // passed on.
                                var futurePos = CurrentTarget.AxisPosAtTime(axisNum, Axis[axisNum].PositionTimestampUtc).Degs;
                                var futureVel = CurrentTarget.AxisRatePerSec[axisNum].Degs;
                                var currentPos = Axis[axisNum].StdPosition.Degs;
                                var currentVel = Axis[axisNum].EstimatedMotorVelocityPerSec.Degs;
                                var maxVel = Axis[axisNum].MaxVelPerSec.Degs;
                                var maxAcc = Axis[axisNum].MaxAccPerSecSqr.Degs * 0.9;

                                axisRateAdjDegs[axisNum] = VelocityControl.CalcTargetRate(futurePos, futureVel, currentPos, currentVel, maxVel, maxAcc, PathTimeConstant);
                            }

                            // Both control modes are limited to ±MaxVelPerSec before the rate is
                            // turned into counts.
                            axisRateAdjDegs[axisNum] = MathUtil.Clamp(axisRateAdjDegs[axisNum], -Axis[axisNum].MaxVelPerSec.Degs, Axis[axisNum].MaxVelPerSec.Degs);

                            // For example, 0.5°/s on a drive with 1000000 counts per revolution is
                            // 0.5 / 360 × 1000000 ≈ 1388.9 counts/s. Only the size of the drive
                            // rate is kept, and the sign moves to axisDir.
                            axisTicksPerSec[axisNum] = axisRateAdjDegs[axisNum] / 360 * Axis[axisNum].MotorCountsPerRev;
                            axisRateClamped[axisNum] = Math.Abs(CymeRaConvert.TicksPerSecondToRate(axisTicksPerSec[axisNum]));
                            axisDir[axisNum] = (axisRateAdjDegs[axisNum] < 0) ? -1 : 1;
                        }

                        // The destination is a fixed far value whose sign gives the direction, and
                        // the base rate field carries the speed.
                        _packet.AltDestination = axisDir[1] * 999999999;
                        _packet.AltSpeedBaseRate = axisRateClamped[1];
                        _packet.AltRateAdder = 0;
                        _packet.AltRateAdderServoLoops = 0;

                        _packet.AzDestination = axisDir[0] * 999999999;
                        _packet.AzSpeedBaseRate = axisRateClamped[0];
                        _packet.AzRateAdder = 0;
                        _packet.AzRateAdderServoLoops = 0;

                        // Records the clamped rate in degrees that was commanded for this pass.
                        Axis[0].VelocityPerSecSentToDrive = Angle.FromDegs(axisRateAdjDegs[0]);
                        Axis[1].VelocityPerSecSentToDrive = Angle.FromDegs(axisRateAdjDegs[1]);

                    }
                    else
                    {
                        // Step returns false once a script ends, and the field is then cleared.
                        // findingHome stays true while either script is still running.
                        bool findingHome = false;

                        if (_axis0FindHomeScript != null)
                        {
                            var findingHome0 = _axis0FindHomeScript.Step();
                            if (!findingHome0)
                                _axis0FindHomeScript = null;
                            else
                                findingHome = true;
                        }

                        if (_axis1FindHomeScript != null)
                        {
                            var findingHome1 = _axis1FindHomeScript.Step();
                            if (!findingHome1)
                                _axis1FindHomeScript = null;
                            else
                                findingHome = true;
                        }

                        // With no home search and no tracking, both axes are sent a zero
                        // destination and a zero rate.
                        if (!findingHome)
                        {
                            _packet.AltDestination = 0;
                            _packet.AltSpeedBaseRate = 0;
                            _packet.AltRateAdder = 0;
                            _packet.AltRateAdderServoLoops = 0;

                            _packet.AzDestination = 0;
                            _packet.AzSpeedBaseRate = 0;
                            _packet.AzRateAdder = 0;
                            _packet.AzRateAdderServoLoops = 0;

                            Axis[0].VelocityPerSecSentToDrive = Angle.Zero;
                            Axis[1].VelocityPerSecSentToDrive = Angle.Zero;
                        }
                    }

                    // The reply to each packet becomes the next status, so every pass sends one
                    // packet and makes one update.
                    status = _cymera.SendYxr(_packet);
                    UpdateStatus(status);

                    // The time covers the whole pass, including the round trip to the drive, and
                    // the stopwatch restarts for the next pass.
                    CommLoopTimeMsec = sw.ElapsedMilliseconds;
                    CommLoopMsecStats.Add(CommLoopTimeMsec);
                    CommLoopTimeMeanMsec = CommLoopMsecStats.Mean;
                    CommLoopTimeStdDevMsec = CommLoopMsecStats.StdDevP;
                    CommLoopTimeNumSamples = CommLoopMsecStats.NumSamples;
                    sw = Stopwatch.StartNew();
                }
            }
            catch (Exception e)
            {
                // _terminated is set before Disconnect so its wait loop ends at once instead of
                // waiting 2 s for this same loop.
                OnExceptionOccurred(e);
                _terminated = true;
                Disconnect();
            }

            _terminated = true;
        }

        /// <summary>
        /// Cancelling runs each script's cancel handler, which zeroes that axis's fields in the
        /// current packet.
        /// </summary>
        protected override void OnStop()
        {
            _axis0FindHomeScript?.Cancel();
            _axis1FindHomeScript?.Cancel();
        }

        /// <summary>
        /// A coroutine driven by CommLoop. Each yield gives one loop pass, in which the script
        /// writes its axis's destination and rate into _packet before the packet is sent.
        /// </summary>
        IEnumerator FindHomeScript(YieldScript context, int axisNum)
        {
            // If the search is cancelled, only this script's axis is zeroed in the packet being
            // built, and the other axis is left as it is.
            context.AddCancelHandler(() =>
            {
                if (axisNum == 0)
                {
                    _packet.AzDestination = 0;
                    _packet.AzSpeedBaseRate = 0;
                    _packet.AzRateAdder = 0;
                    _packet.AzRateAdderServoLoops = 0;
                }
                else
                {
                    _packet.AltDestination = 0;
                    _packet.AltSpeedBaseRate = 0;
                    _packet.AltRateAdder = 0;
                    _packet.AltRateAdderServoLoops = 0;
                }
            });

            // The search starts at the drive rate for 2° per second and ends once the rate falls
            // below the rate for 1 arcminute per second.
            int baseRate = CymeRaConvert.TicksPerSecondToRate(Axis[axisNum].AngleToMotorCounts(Angle.FromDegs(2.0)));
            int finalRate = CymeRaConvert.TicksPerSecondToRate(Axis[axisNum].AngleToMotorCounts(Angle.FromArcmin(1.0)));
            bool lastHomeSensorState = false;

            while (true)
            {
                bool newHomeSensorState = false;
                if (newHomeSensorState != lastHomeSensorState)
                {
                    // Each sensor change cuts the rate to 30%, truncated to an integer.
                    baseRate = (int)(baseRate * 0.3);
                    lastHomeSensorState = newHomeSensorState;
                }
                if (baseRate < finalRate)
                    break;

                int direction = 0;
                if (axisNum == 0)
                {
                    _packet.AzDestination = direction * 999999999;
                    _packet.AzSpeedBaseRate = baseRate;
                    _packet.AzRateAdder = 0;
                    _packet.AzRateAdderServoLoops = 0;
                }
                else
                {
                    _packet.AltDestination = direction * 999999999;
                    _packet.AltSpeedBaseRate = baseRate;
                    _packet.AltRateAdder = 0;
                    _packet.AltRateAdderServoLoops = 0;
                }

                yield return 0;
            }

            // When the search ends the axis is stopped in the packet, then given its home angle:
            // 270° for axis 0 and 90° for axis 1.
            if (axisNum == 0)
            {
                _packet.AzDestination = 0;
                _packet.AzSpeedBaseRate = 0;
                _packet.AzRateAdder = 0;
                _packet.AzRateAdderServoLoops = 0;
            }
            else
            {
                _packet.AltDestination = 0;
                _packet.AltSpeedBaseRate = 0;
                _packet.AltRateAdder = 0;
                _packet.AltRateAdderServoLoops = 0;
            }

            if (axisNum == 0)
            {
                Axis[0].Sync(Angle.FromDegs(270.0));
            }
            else
            {
                Axis[1].Sync(Angle.FromDegs(90.0));
            }
        }

        void GetOffsetsFromConfig()
        {
            var configPath = PathUtil.CombinePaths(Paths.MyDocs, "Sidereal Technology", "STI", "CymeRa.cfg");
            var config = new Configuration(configPath);
            config.Load();
            if (config.LoadError != null)
                Trace.WriteLine("ERROR LOADING CONFIG: " + config.LoadError);
            Axis1OffsetTicks = config.GetDouble("AlOffsetSaved", 0.0);
            Axis0OffsetTicks = config.GetDouble("AzOffsetSaved", 0.0);
            Trace.WriteLine("Axis0OffsetTicks = " + Axis0OffsetTicks);
            Trace.WriteLine("Axis1OffsetTicks = " + Axis1OffsetTicks);
        }
    }
}
