/*
 * Simulates a two-axis motor drive so that target following can run without hardware. Connect sets
 * the tick scale and software travel limits, marks the controller connected, then starts the comm
 * loop. Each pass of CommLoop handles energize and de-energize requests and turns the following
 * error plus the target's own rate into a clamped velocity per axis. UpdateStatus then integrates
 * that velocity over the measured elapsed time into motor ticks and writes the positions back to
 * Axis. Disconnect and the loop stop each other through the _terminateRequested and _terminated
 * flags.
 */
#region

using System;
using System.Diagnostics;
using System.Threading;
using TalviRen.Astro;
using TalviRen.Maths;

#endregion

namespace FENREFEN.MotionControllers
{
    internal class SimulatorMotionController : MotionController
    {
        /// <summary>
        /// Disconnect sets this flag and the loop reads it; _terminated is set when the loop exits,
        /// so Disconnect can stop waiting.
        /// </summary>
        private bool _terminateRequested;
        private bool _terminated;
        /// <summary>
        /// Kept as doubles so that fractional ticks from short update intervals build up instead of
        /// being lost.
        /// </summary>
        private readonly double[] _axisMotorTicks = new double[2];
        private readonly double[] _axisMotorTicksPerSec = new double[2];
        /// <summary>
        /// Starts unstarted, so the first UpdateStatus sees zero elapsed time and leaves the
        /// starting ticks unchanged.
        /// </summary>
        private Stopwatch _timeSinceLastStatusUpdate = new Stopwatch();
        private bool _isConnected;

        public SimulatorMotionController()
        {
            // With 0.5 s, each degree of following error adds 2°/s of correction.
            PathTimeConstant = 0.5;

            Axis[0].IsEnergized = true;
            Axis[1].IsEnergized = true;

            // Once Connect sets 16,000,000 ticks per rev, these place axis 0 at 180° and axis 1 at
            // 45°.
            _axisMotorTicks[0] = 8000000;
            _axisMotorTicks[1] = 2000000;
        }

        public override bool IsConnected
        {
            get { return _isConnected; }
        }

        public override void Connect()
        {
            // Set before StartCommLoop, because UpdateStatus divides by this value.
            Axis[0].MotorTicksPerRev = 16000000;
            Axis[1].MotorTicksPerRev = 16000000;

            Axis[0].HasPositiveSoftwareLimit = true;
            Axis[0].PositiveSoftwareLimit = Angle.FromDegs(480);
            Axis[0].HasNegativeSoftwareLimit = true;
            // -(360 - 240) is -120°, so axis 0 can travel from -120° to 480°, a 600° span.
            Axis[0].NegativeSoftwareLimit = Angle.FromDegs(-(360 - 240));

            Axis[1].HasPositiveSoftwareLimit = true;
            Axis[1].PositiveSoftwareLimit = Angle.FromDegs(90);
            Axis[1].HasNegativeSoftwareLimit = true;
            Axis[1].NegativeSoftwareLimit = Angle.FromDegs(12);

            // Both flags are reset so that a loop started after an earlier Disconnect does not
            // exit at once.
            _terminateRequested = false;
            _terminated = false;
            _isConnected = true;
            StartCommLoop();
        }

        public override void Disconnect()
        {
            if (_isConnected)
            {
                _terminateRequested = true;

                // Waits at most 20 × 100 ms = 2 s; the controller is marked disconnected even if
                // the loop has not yet reported that it ended.
                for (int i = 0; i < 20; i++)
                {
                    if (_terminated)
                        break;
                    Thread.Sleep(100);
                }

                _isConnected = false;
            }
        }

        /// <summary>
        /// Advances each axis by rate × time since the last call, then restarts the stopwatch so
        /// the next interval is measured from here.
        /// </summary>
        private void UpdateStatus()
        {
            // Update motor tick estimates
            _axisMotorTicks[0] += _axisMotorTicksPerSec[0]*_timeSinceLastStatusUpdate.Elapsed.TotalSeconds;
            _axisMotorTicks[1] += _axisMotorTicksPerSec[1]*_timeSinceLastStatusUpdate.Elapsed.TotalSeconds;
            _timeSinceLastStatusUpdate = Stopwatch.StartNew();

            // Refresh values on the Axis structures.
            Axis[0].MotorTicksRaw = _axisMotorTicks[0];
            Axis[0].AxisEncoderTicksRaw = 0;
            Axis[1].MotorTicksRaw = _axisMotorTicks[1];
            Axis[1].AxisEncoderTicksRaw = 0;

            // Update positions (from raw ticks)
            var timestampUtc = DateTime.UtcNow;
            // Example: 8,000,000 × 360 / 16,000,000 = 180°.
            Axis[0].MotorPosition = Angle.FromDegs(Axis[0].MotorTicksRaw*360/Axis[0].MotorTicksPerRev);
            Axis[0].PositionTimestampUtc = timestampUtc;
            Axis[1].MotorPosition = Angle.FromDegs(Axis[1].MotorTicksRaw*360/Axis[1].MotorTicksPerRev);
            Axis[1].PositionTimestampUtc = timestampUtc;

            if (IsFollowingTarget)
            {
                // Positive when the motor is ahead of the target; CommLoop negates this to drive
                // back toward the target.
                Axis[0].DistToTarget = Axis[0].MotorPosition - CurrentTarget.AxisPosAtTime(0, timestampUtc);
                Axis[1].DistToTarget = Axis[1].MotorPosition - CurrentTarget.AxisPosAtTime(1, timestampUtc);
                Axis[0].TargetPositionNow = CurrentTarget.AxisPosAtTime(0, DateTime.UtcNow);
                Axis[1].TargetPositionNow = CurrentTarget.AxisPosAtTime(1, DateTime.UtcNow);
            }
            else
            {
                Axis[0].DistToTarget = Angle.Zero;
                Axis[1].DistToTarget = Angle.Zero;
                Axis[0].TargetPositionNow = Angle.Zero;
                Axis[1].TargetPositionNow = Angle.Zero;
            }
        }

