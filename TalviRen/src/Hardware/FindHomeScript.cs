/*
 * Finds an axis's home position by repeatedly driving it toward and back off the home sensor,
 * slowing down on each approach. Main is a yield-based coroutine: it yields between status polls,
 * and Delay spaces the settle and final-goto polls. Params must be assigned before the run starts.
 * Cancel handlers stop the axis and re-enable any software limits that were on at the start. Once
 * the speed reaches the final approach velocity, it can reset the encoder, set new limits and move
 * to a target, reporting progress through MessageLogged.
 */
using TalviRen.Scripting;
using System;
using System.Collections;

namespace TalviRen.Hardware
{
	public class FindHomeScript : YieldScript
	{
		public FindHomeScriptParams Params;
		/// <summary>
		/// Set only on the completion path; an abort through yield break leaves it false.
		/// </summary>
		public bool Succeeded { get; private set; } = false;
		private FindHomeAxisAdapter Axis;

		public FindHomeScript(FindHomeAxisAdapter axis)
		{
			Axis = axis;
		}

		public event Action<string> MessageLogged;

		/// <summary>
		/// Raised once, when the run completes with Succeeded set.
		/// </summary>
		public event Action FindHomeSucceeded;

		/// <summary>
		/// Axis position read at the last sensor change, taken before any encoder reset.
		/// </summary>
		public double OldEncoderPositionAtHome { get; private set; }

