namespace TalviRen.Serial.Mono {
	/// <summary>
	/// Specifies number of stop bits used.  Intended for use in the
	/// <see cref="SerialPort"/> class.
	/// </summary>
	public enum StopBits {
		/// <summary>
		/// These values differ from the constants noted beside them, so map them explicitly rather
		/// than casting.
		/// </summary>
		None = 0x00,
		One = 0x01, //ONESTOPBIT  0
		Two = 0x02, //TWOSTOPBITS 2
		OnePointFive = 0x03 //ONE5STOPBITS 1
	}
}
