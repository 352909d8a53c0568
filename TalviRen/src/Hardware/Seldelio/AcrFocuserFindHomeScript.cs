using System;
using System.Collections;
using System.Collections.Generic;
using TalviRen.Scripting;

namespace TalviRen.Hardware.Seldelio
{
	/// <summary>
	/// Script to find the home position of an ACR focuser. Software position limits are disabled while homing; if the script is cancelled before home is found, previously enabled limits are re-enabled.
	/// </summary>
	public class AcrFocuserFindHomeScript : YieldScript
	{
		private AcrController _acr { get; set; }

		public AcrAxis Axis { get; private set; }

		/// <summary>If true, set encoder value after finding home</summary>
		public bool SetEncoderAfterHoming { get; set; }

		/// <summary>If SetEncoderAfterHoming is true, set encoder position to this value</summary>
		public double EncoderValueToSetAfterHoming { get; set; }

		/// <summary>If true, set position limits after finding home</summary>
		public bool SetLimitsAfterHoming { get; set; }

		/// <summary>If SetLimitsAfterHoming is true, positive position limit is set to this value</summary>
		public double PositiveLimitToSetAfterHoming { get; set; }

		/// <summary>If SetLimitsAfterHoming is true, negative position limit is set to this value</summary>
		public double NegativeLimitToSetAfterHoming { get; set; }

		/// <summary>If true, goto the target position after homing is complete</summary>
		public bool GotoTargetAfterHoming { get; set; }

		/// <summary>
		/// Position we should goto after the homing is complete
		/// </summary>
		public double TargetPositionAfterHoming { get; set; }

		/// <summary>
		/// Log messages to this callback
		/// </summary>
		public event Action<string> MessageLogged;

		/// <summary>
		/// Initial speed in 'units per second' until it trips the home sensor.
		/// </summary>
		public double InitialSpeedUnitsPerSecond { get; set; }

		/// <summary>
		/// Final speed in 'units per second' when touching the home sensors. Controller will move in reverse until both sensors are cleared before touching sensor again at final speed.
		/// </summary>
		public double FinalSpeedUnitsPerSecond { get; set; }

		public double OldEncoderPositionAtHome { get; private set; }

		public AcrFocuserFindHomeScript (AcrController acr, AcrAxis axis)
		{
			_acr = acr;
			Axis = axis;
		}