		protected override IEnumerator Main()
		{
			if(Params == null) {
				throw new InvalidOperationException("Provide Params before running FindHomeScript");
			}

			double unitsPerSec = Params.InitialVelocityUnitsPerSecond;
			var axisStatus = Axis.GetStatus(
				FindHomeAxisAdapterValueID.IsNegativeSoftwareLimitEnabled,
				FindHomeAxisAdapterValueID.IsPositiveSoftwareLimitEnabled);

			bool hadNegativeSoftwareLimit = axisStatus.IsNegativeSoftwareLimitEnabled;
			bool hadPositiveSoftwareLimit = axisStatus.IsPositiveSoftwareLimitEnabled;

			// Kept apart from the limit handler so stopping the axis stays registered after that
			// handler is removed.
			AddCancelHandler(() => {
				Log("Stopping axis");
				Axis.Stop();
			});
			
			var enableSoftwareLimitsIfCancelled = AddCancelHandler(() => {
				if(hadNegativeSoftwareLimit) {
					Log("Re-enabling old negative position limit");
					Axis.SetNegativeSoftwareLimitEnabled(true);
				}
				if(hadPositiveSoftwareLimit) {
					Log("Re-enabling old positive position limit");
					Axis.SetPositiveSoftwareLimitEnabled(true);
				}
			});

			// The search moves may go past the old limits; the original enabled states were saved
			// above so a cancel can restore them.
			Axis.SetNegativeSoftwareLimitEnabled(false);
			Axis.SetPositiveSoftwareLimitEnabled(false);

			while(true) {
				axisStatus = Axis.GetStatus(
					FindHomeAxisAdapterValueID.HomeSensor,
					FindHomeAxisAdapterValueID.Position);

				bool initialHomeState = axisStatus.HomeSensor;
				// Sensor off means drive forward to find it; sensor on means reverse to leave it,
				// e.g. a target of Position minus MaxNegativeInitialSearchDistance.
				bool moveForward = !axisStatus.HomeSensor;
				string moveDirStr = moveForward ? "forward" : "reverse";
				Log($"Move {moveDirStr} at {unitsPerSec:0.0} units/sec");
				double searchDistance;
				int searchDirection;
				if(moveForward) {
					searchDistance = Params.MaxPositiveInitialSearchDistance;
					searchDirection = 1;
				} else {
					searchDistance = Params.MaxNegativeInitialSearchDistance;
					searchDirection = -1;
				}
				Axis.Goto(axisStatus.Position + searchDirection * searchDistance, unitsPerSec);

				// Yields once before the first poll so the new move shows as in progress.
				yield return 0;

				double transitionPos;
				while(true) {
					axisStatus = Axis.GetStatus(
						FindHomeAxisAdapterValueID.MotorError,
						FindHomeAxisAdapterValueID.IsMotorEnabled,
						FindHomeAxisAdapterValueID.IsMoveInProgress);

					if(axisStatus.MotorError != null) {
						Log("ERROR: motor failed with an error message: '" + axisStatus.MotorError + "'. Aborting homing sequence");
						yield break;
					}else if(!axisStatus.IsMotorEnabled) {
						Log("ERROR: motor is disabled. Aborting homing sequence");
						yield break;
					}else if(!axisStatus.IsMoveInProgress) {
						Log("ERROR: motor stopped moving before finding home sensor. Aborting homing sequence");
						yield break;
					}

					axisStatus = Axis.GetStatus(FindHomeAxisAdapterValueID.HomeSensor);
					bool newHomeState = axisStatus.HomeSensor;
					// Speed drops only when the sensor turns on. Example with initial 10 and final
					// 0.5: 10 becomes 3.3, then 1.089, then 0.359, which passes the check below.
					// Turning off keeps the speed, and the next pass drives forward again.
					if(newHomeState != initialHomeState) {
						transitionPos = Axis.GetStatus(FindHomeAxisAdapterValueID.Position).Position;
						Axis.Stop();
						Log($"Sensor {newHomeState} at {transitionPos:0.000}");
						if(!newHomeState)
							break;

						unitsPerSec *= 0.33;
						break;
					}
					yield return 0;
				}

				// transitionPos is always assigned here, because the inner loop exits only through
				// the break after it is set.
				if(unitsPerSec <= Params.FinalApproachVelocityUnitsPerSecond) {
					Log($"Found home at {transitionPos:0.00}");
					OldEncoderPositionAtHome = transitionPos;

					if(Params.SetEncoderAfterHoming) {
						const int waitForSettleTimeoutMs = 2000;

						// Polls up to 2000 / 100 = 20 times at 100 ms. If the axis is still moving
						// after that, the encoder is set anyway.
						for(int i = 0; i < waitForSettleTimeoutMs / 100; i++) {
							axisStatus = Axis.GetStatus(FindHomeAxisAdapterValueID.IsMoveInProgress);
							if(!axisStatus.IsMoveInProgress) {
								// Just because the move isn't in progress, doesn't mean the encoder has
								// settled... so wait an extra second to make sure it settles before recording
								// the encoder position.
								Log("Waiting to settle...");
								Delay(1000);
								yield return 0;
								break;
							}
							if(i == 0) {
								Log("Waiting to stop...");
							}
							Delay(100);
							yield return 0;
						}
						Log($"Resetting encoder to {Params.EncoderValueToSetAfterHoming}");
						Axis.SetEncoder(Params.EncoderValueToSetAfterHoming);
					}

					// From here on, a cancel no longer restores the old limits; they stay off
					// unless SetLimitsAfterHoming turns them on.
					RemoveCancelHandler(enableSoftwareLimitsIfCancelled);

					if(Params.SetLimitsAfterHoming) {
						Log($"Setting controller position limits to the range {Params.NegativeLimitToSetAfterHoming} to {Params.PositiveLimitToSetAfterHoming}");
						Axis.SetNegativeSoftwareLimitPosition(Params.NegativeLimitToSetAfterHoming);
						Axis.SetPositiveSoftwareLimitPosition(Params.PositiveLimitToSetAfterHoming);
						Axis.SetNegativeSoftwareLimitEnabled(true);
						Axis.SetPositiveSoftwareLimitEnabled(true);
					}

					if(Params.GotoTargetAfterHoming) {
						Log($"Goto final position {Params.TargetPositionAfterHoming}");
						Axis.Goto(Params.TargetPositionAfterHoming, Params.FinalGotoVelocityPerSecond);

						// Every exit from this loop, including errors, still goes on to set
						// Succeeded.
						while(true) {
							axisStatus = Axis.GetStatus(
								FindHomeAxisAdapterValueID.MotorError,
								FindHomeAxisAdapterValueID.IsMotorEnabled,
								FindHomeAxisAdapterValueID.IsMoveInProgress);
							if(axisStatus.MotorError != null) {
								Log("Motor error during final goto: " + axisStatus.MotorError);
								break;
							}else if(!axisStatus.IsMotorEnabled) {
								Log("Error: Motor unexpectedly became disabled during final goto");
								break;
							}else if(!axisStatus.IsMoveInProgress) {
								Log("Goto complete");
								break;
							}
							Delay(100);
							yield return 0;
						}
					}

					Succeeded = true;
					FindHomeSucceeded?.Invoke();
					yield break;
				}
			}
		}

		private void Log(string text)
		{
			// With no subscribers, the message is dropped.
			MessageLogged?.Invoke(text);
		}
	}
}
