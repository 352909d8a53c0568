/*
 * Provides ICommunicator over PWSerialPort. If opening that fails on Unix, it opens the device
 * path as a plain FileStream instead. Every member then branches on _tty to pick the path. In file
 * mode, the serial features are emulated: BytesToRead asks the kernel through ioctl, reads poll
 * until data arrives or the timeout passes, and the RTS setting is echoed back as CTS. Write
 * timeouts are ignored in file mode. Apart from IsOpen and Close, members need a successful Open
 * first.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using TalviRen.Serial;

namespace TalviRen.Hardware 
{
    public class SerialCommunicator : ICommunicator, IDisposable
    {
        private PWSerialPort _port;
        // A pseudo-terminal (socat, a device stand-in) has no modem lines, and Mono's SerialPort
        // fails to open one ("Inappropriate ioctl for device"); it is then read and written as a file.
        private FileStream _tty;
        /// <summary>
        /// This is used only in file mode. A negative value makes Read wait without limit.
        /// </summary>
        private int _ttyReadTimeoutMsec = 500;
        // With no lines, CTS follows RTS at once, as on a bus that is always free.
        private bool _ttyRts;
        [DllImport("libc", SetLastError = true)]
        private static extern int ioctl(int fd, uint request, out int value);
        /// <summary>
        /// This is the ioctl request for the count of bytes waiting to be read; the kernel writes
        /// that count to the out parameter.
        /// </summary>
        private const uint FIONREAD = 0x541B;

        private bool disposedValue = false; // To detect redundant calls

        public SerialCommunicator(string portName, int baudRate) 
        {
            PortName = portName;
            BaudRate = baudRate;
        }

        public string PortName { get; set; }
        public int BaudRate { get; set; }
        /// <summary>
        /// In file mode, the existence of the stream alone counts as open.
        /// </summary>
        public bool IsOpen { get { return _tty != null || _port != null && _port.IsOpen; } }

        public int ReadTimeoutMsec 
        {
            get { return _tty != null ? _ttyReadTimeoutMsec : _port.ReadTimeout; }
            set { if (_tty != null) _ttyReadTimeoutMsec = value; else _port.ReadTimeout = value; }
        }

        public int WriteTimeoutMsec 
        {
            // File mode reports -1 and ignores the setter, so writes wait until the file write
            // returns.
            get { return _tty != null ? -1 : _port.WriteTimeout; }
            set { if (_tty == null) _port.WriteTimeout = value; }
        }

        public int BytesToRead 
        {
            get
            {
                if (_tty == null)
                    return _port.BytesToRead;
                // A nonzero ioctl result is turned into an IOException naming the port.
                if (ioctl((int)_tty.SafeFileHandle.DangerousGetHandle(), FIONREAD, out int n) != 0)
                    throw new IOException("FIONREAD failed on " + PortName);
                return n;
            }
        }

        public bool RtsEnable 
        {
            get { return _tty != null ? _ttyRts : _port.RtsEnable; }

            set { if (_tty != null) _ttyRts = value; else _port.RtsEnable = value; }
        }

        public bool CtsHolding
        {
            get { return _tty != null ? _ttyRts : _port.CtsHolding; }
        }

        public void Open() 
        {
            try {
                _port = new PWSerialPort(PortName, BaudRate);
                _port.Open();
            } catch {
                if (_port != null) {
                    try { _port.Dispose(); } catch { }
                    _port = null;
                }
                // Off Unix, the original exception propagates. On Unix it is dropped, and if the
                // file open also fails, the FileStream exception is the one seen. A buffer size of
                // 1 leaves the stream unbuffered, so the kernel's pending count matches what Read
                // can get.
                if (!Platform.IsUnix)
                    throw;
                _tty = new FileStream(PortName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
            }
        }

        public void Close() 
        {
            // This closes whichever path is active. A second call does nothing.
            _tty?.Dispose();
            _tty = null;
            if (_port != null) {
                _port.Close();
                _port = null;
            }
        }

        public int Read(byte[] buffer, int offset, int length) 
        {
            if (_tty == null)
                return _port.Read(buffer, offset, length);
            // This polls every millisecond. With the default 500 ms and a silent line, a
            // TimeoutException comes just after 500 ms.
            var sw = System.Diagnostics.Stopwatch.StartNew();
            while (BytesToRead == 0)
            {
                if (_ttyReadTimeoutMsec >= 0 && sw.ElapsedMilliseconds > _ttyReadTimeoutMsec)
                    throw new TimeoutException("No bytes from " + PortName);
                System.Threading.Thread.Sleep(1);
            }
            // It reads no more than what is already waiting, so the read does not block. For
            // example, with 3 bytes pending and a length of 10, it returns 3.
            return _tty.Read(buffer, offset, Math.Min(length, BytesToRead));
        }

        public void Write(byte[] buffer, int offset, int length) 
        {
            if (_tty != null)
            {
                _tty.Write(buffer, offset, length);
                // Flushing sends the bytes to the device right away.
                _tty.Flush();
            }
            else
                _port.Write(buffer, offset, length);
        }

        #region IDisposable Support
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
