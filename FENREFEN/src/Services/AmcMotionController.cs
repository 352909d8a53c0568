/*
 * Runs a two-axis motion system through one AmcDrive on a serial port, with drive addresses 1 and
 * 2 serving Axis[0] and Axis[1]. Connect opens the port, enables writes, anchors the drive clock
 * to UTC, sets counts per revolution and software limits, then calls StartCommLoop. Each CommLoop
 * pass handles pending enable, disable, home and sync requests and refreshes status. When a target
 * is followed inside its time window, it computes a jog rate per axis, zeroes any rate that would
 * push further past a software limit, and sends it; otherwise both axes are jogged to zero.
 * Disconnect and CommLoop coordinate through the two termination flags.
 */
using System;
using System.Threading;
using System.Diagnostics;

using TalviRen.Hardware.Amc;
using TalviRen.MotionControl;
using TalviRen.Maths;


namespace FENREFEN.Services
{
	class AmcMotionController : MotionControllerServiceBase
	{
		private AmcDrive _amc;
		/// <summary>
		/// Set by Disconnect to end CommLoop's while loop; Connect clears it before starting the
		/// loop so an earlier request cannot end the new loop at once.
		/// </summary>
		private bool _terminateRequested = false;
		/// <summary>
		/// Set when CommLoop exits; Disconnect polls it so the loop's last drive calls finish
		/// before the connection closes.
		/// </summary>
		private bool _terminated = false;
        private DateTime _utcAtControllerClockReference;
        /// <summary>
        /// Stays -1 until SynchronizeClocks pairs this drive clock reading with
        /// _utcAtControllerClockReference.
        /// </summary>
        private double _controllerClockReferenceMsec = -1;

        /// <summary>
        /// Velocity and acceleration limits are set here, but counts per revolution and software
        /// limits are set only in Connect.
        /// </summary>
        public AmcMotionController()
		{
			_amc = new AmcDrive();

            // Passed to VelocityControl.CalcTargetRate on every tracking pass.
            PathTimeConstant = 0.5;

            Axis[0].MaxVelPerSec = Angle.FromDegs(15);
            Axis[1].MaxVelPerSec = Angle.FromDegs(15);
            Axis[0].MaxAccPerSecSqr = Angle.FromDegs(15);
            Axis[1].MaxAccPerSecSqr = Angle.FromDegs(15);

            // Default port; set ComPort before calling Connect to use another.
            ComPort = "COM3";
		}

		public string ComPort { get; set; }

		public override bool IsConnected
		{
			get { return _amc.IsConnected; }
		}

		/// <summary>
		/// Any failure calls Disconnect and then reports the exception through OnExceptionOccurred
		/// instead of throwing.
		/// </summary>
		public override void Connect()
		{
			try
			{
				_amc.Connect(ComPort, 115200);

				_amc.SetWriteAccess(1, true);
				_amc.SetWriteAccess(2, true);

                // Must run before the loop starts, because UpdateStatus timestamps every position
                // from this reference.
                SynchronizeClocks();

                // 18,880,000 counts per revolution, so one degree is about 52,444.4 counts.
                Axis[0].MotorCountsPerRev = 18880000.0;
                Axis[1].MotorCountsPerRev = 18880000.0;

                // Axis[0] may range from -120 to 480 degrees, and Axis[1] from 22 to 88 degrees.
                Axis[0].HasPositiveSoftwareLimit = true;
                Axis[0].PositiveSoftwareLimit = Angle.FromDegs(480);
                Axis[0].HasNegativeSoftwareLimit = true;
                Axis[0].NegativeSoftwareLimit = Angle.FromDegs(-120);

                Axis[1].HasPositiveSoftwareLimit = true;
                Axis[1].PositiveSoftwareLimit = Angle.FromDegs(88);
                Axis[1].HasNegativeSoftwareLimit = true;
                Axis[1].NegativeSoftwareLimit = Angle.FromDegs(22);

                _terminateRequested = false;
                _terminated = false;
                StartCommLoop();
            }
			catch (Exception ex)
			{
                Disconnect();
                OnExceptionOccurred(ex);
			}
		}

