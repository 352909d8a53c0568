namespace TalviRen.Serial.Mono {
	/// <summary>
	/// Specifies the types of errors that can occur on
	/// the <see cref="SerialPort"/>
	///
	/// Synchronize these values inside SerialPort.cs
	/// </summary>
	public enum SerialError {
		/// <summary>
		/// Each value is a single bit, so any new value must use an unused bit.
		/// </summary>
		RXOver = 1,
		Overrun = 2,
		RXParity = 4,
		Frame = 8,
		TXFull = 256
	}
}
