/*
 * Exposes a Mono serial port through ICommunicator. The port object exists only between Open and
 * Close. Before Open or after Close, the timeouts, BytesToRead, RtsEnable, CtsHolding, Read and
 * Write all dereference a null port, and only IsOpen can be checked then. Dispose closes the port
 * once.
 */
using System;
using TalviRen.Serial.Mono;

namespace TalviRen.Hardware 
{
    public class MonoSerialCommunicator : ICommunicator, IDisposable
    {
        private SerialPort _port;

        private bool disposedValue = false; // To detect redundant calls

        public MonoSerialCommunicator(string portName, int baudRate) 
        {
            PortName = portName;
            BaudRate = baudRate;
        }

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        /// <summary>
        /// This is the only member that can be read while no port exists.
        /// </summary>
        public bool IsOpen { get { return _port != null && _port.IsOpen; } }

        public int ReadTimeoutMsec 
        {
            get { return _port.ReadTimeout; }
            set { _port.ReadTimeout = value; }
        }

        public int WriteTimeoutMsec 
        {
            get { return _port.WriteTimeout; }
            set { _port.WriteTimeout = value; }
        }

        public int BytesToRead 
        {
            get { return _port.BytesToRead; }
        }

        public bool RtsEnable 
        {
            get { return _port.RtsEnable; }

            set { _port.RtsEnable = value; }
        }

        public bool CtsHolding
        {
            get { return _port.CtsHolding; }
        }

        public void Open() 
        {
            try {
                _port = new SerialPort(PortName, BaudRate);
                _port.Open();
            } catch {
                if (_port != null) {
                    try { _port.Dispose(); } catch { }
                    _port = null;
                }
                throw;
            }
        }

        public void Close() 
        {
            if (_port != null) {
                // Clearing the field afterwards makes a second Close do nothing.
                _port.Close();
                _port = null;
            }
        }

        public int Read(byte[] buffer, int offset, int length) 
        {
            return _port.Read(buffer, offset, length);
        }

        public void Write(byte[] buffer, int offset, int length) 
        {
            _port.Write(buffer, offset, length);
        }

        #region IDisposable Support
        /// <summary>
        /// disposedValue makes sure Close runs at most once through Dispose.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                if (disposing) {
                    Close();
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose() 
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
