/*
 * Provides static conversions between raw SOLVAVO message values and usable units. These cover
 * 16-bit signed temperatures in sixteenths of a degree Celsius, track rates versus ticks per
 * second scaled by 79.101, a fixed slew-speed table, and most-significant-first integer bytes.
 */
using System;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Convert various values stored in SOLVAVO messages to human readable formats.
    /// </summary>
    public class SolvavoConvert
    {

        public static double RawTemperatureToCelsius(int msb, int lsb)
        {
            // Example: msb 0xFF and lsb 0xF8 give 65528, which the next method reads as -8, that
            // is -0.5 °C.
            int rawTemp = msb * 256 + lsb;
            return RawTemperatureToCelsius(rawTemp);
        }

        public static double RawTemperatureToCelsius(int rawTemp)
        {
            // Bit 15 set marks a negative two's-complement value, so 65536 is subtracted.
            if ((rawTemp & 0x8000) != 0)
            {
                // Note: SOLVAVO doc points out how MSB holds the sign, and that MSB
                // is sent before LSB, but doesn't say how to convert to negative
                // if necessary.
                rawTemp -= 65536;
            }
            
            return ((double)rawTemp) / 16.0;
        }

        public static int CelsiusToRawTemperature(double celsius)
        {
            // The cast truncates toward zero, so -0.53 °C gives -8.48, then -8, which is stored as
            // 65528.
            int rawTemp = (int)(celsius * 16.0);
            if (rawTemp < 0)
                rawTemp += 65536;
            return rawTemp;
        }

        public static void CelsiusToRawTemperatureBytes(double celsius, out byte lsb, out byte msb)
        {
            int rawTemp = CelsiusToRawTemperature(celsius);
            // Example: 25.0 °C gives raw 400, so msb is 0x01 and lsb is 0x90.
            msb = (byte)(rawTemp >> 8);
            lsb = (byte)(rawTemp & 0xFF);
        }

        public static byte[] CelsiusToRawTemperatureBytes(double celsius, bool lsbFirst)
        {
            byte msb;
            byte lsb;
            CelsiusToRawTemperatureBytes(celsius, out lsb, out msb);
            if (lsbFirst)
                return new byte[] { lsb, msb };
            return new byte[] { msb, lsb };
        }

        public static double TrackRateToTicksPerSecond(double trackRate)
        {
            return trackRate / 79.101;
        }

        public static int TicksPerSecondToTrackRate(double ticksPerSecond)
        {
            double trackRate = ticksPerSecond * 79.101;
            // Rounds to the nearest integer, so 10 ticks per second gives 791.01 and then 791.
            int rounded = (int)Math.Round(trackRate);
            return rounded;
        }

        public static int SlewSpeedToTicksPerSecond(int slewSpeed)
        {
            switch (slewSpeed)
            {
                case 9:
                    return 69907;
                case 8:
                    return 46603;
                case 7:
                    return 23306;
                case 6:
                    return 12459;
                case 5:
                    return 3117;
                case 4:
                    return 1557;
                case 3:
                    return 779;
                case 2:
                    return 195;
                case 1:
                    return 96;
                case 0:
                    return 0;
            }
            // Speeds outside 0 to 9 give 0, the same as speed 0.
            return 0;
        }

        /// <summary>
        /// Outputs most significant byte first.
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="numBytes">How many bytes to output</param>
        public static byte[] ValueToBytes(int value, int numBytes)
        {
            byte[] bytes = new byte[numBytes];
            // Fills from the last index backwards, so higher bytes that do not fit are dropped:
            // 0x012345 with numBytes 2 gives {0x23, 0x45}.
            for(int i = numBytes - 1; i >= 0; i--)
            {
                bytes[i] = (byte)(value & 0xFF);
                value >>= 8;
            }
            return bytes;
        }
    }
}
