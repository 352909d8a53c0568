/*
 * Adapts a System.IO.Ports SerialPort to the abstract Port. The base value is passed to SerialPort
 * as the baud rate, and sends go out under a lock and raise DataTransmitted. Each serial
 * DataReceived event becomes one byte-array callback on Port.DataReceived.
 */
using System;
using System.IO.Ports;

namespace BeldaRix.Communication
{
    public class ComPort : Port
    {
        private SerialPort _port;
        private object SendLock = new object();

        public ComPort(String name, Int32 baudrate)
           : base(name, baudrate)
        {
            _port = new SerialPort(this.name, value);
            _port.DataReceived += _DataReceivedEvent;
        }

        ~ComPort()
        {
            CloseSafe();
        }

        public override void Open()
        {
            _port.Open();
            isOpen = true;
        }

        public override void Close()
        {
            _port.Close();
            isOpen = false;
        }

        public override void Send(Byte[] data)
        {
            lock (SendLock)
            {
                _port.Write(data, 0, data.Length);
                DataTransmitted?.Invoke(data);
            }
        }

        void _DataReceivedEvent(Object sender, SerialDataReceivedEventArgs e)
        {
            // Reads at most 1000 bytes per event and passes on an array trimmed to the count
            // actually read; an empty read raises nothing.
            Byte[] buf = new Byte[1000];
            int length = _port.Read(buf, 0, 1000);
            Byte[] data = new Byte[length];
            Array.Copy(buf, data, length);

            if (length != 0)
                DataReceived?.Invoke(data);
        }
    }
}
