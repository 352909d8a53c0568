using System;
using TalviRen.Serial;

namespace TalviRen.Hardware 
{
    /// <summary>
    /// Same as the Mono serial communicator, but built on PWSerialPort.
    /// </summary>
    public class SerialCommunicator : ICommunicator, IDisposable
    {
        private PWSerialPort _port;

        private bool disposedValue = false; // To detect redundant calls

        public SerialCommunicator(string portName, int baudRate) 
        {
            PortName = portName;
            BaudRate = baudRate;
        }

        public string PortName { get; set; }
        public int BaudRate { get; set; }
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
                // A new port object is made on every Open, so PortName and BaudRate changes take
                // effect at the next Open.
                _port = new PWSerialPort(PortName, BaudRate);
                _port.Open();
            } catch {
                // On failure the half-made port is disposed and dropped, so IsOpen stays false and
                // the open error is what gets rethrown.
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
        /// The flag makes repeated Dispose calls do nothing.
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
