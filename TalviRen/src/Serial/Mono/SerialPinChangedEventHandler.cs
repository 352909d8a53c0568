namespace TalviRen.Serial.Mono {
	/// <summary>
	/// Delegate using the events raised upon receiving a character from
	/// a <see cref="SerialPort"/>. This can be used to handle pin state
	/// changes.
	/// </summary>
	public delegate void SerialPinChangedEventHandler(object sender,
		SerialPinChangedEventArgs e);
}
