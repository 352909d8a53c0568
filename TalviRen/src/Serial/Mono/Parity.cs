namespace TalviRen.Serial.Mono {
	/// <summary>
	/// Specifies the usage of the Parity Bit.
	/// Intended for use in the <see cref="SerialPort"/> class.
	/// </summary>
	public enum Parity {
		/// <summary>
		/// None is 0, so it is this enum's default value.
		/// </summary>
		None = 0x00,
		Odd = 0x01,
		Even = 0x02,
		Mark = 0x03,
		Space = 0x04
	}
}
