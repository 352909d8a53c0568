namespace TalviRen
{
	/// <summary>Bit tests and edits on the status words of the drives and boards.</summary>
	public static class BitfieldHelper
	{
		public static bool IsBitSet(int bitIndex, long value) => ((value >> bitIndex) & 1) != 0;

		public static void SetBit(int bitIndex, bool on, ref int value)
		{
			value = on ? value | (1 << bitIndex) : value & ~(1 << bitIndex);
		}

		/// <summary>Returns bits lowestBit..highestBit (both included) of value, shifted down to bit 0.</summary>
		public static int ExtractBits(long value, int lowestBit, int highestBit) => (int)((value >> lowestBit) & ((1L << (highestBit - lowestBit + 1)) - 1));
	}
}
