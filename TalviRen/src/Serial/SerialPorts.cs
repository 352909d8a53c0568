namespace TalviRen
{
    /// <summary>
    /// The serial port of the communicators and the AMC session: System.IO.Ports.SerialPort (Mono
    /// implements it on /dev/tty*).
    /// </summary>
    public class PWSerialPort : System.IO.Ports.SerialPort
    {
        public PWSerialPort(string portName, int baudRate) : base(portName, baudRate) { }

        public PWSerialPort(string portName, int baudRate, System.IO.Ports.Parity parity, int dataBits, System.IO.Ports.StopBits stopBits)
            : base(portName, baudRate, parity, dataBits, stopBits) { }
    }

    /// <summary>
    /// The serial port of the AMC drive.
    /// </summary>
    public class SelvoNia : PWSerialPort
    {
        public SelvoNia(string portName, int baudRate) : base(portName, baudRate) { }
    }
}
