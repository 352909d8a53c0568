namespace TalviRen.Serial.Mono {
	/// <summary>
	/// Specifies the type of character that was received on the
	/// <see cref="SerialPort"/>.
	/// </summary>
	public enum SerialData {
		/// <summary>
		/// There is no zero member, so default(SerialData) matches no named value.
		/// </summary>
		Chars = 0x01, //Retrieves any character 
		Eof = 0x02 //Retrieves an End of File character
	}
}
