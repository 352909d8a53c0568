/*
 * Waits for one status datagram from the controller on a UDP port and decodes its header. Callers
 * set the address and port through a constructor or Initialize, bind with StartListener, and then
 * call StartWaiting, which starts a background thread blocking in Receive; WaitForMessage then
 * joins that thread, and StartAndWaitForMessage runs both steps. The worker stores the datagram
 * through the ResponseData setter, which parses FunctionID, StatusID, ErrorID and Message. The
 * LastError setter logs each non-empty error, and StopListener or Dispose closes the socket.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DraleLix.Common.EASComponents.Utils;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MMCUdpMessageListener : IDisposable
    {
        #region Constants
        // UDP messages
        public const byte MultiaxesStarted = 30; // 0x1e
        public const byte MultiaxesReboot = 31; // 0x1f
        public const byte MultiaxesLoaded = 32; // 0x20
        #endregion

        #region Fields
        /// <summary>
        /// Set by the worker just before it blocks in Receive, or when it fails, so StartWaiting
        /// can return once the worker is running.
        /// </summary>
        private readonly ManualResetEvent _startWorkerEvent;
        private UdpClient _udpClient;
        private Thread _udpWorker;
        private byte[] _responseData;
        /// <summary>
        /// Receive timeout in ms shared by the socket's ReceiveTimeout and the Join limit in
        /// WaitForMessage; it stays 0 until StartWaiting sets it.
        /// </summary>
        private int _timeout;
        private string _lastError;
        #endregion

        #region Properties
        public IPAddress HostAddress { get; protected set; }
        public IPAddress RemoteAddress { get; protected set; }
        public int Port { get; protected set; }
        /// <summary>
        /// Assigning a buffer goes through PrepareResponse, so every set also re-decodes the header
        /// fields.
        /// </summary>
        public byte[] ResponseData { get => _responseData; protected set => PrepareResponse(value); }
        public bool IsLittleEndian { get; set; }
        public UInt16 FunctionID { get; protected set; }
        public UInt16 StatusID { get; protected set; }
        public Int16 ErrorID { get; protected set; }
        public byte Message { get; protected set; }
        public bool IsMultiaxesStarted => Message == MultiaxesStarted;
        public bool IsMultiaxesReboot => Message == MultiaxesReboot;
        public bool IsMultiaxesLoaded => Message == MultiaxesLoaded;
        /// <summary>
        /// Assigning goes through DebugInfo, which stores the text and logs it when it is not
        /// empty.
        /// </summary>
        public string LastError { get => _lastError; protected set => DebugInfo(value); }
        #endregion

        #region Construction
        /// <summary>
        /// Takes the address, port and byte order from the connection handle.
        /// </summary>
        public MMCUdpMessageListener(int hndl) : this(MMCConnection.GetHostAddress(hndl), MMCConnection.GetUDPListenerPortNumber(hndl))
        {
            IsLittleEndian = MMCConnection.IsLittleEndianConnetion(hndl);
        }

        public MMCUdpMessageListener(IPAddress hostAddr, int port):this()
        {
            // IPAddress.Any as the remote end point accepts datagrams from any sender.
            RemoteAddress = IPAddress.Any;
            HostAddress = hostAddr;
            Port = port;
        }

        public MMCUdpMessageListener()
        {
            // Little-endian is assumed until a handle supplies the connection's byte order.
            IsLittleEndian = true;
            _responseData = null;
            _startWorkerEvent = new ManualResetEvent(false);
        }

        public void Dispose()
        {
            StopListener();
        }

        public void Initialize(int hndl)
        {
            RemoteAddress = IPAddress.Any;
            HostAddress = MMCConnection.GetHostAddress(hndl);
            Port = MMCConnection.GetUDPListenerPortNumber(hndl);
            IsLittleEndian = MMCConnection.IsLittleEndianConnetion(hndl);
            // Clears any start signal left from an earlier wait.
            _startWorkerEvent.Reset();
        }
        #endregion

        #region Private
        private void WaitForUdpMessageFunction()
        {
            try
            {
                var ep = new IPEndPoint(RemoteAddress, Port);
                // Signalling before Receive lets StartWaiting return without waiting for the
                // datagram itself.
                _startWorkerEvent.Set();
                // This blocks until a datagram arrives or the socket's ReceiveTimeout runs out.
                // That timeout is the value passed to StartWaiting.
                ResponseData = _udpClient.Receive(ref ep);
            }
            catch (Exception e)
            {
                // On a receive timeout or a closed socket, the error text is kept and a null
                // ResponseData marks the header invalid. The event is also set, so StartWaiting
                // does not hang.
                LastError = e.Message;
                ResponseData = null;
                _startWorkerEvent.Set();
            }
        }

        private void PrepareResponse(byte[] buffer)
        {
            _responseData = buffer;
            // Layout: bytes 0-1 FunctionID, 6-7 StatusID, 8-9 ErrorID, byte 10 the message code;
            // the 16-bit fields are swapped when IsLittleEndian is false. The header needs at
            // least 10 bytes and the message code an 11th.
            if (ResponseData != null && ResponseData.Length >= 10)
            {                   
                FunctionID = IsLittleEndian ? BitConverter.ToUInt16(ResponseData, 0) : SwappedParam.Swap(BitConverter.ToUInt16(ResponseData, 0));
                StatusID = IsLittleEndian ? BitConverter.ToUInt16(ResponseData, 6) : SwappedParam.Swap(BitConverter.ToUInt16(ResponseData, 6));
                ErrorID = IsLittleEndian ? BitConverter.ToInt16(ResponseData, 8) : SwappedParam.Swap(BitConverter.ToInt16(ResponseData, 8));
                // Message changes only when ErrorID is 0 and an 11th byte exists; otherwise it
                // keeps the value from the previous datagram.
                if (ErrorID == 0)
                {
                    if (ResponseData.Length > 10)
                    {
                        Message = ResponseData[10];
                        MMCDebugLogger.Debug($"UDP Message 0x{Message:X02}");
                    }
                    else
                    {
                        LastError = "Invalid Response Data";
                    }
                }
                else
                {
                    LastError = $"Maestro error {ErrorID}";
                }
            }
            else
            {
                // Missing or short data sets sentinels (ErrorID -1, Message 0), so all three Is*
                // properties read false.
                FunctionID = 0xffff;
                StatusID = 0xffff;
                ErrorID = -1;
                Message = 0x0;
                LastError = "Invalid UDP Message";
            }            
        }

        private void DebugInfo(string info)
        {
            _lastError = info;
            if (!string.IsNullOrEmpty(info))
            {
                MMCDebugLogger.Debug(info);
            }
        }
        #endregion

        #region Public
        public bool StartListener()
        {
            try
            {
                // ExclusiveAddressUse false lets other sockets share the port. The timeouts start
                // from _timeout, where 0 means no timeout, and StartWaiting later overrides the
                // receive timeout.
                _udpClient = new UdpClient {Client = {ExclusiveAddressUse = false, ReceiveTimeout = _timeout, SendTimeout = _timeout, SendBufferSize = 8 * 1024 } };
                _udpClient.Client.Bind(new IPEndPoint(HostAddress, Port));
                return true;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }

        public void StopListener()
        {
            try
            {
                _udpClient.Close();
            }
            catch (Exception e)
            {
                LastError = e.Message;
            }
        }

        public bool StartWaiting(int timeout)
        {
            // Requires a successful StartListener first; otherwise it reports failure without
            // starting a thread.
            if (_udpClient == null || _udpClient.Client == null || !_udpClient.Client.IsBound)
            {
                ResponseData = null;
                LastError = "UDP Socket is not bound";
                return false;
            }

            _timeout = timeout;
            _udpClient.Client.ReceiveTimeout = timeout;
            _startWorkerEvent.Reset();
            _udpWorker = new Thread(WaitForUdpMessageFunction) { Name = "Wait for UDP Message", IsBackground = true };            
            _udpWorker.Start();

            // WaitOne without a limit returns true once the worker signals, so true here means
            // only that the worker started, not that a datagram arrived.
            return _startWorkerEvent.WaitOne();
        }

        public bool WaitForMessage()
        {
            try
            {
                // Join returns true when the worker ended within _timeout ms, whether it received
                // a datagram or failed, so check ResponseData or ErrorID for the outcome. Calling
                // this before StartWaiting hits a null thread and returns false.
                var timedOut = _udpWorker.Join(_timeout);
                if (!timedOut) LastError = "Timeout parameter has elapsed";
                return timedOut;
            }
            catch (Exception e)
            {
                LastError = e.Message;
                return false;
            }
        }

        public bool StartAndWaitForMessage(int timeout)
        {
            var isSuccess = StartWaiting(timeout);
            if (isSuccess)
            {
                isSuccess = WaitForMessage();
            }
            return isSuccess;
        }
        #endregion
    }
}
