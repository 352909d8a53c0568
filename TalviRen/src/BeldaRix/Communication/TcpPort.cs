/*
 * Implements Port over a TcpClient. Open connects within 2 s and starts a chain of asynchronous
 * reads into one 1024-byte buffer; each completion copies out its bytes and raises DataReceived.
 * Send writes to the same stream under a lock. Close, a read failure or a remote close ends the
 * chain.
 */
using System;
using System.Net.Sockets;

namespace BeldaRix.Communication
{
    public class TcpPort : Port
    {
        private TcpClient _tcpClient;
        private object SendLock = new Object();
        private const Int32 _RX_BUFFER_LENGTH = 1024;
        private Byte[] _rxBuffer = new Byte[_RX_BUFFER_LENGTH];

        public TcpPort(String hostname, Int32 portNum)
           : base(hostname, portNum)
        {
        }

        ~TcpPort()
        {
            if (_tcpClient != null)
                CloseSafe();
        }

        public override void Open()
        {
            // Opening a port that is already open does nothing. A timeout or failed connect throws
            // and leaves isOpen false.
            if (!isOpen)
            {
                _tcpClient = new TcpClient();

                // The wait handle signals on failure as well as success, so Connected is checked
                // after WaitOne returns.
                IAsyncResult result = _tcpClient.BeginConnect(name, value, null, null);
                var success = result.AsyncWaitHandle;

                if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(2), false))
                {

                    isOpen = false;
                    throw new Exception("Failed to connect to TCP port.");

                }

                if ( _tcpClient.Connected)
                {
                    _tcpClient.GetStream().BeginRead(_rxBuffer, 0, _RX_BUFFER_LENGTH, new AsyncCallback(_RxDataAvailable), _tcpClient);
                    isOpen = true;
                } else
                    throw new Exception("Failed to connect to TCP port.");

            }
        }

        public override void Close()
        {
            if (isOpen)
            {
                _tcpClient.Close();
                isOpen = false;
            }
        }

        /// <summary>
        /// The lock keeps concurrent frames from interleaving and keeps DataTransmitted calls in
        /// write order.
        /// </summary>
        public override void Send(Byte[] data)
        {
            lock (SendLock)
            {
                _tcpClient.GetStream().Write(data, 0, data.Length);
                DataTransmitted?.Invoke(data);
            }
        }

        /// <summary>
        /// Re-arms the next read before raising DataReceived. _rxBuffer is not copied again until
        /// this callback runs on the next completion. A read error or remote close closes the port.
        /// </summary>
        private void _RxDataAvailable(IAsyncResult ar)
        {
            try
            {
                Int32 bytesRead = _tcpClient.GetStream().EndRead(ar);
                // A 0-byte read means the remote side closed the connection.
                if (bytesRead == 0)
                {
                    Close();
                    return;
                }
                Byte[] data = new Byte[bytesRead];
                Array.Copy(_rxBuffer, data, bytesRead);
                _tcpClient.GetStream().BeginRead(_rxBuffer, 0, _RX_BUFFER_LENGTH, new AsyncCallback(_RxDataAvailable), this);

                // Handler exceptions are swallowed here so they don't reach the outer catch, which
                // would close the connection.
                try
                {
                    DataReceived?.Invoke(data);
                }
                catch { }
            }
            catch
            {
                Close();
            }
        }
    }
}
