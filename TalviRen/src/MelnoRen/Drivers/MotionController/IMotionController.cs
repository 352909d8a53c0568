namespace MelnoRen.Drivers.MotionController
{
	/// <summary>
	/// Implementations expose one entry in Axis per motor; callers index axes by position in this
	/// array.
	/// </summary>
	public interface IMotionController
	{
		IMotionControllerAxis[] Axis // i.e., motors
		{
			get;
		}

		double NumAxes
		{
			get;
		}
	}

	public interface IMotionControllerAxis
	{
		void EnableMotor();

		void DisableMotor();

		/// <summary>
		/// Sets the motor encoder count only; the stage axis reading follows from the encoder
		/// mapping, so no motion results.
		/// </summary>
		void SetMotorEncoderPosition(double positionTicks); // position is motor position, stage axis position will change in accordance with encoder logic

		/// <summary>
		/// Without a separate axis encoder, the motor encoder is the axis encoder, so this also
		/// sets the motor count.
		/// </summary>
		void SetAxisEncoderPosition(double positionTicks); // position is stage axis position, motor position will change in accordance with encoder logic, if no motor axis encoder versus, motor encoder = axis encoder

		/// <summary>
		/// servoClockSeconds timestamps the point on the controller's clock, so the position and
		/// rate apply at that instant.
		/// </summary>
		void FollowPath(double servoClockSeconds, double positionTicks, double rateTicksPerSecond); // position may be motor position or stage position depending on software

		void MoveMotorAtVelocity(double rateTicksPerSecond);

		void GotoMotorPosition(double positionTicks);

		void Stop();

		MotionControllerAxisStatus GetStatus();

		double MotorTicksPerRev
		{
			get;
		}

		double AxisEncoderTicksPerRev
		{
			get;
		}

		bool HasAxisEncoder
		{
			get;
		}

		bool HasPositiveLimitSensor
		{
			get;
		}

		/// <summary>
		/// This is the only capability flag with a setter; the other sensor flags are read-only.
		/// </summary>
		bool HasNegativeLimitSensor
		{
			get;
			set;
		}

		bool HasHomeSensor
		{
			get;
		}

		bool HasMotorCurrent
		{
			get;
		}
	}

}
