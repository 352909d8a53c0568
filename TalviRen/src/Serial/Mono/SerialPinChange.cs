namespace TalviRen.Serial.Mono {
	/// <summary>
	/// Synchronize these values inside SerialPort.cs
	/// </summary>
	public enum SerialPinChange {
		/// <summary>
		/// Each value is a single bit, so any new value must use an unused bit.
		/// </summary>
		CtsChanged = 8,
		DsrChanged = 16,
		CDChanged = 32,
		Break = 64,
		Ring = 256
	}
}
