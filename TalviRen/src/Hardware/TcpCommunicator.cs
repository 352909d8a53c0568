/*
 * Carries bytes over a TCP socket behind ICommunicator. Open either connects to Host and Port, or
 * the socket comes already connected through the second constructor. Socket timeouts are turned
 * into TimeoutException. While a RollingFileWriter is attached, each read and write is recorded as
 * a UTC-stamped hex line. RtsEnable is only stored, and CtsHolding is always false.
 */
using System;
using System.Net.Sockets;
using TalviRen.Net;

namespace TalviRen.Hardware
{
    public class TcpCommunicator : ICommunicator, IDisposable
    {
        private Socket _sock;

        private bool disposedValue = false; // To detect redundant calls

        private RollingFileWriter _logWriter;

        public TcpCommunicator(string host, int port)
        {
            Host = host;
            Port = port;
        }

        /// <summary>
        /// Host and Port are left unset here, so an Open after Close would connect to null and 0.
        /// </summary>
        public TcpCommunicator(Socket socket)
        {
            _sock = socket;
        }

        /// <summary>
        /// Both options are applied only inside Open. Changing them afterwards does not affect the
        /// current socket.
        /// </summary>
        public bool DisableDelayedAck { get; set; } = false;
        public bool NoDelay { get; set; } = false;

        public string Host { get; set; }
        public int    Port { get; set; }

        /// <summary>
        /// This only checks that a socket reference exists. It stays true after the peer has
        /// disconnected.
        /// </summary>
        public bool IsOpen { get { return _sock != null; } }

        public int ReadTimeoutMsec
        {
            get { return _sock.ReceiveTimeout; }
            set { _sock.ReceiveTimeout = value; }
        }

        public int WriteTimeoutMsec
        {
            get { return _sock.SendTimeout; }
            set { _sock.SendTimeout = value; }
        }
        public int BytesToRead
        {
            get { return _sock.Available; }
        }

        /// <summary>
        /// The stored value has no effect on the socket.
        /// </summary>
        public bool RtsEnable { get; set; }

        public bool CtsHolding
        {
            get { return false; }
        }

        public System.Net.EndPoint RemoteEndPoint
        {
            get { return _sock?.RemoteEndPoint; }
        }

        /// <summary>
        /// Every read and write is written to the file as a line of hex bytes until StopLogging.
        /// </summary>
        public void StartLogging(RollingFileWriter writer)
        {
            _logWriter = writer;
        }

        public void StopLogging()
        {
            _logWriter = null;
        }

        private void Log(string direction, byte[] buffer, int offset, int length)
        {
            // Copying the writer into a local keeps a concurrent StopLogging from nulling it
            // between the check and the write.
            var writer = _logWriter;
            // Empty transfers are skipped. The line looks like "HH:mm:ss.fff RECV" followed by the
            // hex bytes.
            if (writer != null && length > 0)
                writer.WriteLine("{0:HH:mm:ss.fff} {1} {2}", DateTime.UtcNow, direction, StringUtil.ToHexString(new ArraySegment<byte>(buffer, offset, length)));
        }

        public void Open()
        {
            try {
                _sock = SocketUtils.OpenTcpSocket(Host, Port, 1000);

                // The delayed-ACK option works only on Windows and is quietly skipped elsewhere.
                if (DisableDelayedAck && Platform.IsWindows) {
                    SocketUtils.DisableDelayedAckWin32(_sock);
                }

                _sock.NoDelay = NoDelay;
            }
            catch {
                // Close drops a socket that was only partly set up, so IsOpen is false before the
                // exception is rethrown.
                Close();
                throw;
            }
        }

        public void Close()
        {
            if (_sock != null) {
                _sock.Close();
                _sock = null;
            }
        }

        public int Read(byte[] buffer, int offset, int length)
        {
            try {
                // Receive returns 0 once the peer has closed the connection. That 0 reaches the
                // caller, and nothing is logged.
                int n = _sock.Receive(buffer, offset, length, SocketFlags.None);
                Log("RECV", buffer, offset, n);
                return n;
            }
            catch(SocketException se) {
                // WouldBlock and TimedOut become TimeoutException, the same exception type the
                // serial communicators use. Any other socket error is rethrown unchanged.
                switch (se.SocketErrorCode) {
                    case SocketError.WouldBlock:
                    case SocketError.TimedOut:
                        throw new System.TimeoutException(se.Message, se);

                }
                throw;
            }
        }

        public void Write(byte[] buffer, int offset, int length)
        {
            _sock.Send(buffer, offset, length, SocketFlags.None);
            // Logging happens only after Send returns, so a failed send leaves no log line.
            Log("SEND", buffer, offset, length);
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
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
