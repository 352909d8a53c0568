/*
 * Serial signals are declared as single-bit values that combine with bitwise OR, and CommStat
 * holds three 32-bit counters.
 */
namespace TalviRen.Serial.Mono {
	internal enum SerialSignal {
		None = 0x00000000,
		Cd = 0x00000001,
		Cts = 0x00000002,
		Dsr = 0x00000004,
		Dtr = 0x00000008,
		Rts = 0x00000010
	}

	/// <summary>
	/// Synchronize with SerialPort.cs
	/// </summary>
	internal struct CommStat {
		public uint flags;
		public uint BytesIn;
		public uint BytesOut;
	}
}