        /// <summary>
        /// Runs until _terminateRequested is set, about every 10 ms plus the time the work takes.
        /// </summary>
        public override void CommLoop()
        {
            // At 16,000,000 ticks per rev, 10°/s is about 444,444 ticks/s.
            const double MaxRateDegsPerSec = 10;

            try
            {
                // Fills in DistToTarget before the first rate is computed from it.
                UpdateStatus();

                while (!_terminateRequested)
                {
                    // Various stages of energize/de-energize
                    if (Axis[0].EnableRequested)
                    {
                        Axis[0].IsEnergized = true;
                        Axis[0].EnableRequested = false;
                    }

                    if (Axis[0].DisableRequested)
                    {
                        Axis[0].IsEnergized = false;
                        Axis[0].DisableRequested = false;
                    }

                    if (Axis[1].EnableRequested)
                    {
                        Axis[1].IsEnergized = true;
                        Axis[1].EnableRequested = false;
                    }

                    if (Axis[1].DisableRequested)
                    {
                        Axis[1].IsEnergized = false;
                        Axis[1].DisableRequested = false;
                    }

                    if (IsFollowingTarget && CurrentTarget.IsWithinTimeWindow)
                    {
                        // Compute rate and clamp it to the maximum rate.
                        double axis0rate = -Axis[0].DistToTarget.Degs/PathTimeConstant;
                        double axis0ratePlusHandpaddle = CurrentTarget.AxisRatePerSec[0].Degs + axis0rate;
                        axis0ratePlusHandpaddle = MathUtil.Clamp(axis0ratePlusHandpaddle, -MaxRateDegsPerSec,
                                                                 MaxRateDegsPerSec);

                        double axis1rate = -Axis[1].DistToTarget.Degs/PathTimeConstant;
                        double axis1ratePlusHandpaddle = CurrentTarget.AxisRatePerSec[1].Degs + axis1rate;
                        axis1ratePlusHandpaddle = MathUtil.Clamp(axis1ratePlusHandpaddle, -MaxRateDegsPerSec,
                                                                 MaxRateDegsPerSec);

                        // Check if the drive is outside its defined software travel limits. If so, set its rate
                        // to zero (if it was pointing that direction), and keep it at 0 until the request is pointed safely elsewhere.
                        if (axis0ratePlusHandpaddle > 0 && Axis[0].PositiveSoftwareLimitExceeded)
                        {
                            axis0ratePlusHandpaddle = 0;
                        }

                        if (axis0ratePlusHandpaddle < 0 && Axis[0].NegativeSoftwareLimitExceeded)
                        {
                            axis0ratePlusHandpaddle = 0;
                        }

                        if (axis1ratePlusHandpaddle > 0 && Axis[1].PositiveSoftwareLimitExceeded)
                        {
                            axis1ratePlusHandpaddle = 0;
                        }

                        if (axis1ratePlusHandpaddle < 0 && Axis[1].NegativeSoftwareLimitExceeded)
                        {
                            axis1ratePlusHandpaddle = 0;
                        }

                        Axis[0].VelocityPerSecSentToDrive = Angle.FromDegs(axis0ratePlusHandpaddle);
                        Axis[1].VelocityPerSecSentToDrive = Angle.FromDegs(axis1ratePlusHandpaddle);
                        // Degrees per second become ticks per second: 1°/s ÷ 360 × 16,000,000 ≈
                        // 44,444 ticks/s.
                        _axisMotorTicksPerSec[0] = Axis[0].VelocityPerSecSentToDrive.Degs/360.0*
                                                   Axis[0].MotorTicksPerRev;
                        _axisMotorTicksPerSec[1] = Axis[1].VelocityPerSecSentToDrive.Degs/360.0*
                                                   Axis[1].MotorTicksPerRev;
                    }
                    else
                    {
                        // We are not currently following the target. Set rates to zero.
                        _axisMotorTicksPerSec[0] = 0;
                        _axisMotorTicksPerSec[1] = 0;
                        Axis[0].VelocityPerSecSentToDrive = Angle.Zero;
                        Axis[1].VelocityPerSecSentToDrive = Angle.Zero;
                    }

                    // Update status and sleep
                    UpdateStatus();
                    // Sleep jitter does not skew the position, because UpdateStatus uses the
                    // stopwatch's measured elapsed time.
                    Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                // _terminated is set before Disconnect so that its wait loop breaks on the first
                // check.
                Console.WriteLine(ex);
                _terminated = true;
                Disconnect();
            }

            // Reached when the loop ends normally, which lets a waiting Disconnect return.
            _terminated = true;
        }
    }
}
