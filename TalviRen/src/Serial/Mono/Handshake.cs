namespace TalviRen.Serial.Mono {
	/// <summary>
	/// Specifies the control protocol used in establishing a serial port
	/// connection.
	/// </summary>
	public enum Handshake {
		/// <summary>
		/// RequestToSendXOnXOff is 3, which equals XOnXOff (1) OR RequestToSend (2).
		/// </summary>
		None = 0x00,
		XOnXOff = 0x01,
		RequestToSend = 0x02,
		RequestToSendXOnXOff = 0x03
	}
}
