using TalviRen.Maths;

namespace TalviRen.Hardware.CymeRa
{
	public class CymeRaConvert
	{
		/// <summary>
		/// One rate unit is 1953/65536 ticks per second, so a rate of 65536 gives 1953 ticks/s.
		/// </summary>
		public static double RateToTicksPerSecond(int rate)
		{
			return rate * 1953.0 / 65536.0;
		}

		public static int TicksPerSecondToRate(double ticksPerSec)
		{
			// Inverse of RateToTicksPerSecond, rounded to the nearest integer rate.
			return MathUtil.RoundInt((ticksPerSec / 1953.0) * 65536.0);
		}

		/// <summary>
		/// Converts the rate step to ticks/(sec^2), using Cymera formula.
		/// </summary>
		/// <param name="rampRate">The ramp rate.</param>
		/// <returns></returns>
		public static double RampingRateToTicksPerSecSqr(int rampRate)
		{

			// Equals rampRate * 1953 * 1953 / 65536, e.g. 65536 gives 3814209 ticks/s².
			return RateToTicksPerSecond(rampRate) * 1953.0;
		}


	}
}
