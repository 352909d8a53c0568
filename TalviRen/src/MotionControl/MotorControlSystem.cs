/*
 * Wraps a C-style motor controller as a .NET object: each method forwards to the matching
 * MotorControlSystemFuncs function with this instance as its first argument, and the constructor
 * runs MC_Init so no other call reaches an uninitialized instance. The bool properties hide
 * inherited BOOL members of the same names, converting on every read and write.
 */
namespace TalviRen.MotionControl {
	public class MotorControlSystem : MotorControllerC {
		public MotorControlSystem() {
			MotorControlSystemFuncs.MC_Init(this);
		}

		public void Step(float servoLoopIntervalSec, int measuredPositionCounts, float measuredVelocityCountsPerSec, float measuredCurrentAmps) {
			MotorControlSystemFuncs.MC_Step(this, servoLoopIntervalSec, measuredPositionCounts, measuredVelocityCountsPerSec, measuredCurrentAmps);
		}

		public void Stop() {
			MotorControlSystemFuncs.MC_Stop(this);
		}

		public void Goto(int targetPosCounts, int maxVelCounts, int accelCounts) {
			MotorControlSystemFuncs.MC_Goto(this, targetPosCounts, maxVelCounts, accelCounts);
		}

		public void EnableMotor() {
			MotorControlSystemFuncs.MC_EnableMotor(this);
		}

		public void DisableMotor() {
			MotorControlSystemFuncs.MC_DisableMotor(this);
		}

		public void SetEncoder(int newPosCounts) {
			MotorControlSystemFuncs.MC_SetEncoder(this, newPosCounts);
		}

		/// <summary>
		/// Computed on each read by calling into the controller functions; nothing is cached.
		/// </summary>
		public bool IsPastNegativeLimit => GetBOOL(MotorControlSystemFuncs.MC_PastNegativeLimit(this));
		public bool IsPastPositiveLimit => GetBOOL(MotorControlSystemFuncs.MC_PastPositiveLimit(this));

		/// <summary>
		/// Hides rather than overrides the base member, so code holding this object as a
		/// MotorControllerC reads and writes the raw BOOL directly.
		/// </summary>
		public bool IsMotorEnabled {
			get => GetBOOL(base.IsMotorEnabled);
			set => base.IsMotorEnabled = SetBOOL(value);
		}

		public bool UseControllerPosition {
			get => GetBOOL(base.UseControllerPosition);
			set => base.UseControllerPosition = SetBOOL(value);
		}

		public bool UseControllerVelocity {
			get => GetBOOL(base.UseControllerVelocity);
			set => base.UseControllerVelocity = SetBOOL(value);
		}

		public bool UseControllerOutputSignal {
			get => GetBOOL(base.UseControllerOutputSignal);
			set => base.UseControllerOutputSignal = SetBOOL(value);
		}

		public bool NegativeLimitEnabled {
			get => GetBOOL(base.NegativeLimitEnabled);
			set => base.NegativeLimitEnabled = SetBOOL(value);
		}

		public bool PositiveLimitEnabled {
			get => GetBOOL(base.PositiveLimitEnabled);
			set => base.PositiveLimitEnabled = SetBOOL(value);
		}

		/// <summary>
		/// Any value other than BOOL.TRUE reads as false.
		/// </summary>
		static bool GetBOOL(BOOL value) {
			return value == BOOL.TRUE;
		}

		static BOOL SetBOOL(bool value) {
			if(value) {
				return BOOL.TRUE;
			}
			else return BOOL.FALSE;
		}
	}
}
