/*
 * Decodes a 32-bit controller status word held in RawValue into flags and enum fields. Each
 * property re-extracts its bits from RawValue on every read, so nothing is cached and assigning
 * RawValue changes every result at once. Some bit positions, such as 5 and 19 to 23, have no
 * property.
 */
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Elmo
{
	public class ElmoStatusRegister
	{
		public int RawValue { get; set; }

		public ElmoStatusRegister(int rawValue)
		{
            RawValue = rawValue;
        }

		public ElmoAmplifierStatus AmplifierStatus => (ElmoAmplifierStatus)ExtractBits(0, 3);

		public bool MotorEnabled => ExtractBit(4);

		public bool FaultOccurred => ExtractBit(6);

		public bool IsHomeCaptureActive => ExtractBit(7);

		public ElmoProfilerMode CurrentProfilerMode => (ElmoProfilerMode)ExtractBits(8, 11);

		public bool IsUserProgramRunning => ExtractBit(12);

		public bool IsCurrentLimited => ExtractBit(13);

		public bool IsSafetyInput1OK => ExtractBit(14);

		public bool IsSafetyInput2OK => ExtractBit(15);

		public ElmoRecorderStatus RecorderStatus
		{
			get
			{
				int raw = ExtractBits(16, 17);
				return (ElmoRecorderStatus)raw;
			}
		}

		public bool TargetReached => ExtractBit(18);

		public bool HallAState => ExtractBit(24);

		public bool HallBState => ExtractBit(25);

		public bool HallCState => ExtractBit(26);

		public bool StoppedDueToSwitch => ExtractBit(28);

		public bool PtpBufferIsFull => ExtractBit(30);

		public bool StoError => ExtractBit(31);

		private int ExtractBits(int lowestBitZeroIndexed, int highestBitZeroIndexed)
		{
			return BitfieldHelper.ExtractBits(RawValue, lowestBitZeroIndexed, highestBitZeroIndexed);
		}

		/// <summary>
		/// BitfieldHelper.IsBitSet takes the bit position first and the value second, the reverse
		/// of the argument order that ExtractBits uses.
		/// </summary>
		private bool ExtractBit(byte bitPositionZeroIndexed)
		{
			return BitfieldHelper.IsBitSet(bitPositionZeroIndexed, RawValue);
		}
	}
}
