/*
 * Converts raw 16-bit two's-complement temperatures, counted in sixteenths of a degree Celsius, to
 * and from degrees, and scales track rates by a fixed factor.
 */
using System.IO.Ports;

namespace TalviRen.Solvavo
{
	public class SolvavoConvert
	{
		public static double RawTemperatureToCelsius(int msb, int lsb)
		{
			return RawTemperatureToCelsius((msb * 256) + lsb);
		}

		public static double RawTemperatureToCelsius(int rawTemp)
		{
			// Handle negative numbers by sign extending from 16 bits
			if ((rawTemp & 0x8000) != 0)
				rawTemp -= 0x10000;
			// For example, msb 0xFF and lsb 0xF0 give 0xFFF0, which becomes -16, or -1.0 degrees.
			return rawTemp / 16.0;
		}

		public static int CelsiusToRawTemperature(double celsius)
		{
			// The cast truncates toward zero, so -0.03 degrees becomes 0 rather than -1.
			var rawTemp = (int)(celsius * 16);

			if (rawTemp < 0)
				rawTemp += 0x10000;

			return rawTemp;
		}

		public static void CelsiusToRawTemperatureBytes(double celsius, out byte lsb, out byte msb)
		{
			var rawTemperature = CelsiusToRawTemperature(celsius);

			msb = (byte)(rawTemperature >> 8);
			lsb = (byte)(rawTemperature & 0xff);
		}

		public static double TrackRateToTicksPerSecond(double trackRate)
		{
			return trackRate / 79.101;
		}
		public static double TicksPerSecondsToTrackRate(double ticksPerSecond)
		{
			return ticksPerSecond * 79.101;
		}
	}
}
