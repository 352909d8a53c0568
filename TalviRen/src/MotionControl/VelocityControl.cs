using System;

namespace TalviRen.MotionControl
{
	/// <summary>
	/// The rate and stop-point calculations the motion-controller services share when an axis
	/// follows a moving target with a velocity (or goto-with-velocity) command.
	/// </summary>
	public static class VelocityControl
	{
		/// <summary>
		/// The rate that closes the gap to a target moving at targetVel within timeConstant seconds,
		/// no faster than the axis can still brake to the target's rate with maxAcc, and within maxVel.
		/// </summary>
		public static double CalcTargetRate(double targetPos, double targetVel, double currentPos, double currentVel,
			double maxVel, double maxAcc, double timeConstant)
		{
			double error = targetPos - currentPos;
			double extraVel = error / timeConstant;
			double brakingVel = Math.Sqrt(2 * maxAcc * Math.Abs(error));
			if (Math.Abs(extraVel) > brakingVel)
				extraVel = Math.Sign(extraVel) * brakingVel;
			return Math.Max(-maxVel, Math.Min(maxVel, targetVel + extraVel));
		}

		/// <summary>
		/// The stop point, relative to now, for a goto that runs at desiredVel: the distance covered
		/// while changing from currentVel to desiredVel at maxAcc, plus the braking distance from
		/// desiredVel times overdriveFactor, so the drive is still moving when the next update comes.
		/// </summary>
		public static double CalcRelativeStopPositionForVelocity(double currentVel, double desiredVel, double maxAcc, double overdriveFactor)
		{
			double transition = (currentVel + desiredVel) / 2 * Math.Abs(desiredVel - currentVel) / maxAcc;
			double braking = desiredVel * Math.Abs(desiredVel) / (2 * maxAcc);
			return transition + braking * overdriveFactor;
		}
	}
}
