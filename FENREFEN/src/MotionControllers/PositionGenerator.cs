/*
 * Models an axis that moves at a constant rate from a reference time and position, optionally
 * limited to a window of seconds around that time. A negative window means there is no limit.
 */
using TalviRen.Astro;
using Angle = TalviRen.Maths.Angle;
using System;

namespace FENREFEN.MotionControllers
{
	class PositionGenerator
	{
		public DateTime ReferenceTimeUtc;
		public Angle AxisPosAtReferenceTime;
		public Angle AxisRatePerSec;
		public double MaxSecondsFromReferenceTime;

		public PositionGenerator(DateTime utc, Angle posAtReferenceTime, Angle ratePerSec, double maxSeconds = -1)
		{
			ReferenceTimeUtc = utc;
			AxisPosAtReferenceTime = posAtReferenceTime;
			AxisRatePerSec = ratePerSec;
			MaxSecondsFromReferenceTime = maxSeconds;
		}

		public bool IsWithinTimeWindow
		{
			get
			{
				if (MaxSecondsFromReferenceTime < 0)
					return true;
				return Math.Abs((DateTime.UtcNow - ReferenceTimeUtc).TotalSeconds) < MaxSecondsFromReferenceTime;
			}
		}

		/// <summary>
		/// Position is the reference position plus the rate times the elapsed seconds, and within a
		/// window the elapsed time is clamped and the velocity is reported as zero. For example,
		/// with a rate of 1°/s and a window of 10, a query 15 s late gives the reference position +
		/// 10° and zero velocity.
		/// </summary>
		public void PosVelAtUtcTime(DateTime utc, out Angle pos, out Angle vel)
		{
			var deltaSecs = (utc - ReferenceTimeUtc).TotalSeconds;
			vel = AxisRatePerSec;

			if (MaxSecondsFromReferenceTime >= 0)
			{
				if (deltaSecs < -MaxSecondsFromReferenceTime)
				{
					deltaSecs = -MaxSecondsFromReferenceTime;
					vel = Angle.Zero;
				}
				if (deltaSecs > MaxSecondsFromReferenceTime)
				{
					deltaSecs = MaxSecondsFromReferenceTime;
					vel = Angle.Zero;
				}
			}
			pos = AxisPosAtReferenceTime + AxisRatePerSec * deltaSecs;

		}

	}
}
