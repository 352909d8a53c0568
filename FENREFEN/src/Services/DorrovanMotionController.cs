/*
 * Drives a two-axis mount over a serial link. Connect opens the link, sets the counts per
 * revolution and starts the loop. Each pass of the loop reads positions, applies pending sync
 * requests, and then either jogs each axis at the target rate plus a proportional correction or
 * stops tracking. The loop and Disconnect share _terminateRequested and _terminated: Disconnect
 * sets the first and waits for the loop to set the second before stopping the axes and closing the
 * link.
 */
using System;
using System.Threading;

using TalviRen.Maths;
using TalviRen.Hardware.Solvavo;
using TalviRen.MotionControl;


namespace FENREFEN.Services
{
	/// <summary>
	/// Motion service for a mount driven through an SolvavoKit connection, with MountAxis0 and
	/// MountAxis1 as the two axes.
	/// </summary>
	class DorrovanMotionController : MotionControllerServiceBase
	{
		/// <summary>
		/// Null until Connect creates it and again after Disconnect; IsConnected and Disconnect
		/// test it to tell whether a link exists.
		/// </summary>
		private SolvavoKit _aux;
		/// <summary>
		/// Must be set before Connect, because it is passed straight to the link's Connect call.
		/// </summary>
		public string ComPort;

		/// <summary>
		/// Set by Disconnect and checked once per pass, so the loop stops only after finishing its
		/// current pass.
		/// </summary>
		private bool _terminateRequested = false;
		/// <summary>
		/// Set by the loop when it exits, either normally or after an exception; Disconnect polls
		/// it.
		/// </summary>
		private bool _terminated = false;

		public DorrovanMotionController()
		{
            // Seconds that CommLoop divides the distance to target by to get a correcting rate; a
            // larger value corrects more slowly.
            PathTimeConstant = 0.8;
        }

		public override bool IsConnected
		{
            // Counts as connected while an SolvavoKit instance exists, whether or not the link itself
            // is working.
            get { return (_aux != null); }
        }

		public override void Connect()
		{
			try
			{
				// A fresh link object on every connect; if any step below throws, Disconnect sets
				// it back to null.
				_aux = new SolvavoKit();
				// The exception is only written to the console. It is not passed to
				// OnExceptionOccurred.
				_aux.Connect(ComPort, SolvavoProtocolMode.Slow, false);
				// Milliseconds of pause after each response from the link, which also slows each
				// pass of the loop.
				_aux.SleepAfterResponseMsec = 20;

                // 16,777,216 counts per revolution, which is 2^24.
                Axis[0].MotorCountsPerRev = 16777216.0;
                Axis[1].MotorCountsPerRev = 16777216.0;

                // Both flags are reset before the loop starts, so a reconnect after an earlier
                // Disconnect does not end the new loop at once.
                _terminateRequested = false;
                _terminated = false;
                StartCommLoop();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                Disconnect();
            }
        }

        /// <summary>
        /// Stops both axes and closes the link. Errors here are ignored so that _aux always ends up
        /// null.
        /// </summary>
        public override void Disconnect()
        {
            if (_aux != null)
            {
                _terminateRequested = true;

                // Waits up to 20 x 100 ms = 2 s for the loop to exit.
                for (int i = 0; i < 20; i++)
                {
                    if (_terminated)
                    {
                        break;
                    }

                    Thread.Sleep(100);
                }

                try
                {
                    // Both stops are tried even if the loop has not exited, and they sit in their
                    // own try so a failed stop still lets the link close.
                    _aux.MountAxis0.Stop();
                    _aux.MountAxis1.Stop();
                }
                catch
                {
                }

                try
                {
                    _aux.Disconnect();
                }
                catch
                {
                }
            }

            // Also runs when _aux was already null, so a second Disconnect does nothing further.
            _aux = null;
        }

