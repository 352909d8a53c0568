/*
 * Wraps System.IO.Ports.SerialPort behind a class that uses this namespace's Parity, StopBits and
 * event types. Parity and stop bits are converted by plain enum casts, which carry the underlying
 * number across, so each local member must have the same value as its System.IO.Ports counterpart.
 * Each event of the inner port is raised again with this wrapper as the sender and its event type
 * cast to the local enum. The remaining members pass straight through to the inner port.
 */
using System;

namespace TalviRen.Serial.Mono
{
    /// <summary>
    /// Serial port with the enums and events of this namespace, over System.IO.Ports.SerialPort.
    /// </summary>
    public class SerialPort : IDisposable
    {
        private readonly System.IO.Ports.SerialPort _port;

        /// <summary>
        /// Uses no parity, 8 data bits and one stop bit.
        /// </summary>
        public SerialPort(string portName, int baudRate)
            : this(portName, baudRate, Parity.None, 8, StopBits.One) { }

        public SerialPort(string portName, int baudRate, Parity parity, int dataBits, StopBits stopBits)
        {
            _port = new System.IO.Ports.SerialPort(portName, baudRate, (System.IO.Ports.Parity)parity, dataBits, (System.IO.Ports.StopBits)stopBits);
            // These forwarding handlers are attached once, here. The ?. means an event that has no
            // subscriber is simply dropped, and the sender is replaced by this so that subscribers
            // see the wrapper rather than the inner port.
            _port.PinChanged += (s, e) => PinChanged?.Invoke(this, new SerialPinChangedEventArgs((SerialPinChange)e.EventType));
            _port.DataReceived += (s, e) => DataReceived?.Invoke(this, new SerialDataReceivedEventArgs((SerialData)e.EventType));
            _port.ErrorReceived += (s, e) => ErrorReceived?.Invoke(this, new SerialErrorReceivedEventArgs((SerialError)e.EventType));
        }

        public event SerialPinChangedEventHandler PinChanged;
        public event SerialDataReceivedEventHandler DataReceived;
        public event SerialErrorReceivedEventHandler ErrorReceived;

        public bool IsOpen => _port.IsOpen;
        public int BytesToRead => _port.BytesToRead;
        public bool CtsHolding => _port.CtsHolding;
        public int ReadTimeout { get => _port.ReadTimeout; set => _port.ReadTimeout = value; }
        public int WriteTimeout { get => _port.WriteTimeout; set => _port.WriteTimeout = value; }
        public bool RtsEnable { get => _port.RtsEnable; set => _port.RtsEnable = value; }

        public void Open() => _port.Open();
        public void Close() => _port.Close();
        /// <summary>
        /// Returns the number of bytes actually read, which can be fewer than count. It waits up to
        /// ReadTimeout when no data is available.
        /// </summary>
        public int Read(byte[] buffer, int offset, int count) => _port.Read(buffer, offset, count);
        public void Write(byte[] buffer, int offset, int count) => _port.Write(buffer, offset, count);
        public void Dispose() => _port.Dispose();
    }

    public class SerialPinChangedEventArgs : EventArgs
    {
        public SerialPinChangedEventArgs(SerialPinChange eventType) { EventType = eventType; }
        public SerialPinChange EventType { get; }
    }

    public class SerialDataReceivedEventArgs : EventArgs
    {
        public SerialDataReceivedEventArgs(SerialData eventType) { EventType = eventType; }
        public SerialData EventType { get; }
    }

    public class SerialErrorReceivedEventArgs : EventArgs
    {
        public SerialErrorReceivedEventArgs(SerialError eventType) { EventType = eventType; }
        public SerialError EventType { get; }
    }
}
