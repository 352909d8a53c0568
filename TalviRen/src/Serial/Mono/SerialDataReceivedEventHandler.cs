namespace TalviRen.Serial.Mono {
	/// <summary>
	/// Delegate referencing the events raised upon receiving a character
	/// from a <see cref="SerialPort"/>. This can be used to handle either
	/// the character received or the character non-received.
	/// Default: <see cref="SerialData.Chars"/>.
	/// </summary>
	public delegate void SerialDataReceivedEventHandler(object sender,
		SerialDataReceivedEventArgs e);
}