        private void UpdateStatus()
        {
            // Taken from the PC clock before the position reads, so it slightly precedes the
            // readings it stamps.
            DateTime timestamp = DateTime.UtcNow;

            // No drive state is read here, so both axes are reported as energized.
            Axis[0].IsEnergized = true;
            Axis[1].IsEnergized = true;

            Axis[0].MotorCountsRaw = _aux.MountAxis0.GetPosition();
            Axis[1].MotorCountsRaw = _aux.MountAxis1.GetPosition();
            Axis[0].AxisEncoderCountsRaw = 0;
            Axis[1].AxisEncoderCountsRaw = 0;
            // Example: 4,194,304 counts x 360 / 16,777,216 = 90 degrees.
            Angle axis0Raw = Angle.FromDegs(
                Axis[0].MotorCountsRaw * 360.0 / Axis[0].MotorCountsPerRev);
            Angle axis1Raw = Angle.FromDegs(
                Axis[1].MotorCountsRaw * 360.0 / Axis[1].MotorCountsPerRev);

            // Readings above 270 degrees are shifted by one turn, so positions fall in (-90, 270].
            // Example: 350 becomes -10.
            if (axis0Raw > Angle.FromDegs(270))
            {
                axis0Raw -= Angle.FromDegs(360);
            }
            if (axis1Raw > Angle.FromDegs(270))
            {
                axis1Raw -= Angle.FromDegs(360);
            }

            Axis[0].MotorPosition = axis0Raw;
            Axis[1].MotorPosition = axis1Raw;

            // Axis 1 is reversed: a raw reading of 30 gives a standard position of 150.
            Axis[0].StdPosition = Angle.FromDegs(180) + axis0Raw;
            // Axis 0 instead adds 180, so a raw reading of -10 gives 170.
            Axis[1].StdPosition = Angle.FromDegs(180) - axis1Raw;

            Axis[0].PositionTimestampUtc = timestamp;
            Axis[1].PositionTimestampUtc = timestamp;

            if (IsFollowingTarget)
            {
                // Positive when the axis is ahead of the target; CommLoop turns this into the
                // feedback rate.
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

        public override void CommLoop()
		{
            // Commanded rates are clamped to ±3 deg/s.
            double maxSpeedDegsPerSec = 3.0;

			try
			{
                // There is no sleep between passes, so the pace is set by the link's response time
                // plus SleepAfterResponseMsec.
                while (!_terminateRequested)
				{
                    UpdateStatus();

                    // The count written here is read back by the next pass's UpdateStatus, not by
                    // this one.
                    if (Axis[0].SyncRequested)
                    {
                        Axis[0].SyncRequested = false;
                        int setValue = MathUtil.RoundInt(Axis[0].AngleToMotorCounts(Axis[0].SyncValue));
                        _aux.MountAxis0.SetEncoderPosition(setValue);
                    }

                    if (Axis[1].SyncRequested)
                    {
                        Axis[1].SyncRequested = false;
                        int setValue = MathUtil.RoundInt(Axis[1].AngleToMotorCounts(Axis[1].SyncValue));
                        _aux.MountAxis1.SetEncoderPosition(setValue);
                    }

                    // Uses the DistToTarget from this pass's UpdateStatus, which was read before
                    // any sync written in this pass.
                    if (IsFollowingTarget && CurrentTarget.IsWithinTimeWindow)
                    {
                        // Proportional tracking: a 0.8 degree lead with a 0.8 s time constant adds
                        // -1 deg/s on top of the target's own rate.
                        double feedbackRate0 = -Axis[0].DistToTarget.Degs / PathTimeConstant;
                        double commandRate0 = CurrentTarget.AxisRatePerSec[0].Degs + feedbackRate0;
                        commandRate0 = MathUtil.Clamp(commandRate0, -maxSpeedDegsPerSec, maxSpeedDegsPerSec);
                        // At the clamp, 3 / 360 x 16,777,216 ≈ 139,810 ticks per second.
                        double commandTicksPerSec0 = commandRate0 / 360.0 * Axis[0].MotorCountsPerRev;

                        double feedbackRate1 = -Axis[1].DistToTarget.Degs / PathTimeConstant;
                        double commandRate1 = CurrentTarget.AxisRatePerSec[1].Degs + feedbackRate1;
                        commandRate1 = MathUtil.Clamp(commandRate1, -maxSpeedDegsPerSec, maxSpeedDegsPerSec);
                        double commandTicksPerSec1 = commandRate1 / 360.0 * Axis[1].MotorCountsPerRev;

                        _aux.MountAxis0.JogTicksPerSec(commandTicksPerSec0);
                        // Negated to match the reversed sign of axis 1 used in UpdateStatus.
                        _aux.MountAxis1.JogTicksPerSec(-commandTicksPerSec1);

                        // Stores the clamped rate in degrees, before the sign flip applied to axis
                        // 1.
                        Axis[0].VelocityPerSecSentToDrive = Angle.FromDegs(commandRate0);
                        Axis[1].VelocityPerSecSentToDrive = Angle.FromDegs(commandRate1);
                    }
                    else
                    {
                        // Not tracking
                        _aux.MountAxis0.StopTrack();
                        _aux.MountAxis1.StopTrack();

                        Axis[0].VelocityPerSecSentToDrive = Angle.Zero;
                        Axis[1].VelocityPerSecSentToDrive = Angle.Zero;
                    }
                }
            }
            catch (Exception ex)
            {
                // Set before Disconnect so that its wait loop returns at once.
                Console.WriteLine(ex);
                _terminated = true;

                Disconnect();
            }

            // Also reached after the catch block, so the flag is set on every exit path.
            _terminated = true;
        }
    }
}
