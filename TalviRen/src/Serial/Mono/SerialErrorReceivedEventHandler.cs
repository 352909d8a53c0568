namespace TalviRen.Serial.Mono {
	/// <summary>
	/// Delegate referencing the events raised upon receiving a character
	/// from a <see cref="SerialPort"/>. This can be used handle any
	/// character received from the port.
	/// </summary>
	public delegate void SerialErrorReceivedEventHandler(
		object sender, SerialErrorReceivedEventArgs e);
}
