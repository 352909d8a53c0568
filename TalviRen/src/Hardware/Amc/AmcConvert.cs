/*
 * Converts between physical quantities and the raw integer units the drives use, grouped by
 * prefix. Each group has a ScaleFactor method. Its ToRaw method multiplies by that factor and
 * rounds, and its RawTo method divides by it, so each pair undoes the other up to rounding. All
 * methods are static and keep no state.
 */
using TalviRen.Maths;
using System;

namespace TalviRen.Hardware.Amc
{
	/// <summary>
	/// Converts between units such as time and amps, and raw units used by the drives.
	/// </summary>
	public class AmcConvert
	{
		/// <summary>
		/// With Ki = 4 and Ks = 2 this gives 131072 / 8 = 16384 raw units per count. Ki * Ks is a
		/// double, so the division is not integer division.
		/// </summary>
		public static double Ds1ScaleFactor(int Ki, double Ks)
		{
			return 65536 * 2 / (Ki * Ks);
		}

		public static int Ds1CountsToRaw(double counts, int Ki, int Ks)
		{
			return MathUtil.RoundInt(counts * Ds1ScaleFactor(Ki, Ks));
		}

		public static double Ds1RawToCounts(int raw, int Ki, int Ks)
		{
			return raw / Ds1ScaleFactor(Ki, Ks);
		}

		public static double Ds3ScaleFactor(double Ks)
		{
			return 4294967296.0 * 2 / Ks;
		}

		public static long Ds3CountsToRaw(double counts, double Ks)
		{
			// Math.Round rounds halfway values to the even neighbour by default, here and in the
			// other CountsToRaw methods.
			return (long)Math.Round(counts * Ds3ScaleFactor(Ks));
		}
		
		public static double Ds3RawToCounts(long raw, double Ks)
		{
			return raw / Ds3ScaleFactor(Ks);
		}

		public static double Da1ScaleFactor(double Ks)
		{
			return 4294967296.0 * 4 / (Ks * Ks);
		}

		public static double Da1RawToCounts(int raw, double Ks)
		{
			return raw / Da1ScaleFactor(Ks);
		}

		public static int Da1CountsToRaw(double countsPerSecSqr, double Ks)
		{
			return (int)Math.Round(countsPerSecSqr * Da1ScaleFactor(Ks));
		}

		public static double Da4ScaleFactor(double Ks)
		{
			return 65536 * 4 / (Ks * Ks);
		}

		public static double Da4RawToCounts(int raw, double Ks)
		{
			return raw / Da4ScaleFactor(Ks);
		}

		public static int Da4CountsToRaw(double countsPerSecSqr, double Ks)
		{
			return (int)Math.Round(countsPerSecSqr * Da4ScaleFactor(Ks));
		}

		/// <summary>
		/// The 4096.0 literal makes the whole expression double, so 65536 * 4096 does not overflow
		/// int.
		/// </summary>
		public static double Da5ScaleFactor(double Kds, double Ks)
		{
			return 65536 * 4096.0 / (Kds * Ks);
		}

		public static double Da5RawToCounts(uint raw, double Kds, double Ks)
		{
			return raw / Da5ScaleFactor(Kds, Ks);
		}

		public static uint Da5CountsToRaw(double countsPerSecSqr, double Kds, double Ks)
		{
			return (uint)Math.Round(countsPerSecSqr * Da5ScaleFactor(Kds, Ks));
		}

		public static double Dc1ScaleFactor(double Kp)
		{
			// This reduces to 8192 / Kp. With Kp = 2, 1.5 A becomes 4096 * 1.5 = 6144 raw, and raw
			// 6144 turns back into 1.5 A.
			return 65536 / 8.0 / Kp;
		}

		public static double Dc1RawToAmps(int raw, double Kp)
		{
			return raw / Dc1ScaleFactor(Kp);
		}

		public static short Dc1AmpsToRaw(double amps, double Kp)
		{
			return (short)Math.Round(amps * Dc1ScaleFactor(Kp));
		}
	}
}