        /// <summary>
        /// Only acts while connected, so repeated calls are harmless once the connection is closed.
        /// </summary>
        public override void Disconnect()
        {
			if (_amc.IsConnected)
			{
				_terminateRequested = true;

				// Waits at most 20 × 100 ms = 2 s for CommLoop to finish, then closes the
				// connection either way.
				for (int i = 0; i < 20; ++i)
				{
					if (_terminated)
						break;

					Thread.Sleep(100);
				}

				_amc.Disconnect();
			}
		}

        /// <summary>
        /// Reads drive 1's millisecond clock, then records UTC right after. Example: a reference of
        /// 5000 ms at UTC time T and a later reading of 5250 ms give T + 0.25 s in UpdateStatus.
        /// </summary>
        private void SynchronizeClocks()
        {
            _controllerClockReferenceMsec = _amc.GetClockMsec(1);
            _utcAtControllerClockReference = DateTime.UtcNow;
        }

		/// <summary>
		/// Reads drive state for both axes, converts raw counts to angles, and gives both axes one
		/// UTC timestamp. Example: 9,440,000 counts × 360 / 18,880,000 = 180 degrees.
		/// </summary>
		private void UpdateStatus()
		{
			AmcDriveStatus status1 = _amc.GetDriveStatus(1);
			AmcDriveStatus status2 = _amc.GetDriveStatus(2);

            Axis[0].IsEnergized = status1.IsBridgeEnabled;
            Axis[1].IsEnergized = status2.IsBridgeEnabled;

            Axis[0].MotorCountsRaw = _amc.GetMeasuredPositionCounts(1);
            Axis[0].MotorServoFollowingErrorCounts_TargetMinusActual
				= _amc.GetFollowingErrorCounts(1);
            // No separate axis encoder is read, so this is held at zero.
            Axis[0].AxisEncoderCountsRaw = 0;

            Axis[1].MotorCountsRaw = _amc.GetMeasuredPositionCounts(2);
            Axis[1].MotorServoFollowingErrorCounts_TargetMinusActual
                = _amc.GetFollowingErrorCounts(2);
            Axis[1].AxisEncoderCountsRaw = 0;

            // The clock is read after both position reads, so the shared timestamp falls slightly
            // after the sampled positions.
            double currentControllerClockMsec = _amc.GetClockMsec(1);
            DateTime timestamp = _utcAtControllerClockReference
                + TimeSpan.FromSeconds((currentControllerClockMsec - _controllerClockReferenceMsec) / 1000.0);

            Axis[0].MotorPosition = Angle.FromDegs(
                Axis[0].MotorCountsRaw * 360.0 / Axis[0].MotorCountsPerRev);
            Axis[0].PositionTimestampUtc = timestamp;

            Axis[1].MotorPosition = Angle.FromDegs(
                Axis[1].MotorCountsRaw * 360.0 / Axis[1].MotorCountsPerRev);
            Axis[1].PositionTimestampUtc = timestamp;

            if (IsFollowingTarget)
            {
                // Distance uses the target position at the measurement time, while
                // TargetPositionNow below uses the current UTC time.
                Axis[0].DistToTarget = Axis[0].StdPosition - CurrentTarget.AxisPosAtTime(0, timestamp);
                Axis[1].DistToTarget = Axis[1].StdPosition - CurrentTarget.AxisPosAtTime(1, timestamp);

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
        /// Sets jog acceleration in counts/s² as revolutions × counts per revolution. Example: 15
        /// degrees is 1/24 revolution, which gives about 786,667 counts/s².
        /// </summary>
        public override void CommLoop()
		{
			try
            {
                _amc.SetJogAccelDecelCountsPerSecSqr(1,
                    Axis[0].MaxAccPerSecSqr.Revs * Axis[0].MotorCountsPerRev);
                _amc.SetJogAccelDecelCountsPerSecSqr(2,
                    Axis[1].MaxAccPerSecSqr.Revs * Axis[1].MotorCountsPerRev);

                // Fills position and timestamp fields before the first pass uses them.
                UpdateStatus();

				while (!_terminateRequested)
				{
					Stopwatch timer = Stopwatch.StartNew();

                    // Each request flag is cleared after it is handled, so a request acts once. If
                    // both enable and disable are pending in one pass, disable runs last and wins.
                    if (Axis[0].EnableRequested)
                    {
                        // Enabling also clears the drive's event history.
                        _amc.SetDriveEnabled(1, true);
                        _amc.ClearEventHistory(1);
                        Axis[0].EnableRequested = false;
                    }

                    if (Axis[0].DisableRequested)
                    {
                        _amc.SetDriveEnabled(1, false);
                        Axis[0].DisableRequested = false;
                    }

                    if (Axis[1].EnableRequested)
                    {
                        _amc.SetDriveEnabled(2, true);
                        _amc.ClearEventHistory(2);
                        Axis[1].EnableRequested = false;
                    }

                    if (Axis[1].DisableRequested)
                    {
                        _amc.SetDriveEnabled(2, false);
                        Axis[1].DisableRequested = false;
                    }

                    if (Axis[0].FindHomeRequested)
                    {
                        _amc.FindHome(1);
                        Axis[0].FindHomeRequested = false;
                    }

                    if (Axis[1].FindHomeRequested)
                    {
                        _amc.FindHome(2);
                        Axis[1].FindHomeRequested = false;
                    }

                    // The flag is cleared before the drive call. The drive's position counter is
                    // set to SyncValue in counts, so 90 degrees becomes 4,720,000.
                    if (Axis[0].SyncRequested)
                    {
                        Axis[0].SyncRequested = false;
                        int setValue = MathUtil.RoundInt(
                            Axis[0].SyncValue.Revs * Axis[0].MotorCountsPerRev);
                        _amc.SetPosition(1, setValue);
                    }

                    if (Axis[1].SyncRequested)
                    {
                        Axis[1].SyncRequested = false;
                        int setValue = MathUtil.RoundInt(
                            Axis[1].SyncValue.Revs * Axis[1].MotorCountsPerRev);
                        _amc.SetPosition(2, setValue);
                    }

                    // Refreshing after the commands lets this pass's tracking use the updated
                    // state.
                    UpdateStatus();

                    if (IsFollowingTarget && CurrentTarget.IsWithinTimeWindow)
                    {
                        double jogRate0 = 0;
                        double jogRate1 = 0;

                        // Reapplied each tracking pass, so changes to MaxAccPerSecSqr reach the
                        // drive while tracking.
                        _amc.SetJogAccelDecelCountsPerSecSqr(1,
                            Axis[0].MaxAccPerSecSqr.Revs * Axis[0].MotorCountsPerRev);
                        _amc.SetJogAccelDecelCountsPerSecSqr(2,
                            Axis[1].MaxAccPerSecSqr.Revs * Axis[1].MotorCountsPerRev);

                        if (true)
                        {
                            Axis[0].EstimatedMotorVelocityPerSec = Angle.FromDegs(
                                _amc.GetVelocityMeasuredPostFilterCountsPerSec(1)
                                * 360.0 / Axis[0].MotorCountsPerRev);

                            // The measured position for the rate calculation comes from this
                            // packet's Int32, while the target is evaluated at the
                            // PositionTimestampUtc set by UpdateStatus.
                            AmcPacket packet = _amc.ReadValues(1, 18, 2, 2);
                            int msrPos0Count = packet.DataParser.GetInt32();
                            double msrPos0Deg = msrPos0Count * 360.0 / Axis[0].MotorCountsPerRev;

                            // All inputs are in degrees, and the result is used as degrees per
                            // second.
                            jogRate0 = VelocityControl.CalcTargetRate(
                                CurrentTarget.AxisPosAtTime(0, Axis[0].PositionTimestampUtc).Degs,
                                CurrentTarget.AxisRatePerSec[0].Degs,
                                msrPos0Deg,
                                Axis[0].EstimatedMotorVelocityPerSec.Degs,
                                Axis[0].MaxVelPerSec.Degs,
                                Axis[0].MaxAccPerSecSqr.Degs,
                                PathTimeConstant);
                        }

                        if (true)
                        {
                            Axis[1].EstimatedMotorVelocityPerSec = Angle.FromDegs(
                                _amc.GetVelocityMeasuredPostFilterCountsPerSec(2)
                                * 360.0 / Axis[1].MotorCountsPerRev);

                            AmcPacket packet = _amc.ReadValues(2, 18, 2, 2);
                            int msrPos1Count = packet.DataParser.GetInt32();
                            double msrPos1Deg = msrPos1Count * 360.0 / Axis[1].MotorCountsPerRev;

                            jogRate1 = VelocityControl.CalcTargetRate(
                                CurrentTarget.AxisPosAtTime(1, Axis[1].PositionTimestampUtc).Degs,
                                CurrentTarget.AxisRatePerSec[1].Degs,
                                msrPos1Deg,
                                Axis[1].EstimatedMotorVelocityPerSec.Degs,
                                Axis[1].MaxVelPerSec.Degs,
                                Axis[1].MaxAccPerSecSqr.Degs,
                                PathTimeConstant);
                        }

                        // A limit blocks only motion further past it; a rate back toward the
                        // allowed range passes unchanged.
                        if (jogRate0 > 0 && Axis[0].PositiveSoftwareLimitExceeded)
                        {
                            jogRate0 = 0;
                        }
                        if (jogRate0 < 0 && Axis[0].NegativeSoftwareLimitExceeded)
                        {
                            jogRate0 = 0;
                        }

                        if (jogRate1 > 0 && Axis[1].PositiveSoftwareLimitExceeded)
                        {
                            jogRate1 = 0;
                        }
                        if (jogRate1 < 0 && Axis[1].NegativeSoftwareLimitExceeded)
                        {
                            jogRate1 = 0;
                        }

                        Axis[0].VelocityPerSecSentToDrive = Angle.FromDegs(jogRate0);
                        Axis[1].VelocityPerSecSentToDrive = Angle.FromDegs(jogRate1);

                        SendTargetRate(0);
                        SendTargetRate(1);
                    }
                    else
                    {
                        // Not tracking
                        _amc.Jog(1, 0);
                        _amc.Jog(2, 0);

                        // Recorded as zero so SendTargetRate and readers of the axis see the
                        // stopped state.
                        Axis[0].VelocityPerSecSentToDrive = Angle.Zero;
                        Axis[1].VelocityPerSecSentToDrive = Angle.Zero;
                    }

					timer.Stop();
					// Time for one pass, from request handling through sending rates.
					CommLoopTimeMsec = (long) timer.ElapsedMilliseconds;
				}
			}
			catch (Exception ex)
			{
				// Set before Disconnect so its wait loop exits immediately instead of polling for
				// 2 s.
				_terminated = true;

                Disconnect();
                OnExceptionOccurred(ex);
			}

            _terminated = true;
        }

        /// <summary>
        /// Converts the axis's degrees per second to counts per second for drive address axis + 1.
        /// The sign picks the Jog direction and the magnitude becomes the jog velocity. Example: -1
        /// degree/s gives about 52,444.4 counts/s with Jog(address, -1).
        /// </summary>
        private void SendTargetRate(int axis)
        {
            double rate = Axis[axis].VelocityPerSecSentToDrive.Revs
                * Axis[axis].MotorCountsPerRev;

            byte address = (byte)(axis + 1);
            // A zero rate stops the jog without changing the stored jog velocity.
            if (rate == 0)
            {
                _amc.Jog(address, 0);
            }
            else if (rate >= 0)
            {
                _amc.SetJogVelocityCountsPerSec(address, rate);
                _amc.Jog(address, 1);
            }
            else
            {
                _amc.SetJogVelocityCountsPerSec(address, -rate);
                _amc.Jog(address, -1);
            }
        }
    }
}
