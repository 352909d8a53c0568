/*
 * Simulates a two-axis mount without hardware by integrating a commanded counts-per-second rate
 * into virtual motor counts. SetupMount must come before Connect, because Connect reads the mount
 * settings. Connect then resets the axes, sets counts per rev and starts the background CommLoop.
 * About every 10 ms the loop handles enable, home and disable requests, computes a velocity that
 * follows the current target with a proportional correction, and calls UpdateStatus to advance
 * positions. Disconnect signals the loop and waits briefly for it to stop.
 */
using NLog;
using FENREFEN.Settings.Devices.Mounts;
using TalviRen;
using TalviRen.Maths;
using TalviRen.Config;
using System;
using System.Diagnostics;
using System.Threading;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace FENREFEN.Services
{
    class SimulatorService : MotionControllerServiceBase
    {
        public SimulatorService()
        {
            // This is the number of seconds over which a position error is corrected.
            // ApplyMountSettings replaces it with the settings' ApproachTimeConstant.
            PathTimeConstant = .5;
            var axisCollection = new AxisCollection<MotionControllerAxis>();
            axisCollection.AddAxis(0, new MotionControllerAxis(AxisRole.MountAxis0));
            axisCollection.AddAxis(1, new MotionControllerAxis(AxisRole.MountAxis1));
            Axis = axisCollection;
            // Both axes start energized, so the simulator is powered even before any Enable
            // request.
            Axis[0].IsEnergized = true;
            Axis[1].IsEnergized = true;
            // These are the start positions in counts. With the 16,000,000 counts per rev set in
            // Connect, 8,000,000 counts is 180° and 2,000,000 counts is 45°.
            _axisMotorCounts[0] = 4000 * 4000 / 2;
            _axisMotorCounts[1] = 4000 * 4000 / 8;
        }

        private SimulatorMountSettings _mountSettings;
        TalviRen.Config.SettingChangedTracker _mountSettingsTracker;

        public void SetupMount(SimulatorMountSettings settings)
        {
            _mountSettings = settings;
            // Registers ApplyMountSettings with the settings change tracker. TeardownMount
            // unregisters it, so it must follow SetupMount.
            _mountSettingsTracker = _mountSettings.SetAndTrackChanges(ApplyMountSettings);
        }
        public void TeardownMount()
        {
            _mountSettingsTracker.Unregister();
        }
        private void ApplyMountSettings()
        {
            Axis[0].MaxVelPerSec = Angle.FromDegs(_mountSettings.MaxVelDegsPerSec);
            Axis[0].MaxAccPerSecSqr = Angle.FromDegs(_mountSettings.AccelDegsPerSecSqr);
            Axis[1].MaxVelPerSec = Angle.FromDegs(_mountSettings.MaxVelDegsPerSec);
            Axis[1].MaxAccPerSecSqr = Angle.FromDegs(_mountSettings.AccelDegsPerSecSqr);
            
            // Both software limits are enabled for each axis here, so the simulated axes are
            // bounded by the configured degrees.
            Axis[0].HasPositiveSoftwareLimit = true;
            Axis[0].PositiveSoftwareLimit = Angle.FromDegs(_mountSettings.Axis0PositiveLimitDegs);
            Axis[0].HasNegativeSoftwareLimit = true;
            Axis[0].NegativeSoftwareLimit = Angle.FromDegs(_mountSettings.Axis0NegativeLimitDegs);
            Axis[1].HasPositiveSoftwareLimit = true;
            Axis[1].PositiveSoftwareLimit = Angle.FromDegs(_mountSettings.Axis1PositiveLimitDegs);
            Axis[1].HasNegativeSoftwareLimit = true;
            Axis[1].NegativeSoftwareLimit = Angle.FromDegs(_mountSettings.Axis1NegativeLimitDegs);
            
            PathTimeConstant = _mountSettings.ApproachTimeConstant;
        }

        NLog.Logger _log = LogManager.GetCurrentClassLogger();

        private bool _terminateRequested = false;
        private bool _terminated = false;
        private double[] _axisMotorCounts = new double[2];
        private double[] _axisMotorCountsPerSec = new double[2];
        private Stopwatch _timeSinceLastStatusUpdate = new Stopwatch();

        private bool _isConnected = false;


        public override bool IsConnected => _isConnected;

        public override void Connect()
        {
            // A repeated Connect returns early, so it does not start a second loop thread.
            if (IsConnected)
                return;

            ResetState();
            Axis[0].ClearAllCommands();
            Axis[1].ClearAllCommands();
            _terminateRequested = false;
            _terminated = false;


            // Counts per rev must be set before the loop runs, because UpdateStatus divides by it
            // to get degrees.
            Axis[0].MotorCountsPerRev = 4000 * 4000;
            Axis[1].MotorCountsPerRev = 4000 * 4000;

            _isConnected = true;

            App.MountManager.AzmWrapMinLimit = Angle.FromDegs(-180);

            // Auto-enable only raises request flags, and the motors energize once CommLoop,
            // started below, handles them. A failure becomes a warning and does not abort the
            // connection.
            if(_mountSettings.AutoEnableMotorsOnConnect)
            {
                _log.Info("Auto-enabling motors");
                try
                {
                    Axis[0].Enable();
                    Axis[1].Enable();
                }
                catch(Exception ex)
                {
                    Notification.Warning("Error auto-enabling mount motors: " + ex.Message);
                    // Continue rest of connect process
                }
            }

            StartCommLoop();
        }

        public override void Disconnect()
        {
            if(_isConnected)
            {
                _terminateRequested = true;
                // Waits up to 20 × 100 ms, about two seconds, for CommLoop to set _terminated. It
                // then marks the service disconnected whether or not the loop finished.
                for(int i = 0; i < 20; i++)
                {
                    if (_terminated)
                        break;
                    Thread.Sleep(100);
                }
                _isConnected = false;
            }
        }

        /// <summary>
        /// Dead-reckons position: each axis's counts advance by its commanded rate times the time
        /// since the previous call. The timer then restarts, so the next call integrates only the
        /// new interval. On the first call the timer has never run, so elapsed time is zero and the
        /// counts stay put.
        /// </summary>
        private void UpdateStatus()
        {
            // Update motor counts
            _axisMotorCounts[0] += _axisMotorCountsPerSec[0] * _timeSinceLastStatusUpdate.Elapsed.TotalSeconds;
            _axisMotorCounts[1] += _axisMotorCountsPerSec[1] * _timeSinceLastStatusUpdate.Elapsed.TotalSeconds;
            _timeSinceLastStatusUpdate = Stopwatch.StartNew();  // Restart timer
            Axis[0].MotorCountsRaw = _axisMotorCounts[0];
            Axis[1].MotorCountsRaw = _axisMotorCounts[1];

            // Update stored position and velocity
            var currentTime = DateTime.UtcNow;
            // Counts to degrees: 8,000,000 counts × 360 / 16,000,000 = 180°.
            Axis[0].MotorPosition = Angle.FromDegs(Axis[0].MotorCountsRaw * 360.0 / Axis[0].MotorCountsPerRev);
            Axis[0].PositionTimestampUtc = currentTime;
            Axis[1].MotorPosition = Angle.FromDegs(Axis[1].MotorCountsRaw * 360.0 / Axis[1].MotorCountsPerRev);
            Axis[1].PositionTimestampUtc = currentTime;
            
            if (IsFollowingTarget)
            {
                // DistToTarget is actual minus target, so a positive value means the axis is ahead
                // of the target and the loop steers it back. The target position on the next lines
                // is read with a fresh clock, slightly later than currentTime.
                Axis[0].DistToTarget = Axis[0].MotorPosition - CurrentTarget.AxisPosAtTime(0, currentTime);
                Axis[1].DistToTarget = Axis[1].MotorPosition - CurrentTarget.AxisPosAtTime(1, currentTime);
                Axis[0].TargetPositionNow = CurrentTarget.AxisPosAtTime(0, DateTime.UtcNow);
                Axis[1].TargetPositionNow = CurrentTarget.AxisPosAtTime(1, DateTime.UtcNow);
            }
            else
            {
                // These zeros still pass through the DistToTarget setter, so they count as updates
                // and pull the rolling RMS toward zero.
                Axis[0].DistToTarget = Angle.Zero;
                Axis[1].DistToTarget = Angle.Zero;
                Axis[0].TargetPositionNow = Angle.Zero;
                Axis[1].TargetPositionNow = Angle.Zero;
            }
        }



        protected override void CommLoop()
        {
            try
            {
                UpdateStatus();

                while (!_terminateRequested)
                {
                    // Requests are handled in the order enable, home, disable. If enable and
                    // disable are both pending in one pass, the axis ends up de-energized. Homing
                    // here only marks the position as initialized.
                    if (Axis[0].EnableRequested)
                    {
                        Axis[0].IsEnergized = true;
                        Axis[0].EnableRequested = false;
                    }
                    if (Axis[0].FindHomeRequested)
                    {
                        Axis[0].IsPositionInitialized = true;
                        Axis[0].FindHomeRequested = false;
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
                    if (Axis[1].FindHomeRequested)
                    {
                        Axis[1].IsPositionInitialized = true;
                        Axis[1].FindHomeRequested = false;
                    }
                    if (Axis[1].DisableRequested)
                    {
                        Axis[1].IsEnergized = false;
                        Axis[1].DisableRequested = false;
                    }

                    // Motion is commanded only while a target is being followed and its reference
                    // time is within MaxSecondsFromReferenceTime of now; otherwise both axes stop.
                    if(IsFollowingTarget && CurrentTarget.IsWithinTimeWindow)
                    {
                        // Velocity is the target's own rate plus a correction that would remove
                        // the error in PathTimeConstant seconds, then clamped to ±MaxVelPerSec.
                        // For example, with rate 0.004°/s, error +0.5° and a 0.5 s constant, the
                        // correction is -1°/s and the total is -0.996°/s. A 0.5°/s limit clamps
                        // that to -0.5°/s.
                        double toTargetCorrReqdOverNextSec_1 = -Axis[0].DistToTarget.Degs / PathTimeConstant;
                        double axisVelTargeted_1 = CurrentTarget.AxisRatePerSec[0].Degs + toTargetCorrReqdOverNextSec_1;
                        axisVelTargeted_1 = MathUtil.Clamp(axisVelTargeted_1, -Axis[0].MaxVelPerSec.Degs, Axis[0].MaxVelPerSec.Degs);
                        double toTargetCorrReqdOverNextSec_2 = -Axis[1].DistToTarget.Degs / PathTimeConstant;
                        double axisVelTargeted_2 = CurrentTarget.AxisRatePerSec[1].Degs + toTargetCorrReqdOverNextSec_2;
                        axisVelTargeted_2 = MathUtil.Clamp(axisVelTargeted_2, -Axis[1].MaxVelPerSec.Degs, Axis[1].MaxVelPerSec.Degs);
                        // Past a software limit, only motion back toward the allowed range is
                        // kept, and any velocity driving further out is zeroed.
                        if (axisVelTargeted_1 > 0 && Axis[0].PositiveSoftwareLimitExceeded)
                        {
                            axisVelTargeted_1 = 0;
                        }
                        if (axisVelTargeted_1 < 0 && Axis[0].NegativeSoftwareLimitExceeded)
                        {
                            axisVelTargeted_1 = 0;
                        }
                        if (axisVelTargeted_2 > 0 && Axis[1].PositiveSoftwareLimitExceeded)
                        {
                            axisVelTargeted_2 = 0;
                        }
                        if (axisVelTargeted_2 < 0 && Axis[1].NegativeSoftwareLimitExceeded)
                        {
                            axisVelTargeted_2 = 0;
                        }
                        Axis[0].VelocityPerSecSentToDrive = Angle.FromDegs(axisVelTargeted_1);
                        Axis[1].VelocityPerSecSentToDrive = Angle.FromDegs(axisVelTargeted_2);
                        // Degrees per second become counts per second: 1°/s at 16,000,000 counts
                        // per rev is about 44,444 counts/s, which UpdateStatus integrates.
                        _axisMotorCountsPerSec[0] = Axis[0].VelocityPerSecSentToDrive.Degs / 360.0 * Axis[0].MotorCountsPerRev;
                        _axisMotorCountsPerSec[1] = Axis[1].VelocityPerSecSentToDrive.Degs / 360.0 * Axis[1].MotorCountsPerRev;
                    }
                    else
                    {
                        _axisMotorCountsPerSec[0] = 0;
                        _axisMotorCountsPerSec[1] = 0;
                        Axis[0].VelocityPerSecSentToDrive = Angle.Zero;
                        Axis[1].VelocityPerSecSentToDrive = Angle.Zero;
                    }

                    UpdateStatus();

                    // The 10 ms sleep sets the simulation step. Positions are integrated from
                    // measured elapsed time, so a longer step changes smoothness, not speed.
                    Thread.Sleep(10);
                }
            }
            catch (Exception ex)
            {
                // On an error the loop marks itself terminated before calling Disconnect.
                // Disconnect's wait therefore ends at once and the service reports disconnected.
                Console.WriteLine(ex);
                _terminated = true;
                Disconnect();
            }
            _terminated = true;
        }
    }
}
