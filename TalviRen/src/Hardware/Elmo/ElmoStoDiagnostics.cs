/*
 * Splits a raw safe-torque-off diagnostic word into named bit fields and can print them all. Each
 * property takes its bits from RawValue when read, so the fields always match the current raw
 * value.
 */
using TalviRen.Datastruct;
using System;
using System.Text;

namespace TalviRen.Hardware.Elmo
{
	public class ElmoStoDiagnostics
	{
		public int RawValue { get; set; }

		public ElmoStoDiagnostics(int rawValue)
		{
			this.RawValue = rawValue;
		}

		public int ElmoInternalUseBits0To4 => ExtractBits(0, 4);

		public int ErrorState => ExtractBits(5, 6);

		public int UnusedBit7 => ExtractBits(7, 7);

		public int ErrorCode => ExtractBits(8, 12);

		public int UnusedBits13To15 => ExtractBits(13, 15);

		public int ElmoInternalBits16To20 => ExtractBits(16, 20);

		public int UnusedBits21To31 => ExtractBits(21, 31);

        /// <summary>
        /// Builds one "name: value" line for each field, starting with RawValue. Because every line
        /// is written with AppendLine, the result ends with a line break.
        /// </summary>
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            Action<string, object> append = (string name, object value) => sb.AppendLine($"{name}: {value.ToString()}");
            append("RawValue", RawValue);
            append("ElmoInternalUseBits0To4", ElmoInternalUseBits0To4);
            append("ErrorState", ErrorState);
            append("UnusedBit7", UnusedBit7);
            append("ErrorCode", ErrorCode);
            append("UnusedBits13To15", UnusedBits13To15);
            append("ElmoInternalBits16To20", ElmoInternalBits16To20);
            append("UnusedBits21To31", UnusedBits21To31);
            return sb.ToString();
        }

        private int ExtractBits(int lowestBitZeroIndexed, int highestBitZeroIndexed)
		{
			return BitfieldHelper.ExtractBits(RawValue, lowestBitZeroIndexed, highestBitZeroIndexed);
		}

		private bool ExtractBit(byte bitPositionZeroIndexed)
		{
			return BitfieldHelper.IsBitSet(bitPositionZeroIndexed, RawValue);
		}
	}
}