		protected override IEnumerator Main ()
		{
			int homeBit;
			// Only the two focuser axes have a home sensor bit; any other axis throws before
			// limits or cancel handlers are touched.
			if (Axis == AcrAxis.Focuser1) {
				homeBit = AcrBit.WELVARIA.Port1FocuserHome;
			} else if (Axis == AcrAxis.Focuser2) {
				homeBit = AcrBit.WELVARIA.Port2FocuserHome;
			} else {
				throw new Exception ("Unsupported axis: " + Axis);
			}

			double unitsPerSec = InitialSpeedUnitsPerSecond;

			// Reported transition positions are divided by this factor, so they are in scaled
			// units, not raw ticks.
			double ppu = _acr.GetEncoderScalingFactor (Axis.EplNode);

			// The limit states are read before the limits are disabled, so the cancel handler
			// restores exactly what was enabled on entry.
			bool hadNegativeSoftwareLimit = _acr.IsNegativeSoftwareLimitEnabled (Axis.EplNode);
			bool hadPositiveSoftwareLimit = _acr.IsPositiveSoftwareLimitEnabled (Axis.EplNode);

			// Stop axis if cancelled
			AddCancelHandler (() => {
				Log ("Stopping axis");
				_acr.JogOff (Axis.EplNode);
			});

			// Restore previously enabled limits if cancelled
			Action enableSoftwareLimitsIfCancelled = AddCancelHandler (() => {
				if (hadNegativeSoftwareLimit) {
					Log ("Re-enabling old negative position limit");
					_acr.SetNegativeSoftwareLimitEnabled (Axis.EplNode, true);
				}
				if (hadPositiveSoftwareLimit) {
					Log ("Re-enabling old positive position limit");
					_acr.SetPositiveSoftwareLimitEnabled (Axis.EplNode, true);
				}
			});

			// Turn off software position limits so we can home outside the nominal range
			_acr.SetNegativeSoftwareLimitEnabled (Axis.EplNode, false);
			_acr.SetPositiveSoftwareLimitEnabled (Axis.EplNode, false);
			// Each pass jogs toward the sensor edge: forward while the sensor is clear and reverse
			// while it is tripped. Every touch of the sensor cuts the speed to 0.33 times the old
			// value, until the speed falls to or below FinalSpeedUnitsPerSecond.
			while (true) {

				// Move in the correct direction
				bool homeState = _acr.GetBit (homeBit);
				// moveDirStr is only used for logging; the direction sent to the controller comes
				// straight from homeState.
				bool moveForward = !homeState;
				string moveDirStr = moveForward ? "forward" : "reverse";
				Log ($"Move {moveDirStr} at {unitsPerSec:0.0} microns/sec");

				_acr.SetJogVelocityAbs (Axis.EplNode, unitsPerSec);
				_acr.SetJogDir (Axis.EplNode, !homeState); // If homeState = true, move forward = false (reverse)
														   // If homeState = false, move forward = true

				yield return 0;

				// Check for transition
				double transitionPos;
				while (true) {

					// A disabled drive or an idle jog ends the script without restoring the
					// limits, because the cancel handlers run only on cancellation.
					bool isEnabled = _acr.IsDriveEnabled (Axis.EplNode);
					bool isMoving = _acr.IsJogActive (Axis.EplNode);
					if (!isEnabled) {
						Log ("ERROR: motor is disabled. Aborting homing sequence");
						yield break;
					}
					if (!isMoving) {
						Log ("ERROR: motor stopped moving unexpectedly. Aborting homing sequence");
						yield break;
					}

					bool newHomeState = _acr.GetBit (homeBit);
					if (newHomeState != homeState) {

						// Transition!
						double transitionTicks = _acr.GetActualPositionTicks (Axis.EplNode);
						transitionPos = transitionTicks / ppu;
						_acr.JogOff (Axis.EplNode);
						Log ($"Sensor {newHomeState} at {transitionPos:0.000}");

						// Leaving the sensor keeps the same speed; only a new touch lowers it, so
						// the speed steps down once per back-and-forth pass.
						if (!newHomeState) {
							// We're clear now (and stopped) so exit loop and transition to moving again with lower speed
							break;
						}

						// Found it. Reduce the movement speed by roughly a factor of 3
						unitsPerSec *= 0.33;
						break;
					}

					yield return 0;
				}

				// Clearing the sensor can also satisfy this test, so the final position may be
				// either edge of the sensor. For example, starting at 150 with a final speed of 5,
				// the speed reaches about 5.87 after 3 touches and about 1.94 after 4.
				if (unitsPerSec <= FinalSpeedUnitsPerSecond) {

					// We're done
					Log ($"Found home at {transitionPos:0.00}");
					OldEncoderPositionAtHome = transitionPos;

					if (SetEncoderAfterHoming) {

						// Wait until fully stopped
						for (int i = 0; i < 10; i++) {
							if (!_acr.IsJogActive (Axis.EplNode)) {
								break;
							}
							Log ("Waiting to stop...");
							Delay (100);
						}

						Log ($"Resetting encoder to {EncoderValueToSetAfterHoming}");
						_acr.SetEncoderScaled (Axis.EplNode, EncoderValueToSetAfterHoming);

						Log ("Syncing jog coordinates");
						// The jog target must match the new encoder value, or the next jog would
						// move toward a position held in the old coordinates.
						_acr.SyncJogCoordinatesForStoppedAxis (Axis.EplNode);
					}

					// Don't re-enable limits
					RemoveCancelHandler (enableSoftwareLimitsIfCancelled);

					// Limits are written before they are enabled, so the old limit values never
					// become active in the new coordinates.
					if (SetLimitsAfterHoming) {
						Log ($"Setting controller position limits to the range {NegativeLimitToSetAfterHoming} to {PositiveLimitToSetAfterHoming}");
						_acr.SetNegativeSoftwareLimitPosition (Axis.EplNode, NegativeLimitToSetAfterHoming);
						_acr.SetPositiveSoftwareLimitPosition (Axis.EplNode, PositiveLimitToSetAfterHoming);
						_acr.SetNegativeSoftwareLimitEnabled (Axis.EplNode, true);
						_acr.SetPositiveSoftwareLimitEnabled (Axis.EplNode, true);
					}


					if (GotoTargetAfterHoming) {
						Log ($"Goto final position {TargetPositionAfterHoming}");
						// The goto uses the initial search speed, not FinalGotoVelocityPerSecond.
						_acr.SetJogVelocityAbs (Axis.EplNode, InitialSpeedUnitsPerSecond);
						_acr.JogAbs (Axis.EplNode, TargetPositionAfterHoming);
						while (true) {
							var isStillJogging = _acr.IsJogActive (Axis.EplNode);
							if (!isStillJogging) {
								Log ("Goto complete");
								break;
							} else {
								Delay (100);
							}
							yield return 0;
						}
					}


					yield break;
				}
			}
		}

		private void Log (string text)
		{
			MessageLogged?.Invoke (text);
		}
	}
}
