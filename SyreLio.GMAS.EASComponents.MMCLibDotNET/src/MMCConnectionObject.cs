/*
 * Manages one TCP command link to a motion controller, plus a UDP listener that receives the
 * controller's event datagrams. OpenConnection must run first. It binds and connects the TCP
 * socket, then starts a background event worker and a dedicated listener thread. OpenUDPChannel
 * then tells the controller the host address, callback port and event mask. Commands go through
 * SendMessage, SendMessageFileTransfer or SendSyncMessage, which hold SendSyncObj while one
 * request is written and one reply is read into the shared receive buffer for the output parameter
 * to parse. The listener routes each datagram to firmware-download handling or event decoding, and
 * each decoder reads fields in the connection's byte order before calling the registered callback.
 * CloseConnection stops both threads, closes the socket and empties the callback events.
 */
using System;
using System.Net;
using DraleLix.Common.EASComponents.Utils;
using System.Threading;
using System.Diagnostics;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System.Net.Sockets;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Timer = System.Timers.Timer;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// The sockets, flags, buffers and callback events are protected fields, so derived connection
    /// types can reach them directly. Callbacks are set through the Register methods near the end
    /// and fired from the listener thread, the event worker or thread-pool items.
    /// </summary>
    public class MMCConnectionObject : IMMCConnection, IEndianness
    {
        /// <summary>
        /// Shared by every instance. It is read and incremented only inside the ConnectionID getter
        /// under the lock on MMCConnection.Connections, so two objects asking through that getter
        /// never receive the same number.
        /// </summary>
        private static int _lastConnectionId = 1;
        #region Data members
        /// <summary>
        /// Set by OpenConnection once the connect call returns without an exception. It is the
        /// SendTo target and the address written into the command log, and it stays null before
        /// that, which SetLastCommandLog checks for.
        /// </summary>
        protected IPEndPoint _destination;

        protected bool _warningsOn;

        /// <summary>
        /// The three transfer flags are combined by UpDownInProcess. FWInProcess also switches the
        /// UDP listener to parse every datagram as a bootloader message.
        /// </summary>
        protected bool _fwInProcess;
        protected bool _dlResFileInProcess;
        protected bool _uploadUserFileInProcess;

        /// <summary>
        /// Chooses whether IsSocketConnected uses the polling helper in MMCConnectionStatics or
        /// only the socket's Connected state before each send, and again when deciding whether to
        /// fire the communication-failure callback.
        /// </summary>
        protected bool _pollBeforeSend;
        /// <summary>
        /// Copied into the TCP socket's send and receive timeouts by SetSockOpt, in milliseconds.
        /// Changing it later does not touch an existing socket; SetSendReceiveTimeoutForSocket does
        /// that.
        /// </summary>
        protected int _socketSendReceiveTimeout;
        protected int _socketSendReceiveSystemTimeout;

        protected int _tcpPort;
        protected IPAddress _destinationAddress;
        protected IPAddress _hostAddress;
        /// <summary>
        /// Sent to the controller by OpenUDPChannel. Locally, a value of 0 suppresses the
        /// async-reply, global async-reply, FB notification and policy-ended callbacks.
        /// </summary>
        protected uint _eventMask;

        /// <summary>
        /// The single receive buffer used by ReceiveData and both DataIn overloads. The send
        /// methods hold SendSyncObj from receive to parse, so one reply is decoded before the next
        /// receive can overwrite it.
        /// </summary>
        protected byte[] _data;

        /// <summary>
        /// Holds the lazily assigned connection ID, with 0 meaning not yet assigned. Firmware event
        /// handling passes _hc itself to the downloader rather than reading ConnectionID.
        /// </summary>
        protected int _hc;

        /// <summary>
        /// The handle that AsyncReplyEventProcess sets after running the single-axis callbacks.
        /// SendSyncMessage points it at the axis handle for one call and resets it to null
        /// afterwards.
        /// </summary>
        protected ManualResetEvent _wh;
        /// <summary>
        /// The TCP command socket, created by SetSockOpt from the constructor. This class does not
        /// call SetSockOpt anywhere else, so it does not replace a socket once it has been closed.
        /// </summary>
        protected DisposableSocket _sc;
        /// <summary>
        /// Wraps the bound UDP socket. Both DestroyUDPListener and the listener thread itself close
        /// it.
        /// </summary>
        protected UdpClient _uc;

        /// <summary>
        /// Starts as the first port the bind loop tries. OpenConnection overwrites it with the port
        /// that actually bound.
        /// </summary>
        protected int _udpLitenerPort;

        /// <summary>
        /// Serializes whole request/reply exchanges on the TCP socket and guards the socket timeout
        /// getters and setters.
        /// </summary>
        protected object _sendSyncObj;

        /// <summary>
        /// Decides how every multi-byte event field is read. Little-endian connections take
        /// BitConverter's value as is, and all others pass it through SwappedParam.Swap.
        /// </summary>
        protected Endianness _endianness;

        /// <summary>
        /// Becomes true only after the controller accepts OpenUDPChannel. It is cleared by a
        /// successful CloseUDPChannel and always by the static CloseUDPChannel overload.
        /// </summary>
        private bool _isUDPChannelOpened;

        /// <summary>
        /// Zero is used both as the linger time and as the Close timeout, so closing never waits.
        /// </summary>
        public const int CloseSocketTimeout = 0; // turn lincer feature off
        #endregion
        #region Properties

        public bool FWInProcess
        {
            get { return _fwInProcess; }
            set { _fwInProcess = value; }
        }

        public bool DlResFileInProcess
        {
            get { return _dlResFileInProcess; }
            set { _dlResFileInProcess = value; }
        }

        public bool UploadUserFileInProcess
        {
            get { return _uploadUserFileInProcess; }
            set
            {
                _uploadUserFileInProcess = value;
                MMCDebugLogger.Debug(("User File Uploading " + ((value) ? "is in process" : "is not in process")));
            }
        }

        public bool UpDownInProcess
        {
            get
            {
                // True while any one of firmware download, resource file download or user file
                // upload is in process.
                if (!FWInProcess && !DlResFileInProcess)
                {
                    return UploadUserFileInProcess;
                }

                return true;
            }
        }

        public int TcpPort
        {
            get { return _tcpPort; }
            set { _tcpPort = value; }
        }

        /// <summary>
        /// Before OpenConnection this is the first UDP port to try. Afterwards it is the bound port
        /// that OpenUDPChannel reports to the controller.
        /// </summary>
        public Int32 CbUdpPort
        {
            get { return _udpLitenerPort; }
            set { _udpLitenerPort = value; }
        }

        public IPAddress DestinationAddress
        {
            get { return _destinationAddress; }
            set { _destinationAddress = value; }
        }

        public IPAddress HostAddress
        {
            get { return _hostAddress; }
            set { _hostAddress = value; }
        }

        public UInt32 EventMask
        {
            get { return _eventMask; }
            set { _eventMask = value; }
        }

        public bool PollBeforeSend { get => _pollBeforeSend; set => _pollBeforeSend = value; }
        public Int32 SendReceiveTimeout { get => _socketSendReceiveTimeout; set => _socketSendReceiveTimeout = value; }
        public Int32 SendReceiveSystemTimeout { get => _socketSendReceiveSystemTimeout; set => _socketSendReceiveSystemTimeout = value; }
        /// <summary>
        /// Idle sleep in milliseconds between polls of the empty event queue in EventDoWork. The
        /// constructor sets it to 10.
        /// </summary>
        public Int32 EventWorkerTimeout { get => _eventWorkerTimeout; set => _eventWorkerTimeout = value; }

        /// <summary>
        /// Virtual so derived connections can supply their own ID. OpenUDPChannel passes this value
        /// to the static MMCConnection.SendMessage, and every exception raised here carries it.
        /// </summary>
        public virtual int ConnectionID
        {
            get
            {
                lock (MMCConnection.Connections)
                {
                    // The ID is assigned on first read, under the lock on
                    // MMCConnection.Connections, from a counter shared by all connections that
                    // starts at 1. A value of 0 means not yet assigned.
                    if (_hc == 0)
                    {
                        _hc = _lastConnectionId++;
                    }

                    return _hc;
                }
            }

        }

        /// <summary>
        /// Affects both directions. SetDataEndianness copies it into outgoing swap-aware
        /// parameters, and every event decoder reads it when parsing datagrams.
        /// </summary>
        public Endianness Endianness
        {
            get { return _endianness; }
            set { _endianness = value; }
        }

        /// <summary>
        /// The decoders test IsLittleEndian only. Any value other than LittleEndian, including
        /// BigEndian, leads to swapped reads.
        /// </summary>
        public bool IsBigEndian => _endianness == Endianness.BigEndian;

        public bool IsLittleEndian => _endianness == Endianness.LittleEndian;

        public string LastTftpError
        {
            get { return _lastTftpError; }
            set { _lastTftpError = value; }
        }

        public IDCommands LastErrorCommand
        {
            get { return _lastErrorCommand; }
            set { _lastErrorCommand = value; }
        }

        public MMCErrors LastError
        {
            get { return _lastError; }
            set { _lastError = value; }
        }

        public LibraryErrors LastLibraryError
        {
            get { return _lastLibraryError; }
            set { _lastLibraryError = value; }
        }

        public ushort LastStatus
        {
            get { return _lastStatus; }
            set { _lastStatus = value; }
        }

        public bool WarningsOn
        {
            get { return _warningsOn; }
            set { _warningsOn = value; }
        }

        /// <summary>
        /// SendSyncMessage assigns the axis's handle here for the duration of one call and sets it
        /// back to null on every exit path after registration.
        /// </summary>
        public ManualResetEvent WaitHandle
        {
            get { return _wh; }
            set { _wh = value; }
        }

        /// <summary>
        /// Lock object shared by all three send paths, the socket timeout accessors and the static
        /// CloseUDPChannel. Code outside the class can therefore serialize with an in-progress send
        /// by locking it too.
        /// </summary>
        public object SendSyncObj {
            get { return _sendSyncObj; }
            protected set { _sendSyncObj = value; }
        }

        public bool IsUDPChannelOpened => _isUDPChannelOpened;
        #endregion
        #region Events
        /// <summary>
        /// Each callback is kept in a protected event field. Most are replaced by plain assignment
        /// in the Register methods; _cb and _sa_sync_cb accumulate handlers.
        /// </summary>
        protected event cbFunc _cb;
        protected event GlobalAsyncReplayCallback _glb_async_replay_cb;
        protected event CommunicationFailEvent _com_fail_cb;
        protected event SingleAxisCBFunc _sa_sync_cb;
        protected event MotionEndEvent _me_cb;
        protected event HomingEndEvent _he_cb;
        protected event HBeatEventCallback _hb_cb;
        protected event PdoRcvEventCallback _pdr_cb;
        protected event EmergencyEventCallback _emr_cb;
        protected event TouchProbeEndCallback _tpe_cb;
        protected event ModbusWriteCallback _mdbw_cb;
        protected event ErrorStateEventCallback _es_cb;
        protected event UserProgramEventCallback _us_cb;
        protected event TableUnderflowEventCallback _uf_cb;
        protected event PolicyEndedCallback _policyEnded_cb;
        protected event UDPCallbackDataError _callbackData_err;
        protected event FBNotificationEventCallback _fbNotification_cb;
        protected event StopOnLimitEventCallback _stopOnLimit_cb;
       // /*add NodeConnected Supporting */	
        protected event NodeConnectedEventCallback _nodeConnected_cb;
        protected event NodeInitFinishedEventCallback _nodeInitFinishedLimit_cb;
        #endregion

        protected ushort _lastStatus;
        protected LibraryErrors _lastLibraryError;
        protected MMCErrors _lastError;
        protected IDCommands _lastErrorCommand;

        protected string _lastTftpError;

        /// <summary>
        /// Guards _lastCmdLog, which the send paths write after a parsed reply and
        /// GetLastCommandLog reads, and optionally clears, from any thread.
        /// </summary>
        protected readonly Object _lastCmdLogSync = new object();
        protected string _lastCmdLog;

        /// <summary>
        /// The UDP listener thread. It is marked as a background thread, so it does not keep the
        /// process alive on exit.
        /// </summary>
        protected Thread _bw;
        //Data Members
        private BackgroundWorker _eventWorker;
        /// <summary>
        /// A new queue is created each time the listener starts. Enqueue and Dequeue both lock on
        /// the queue object.
        /// </summary>
        private Queue<Action> _eventQueue;
        /// <summary>
        /// _udpListenerStop ends the listener loop and GetEventData's receive, and _eventWorkerStop
        /// ends the worker loop. _isEventWorkerRunning is reset while the worker loop runs and set
        /// once it exits, so waiting on it waits for the worker to stop.
        /// </summary>
        protected ManualResetEvent _udpListenerStop;
        private ManualResetEvent _eventWorkerStop;
        private ManualResetEvent _isEventWorkerRunning;
        private Int32 _eventWorkerTimeout;

        /// <summary>
        /// Every constructor funnels through here, so each object gets a fresh TCP socket,
        /// unsignalled stop events and its own lock object. Endianness keeps the enum's default
        /// unless an address-taking constructor sets it.
        /// </summary>
        protected MMCConnectionObject(bool poolBeforeSend, Int32 sendReceiveTimeout, Int32 sendReceiveSystemTimeout)
        {
            // A reply is received into this 1500-byte buffer, so only the first 1500 bytes of a
            // TCP read reach DataIn.
            _data = new byte[1500];
            _warningsOn = true;
            _isUDPChannelOpened = false;
            _udpListenerStop = new ManualResetEvent(false);
            _eventWorkerStop = new ManualResetEvent(false);
            _isEventWorkerRunning = new ManualResetEvent(false);
            SendSyncObj = new object();
            FWInProcess = false;
            DlResFileInProcess = false;
            UploadUserFileInProcess = false;
            PollBeforeSend = poolBeforeSend;
            SendReceiveTimeout = sendReceiveTimeout;
            SendReceiveSystemTimeout = sendReceiveSystemTimeout;
            EventWorkerTimeout = 10;
            // Must run after SendReceiveTimeout is assigned, because SetSockOpt copies that value
            // into the new socket's send and receive timeouts.
            SetSockOpt();
        }

        /// <summary>
        /// Defaults to polling before send, a 3000 ms socket timeout and a 15000 ms system timeout.
        /// No addresses are set, so DestinationAddress, HostAddress, TcpPort and CbUdpPort must be
        /// assigned before OpenConnection.
        /// </summary>
        protected MMCConnectionObject() : this(true,3000, 15000)
        {
        }

       
        /// <summary>
        /// Stores the controller endpoint, the local host address and the first callback port to
        /// try. No network activity happens until OpenConnection.
        /// </summary>
        internal MMCConnectionObject(IPAddress destAddr, Int32 destPort, IPAddress hostAddr, Int32 hostPort, bool poolBeforeSend = true, Int32 sendReceiveTimeout = 3000, Int32 sendReceiveSystemTimeout = 15000): this(poolBeforeSend, sendReceiveTimeout, sendReceiveSystemTimeout)
        {
            // Connections created with addresses default to big-endian.
            Endianness = Endianness.BigEndian;

            DestinationAddress = destAddr;
            TcpPort = destPort;
            HostAddress = hostAddr;
            CbUdpPort = hostPort;
        }

        /// <summary>
        /// Adds the event mask that OpenUDPChannel sends. The other address constructor leaves
        /// EventMask at 0, which suppresses the mask-checked callbacks.
        /// </summary>
        internal MMCConnectionObject(IPAddress destAddr, Int32 destPort, IPAddress hostAddr, Int32 hostPort, UInt32 eventMask, bool poolBeforeSend = true, Int32 sendReceiveTimeout = 3000, Int32 sendReceiveSystemTimeout = 15000):this(destAddr, destPort, hostAddr, hostPort, poolBeforeSend, sendReceiveTimeout, sendReceiveSystemTimeout)
        {
            EventMask = eventMask;
        }

        /// <summary>
        /// With usePoll the answer comes from MMCConnectionStatics.IsSocketConnected. Otherwise it
        /// is the socket's last recorded Connected state, which does not probe the network. A
        /// missing or disposed socket reads as not connected.
        /// </summary>
        public bool IsSocketConnected(bool usePoll)
        {
            if (usePoll)
            {
                return MMCConnectionStatics.IsSocketConnected(_sc);
            }
            else if (_sc != null && !_sc.IsDisposed)
            {
                return _sc.Connected;
            }
            else return false;
        }
        public void VerifyEndianness()
        {
            // Endianness is always reset to big-endian here.
            Endianness = Endianness.BigEndian;
        }

        /// <summary>
        /// Only SwapInParam and SwapOutParam carry a target byte order. Other parameter types are
        /// left untouched, so their encoding does not follow Endianness.
        /// </summary>
        public void SetDataEndianness(IInParam inParam, IOutParam outParam)
        {
            var swpIn = inParam as SwapInParam;
            if (swpIn != null)
            {
                swpIn.TargetEndianness = Endianness;
            }
            var swpOut = outParam as SwapOutParam;
            if (swpOut != null)
            {
                swpOut.TargetEndianness = Endianness;
            }
        }

        /// <summary>
        /// Writes the log text only when a destination and both parameters exist. Otherwise a fixed
        /// placeholder replaces the previous entry, so stale text is never left behind by a call
        /// that had nothing to log.
        /// </summary>
        internal void SetLastCommandLog(IInParam inParam, IOutParam outParam)
        {
            lock (_lastCmdLogSync)
            {
                if (_destination !=null && inParam != null && outParam != null)
                {
                    _lastCmdLog = $"The MMC Message was sent to {_destination.Address} : {inParam.ToLog()} {outParam.ToLog()} ";
                }
                else
                {
                    _lastCmdLog = "Invalid Last Command Log Data";
                }
            }
        }

        /// <summary>
        /// Reading and the optional reset happen inside one lock, so a concurrent send cannot store
        /// an entry between the read and the clear. After a reset, an empty string means nothing
        /// has been logged since.
        /// </summary>
        public string GetLastCommandLog(bool reset)
        {
            lock (_lastCmdLogSync)
            {
                var res = _lastCmdLog;
                if (reset)
                {
                    _lastCmdLog = string.Empty;
                }
                return res;
            }
        }

        /// <summary>
        /// The parameterless form always clears the log after reading it.
        /// </summary>
        public string GetLastCommandLog() => GetLastCommandLog(true);

        #region Operation methods
        protected bool CreateUDPListener(out int port)
        {
            port = 0;

            // rep is the loop's port counter. Its Port is incremented in place after each failed
            // bind, and the value that binds is copied into port.
            var rep = new IPEndPoint(HostAddress, CbUdpPort);
            var s = new DisposableSocket(AddressFamily.InterNetwork, SocketType.Dgram,
                ProtocolType.Udp);
            // Turning off exclusive use lets the bind share the address with other sockets where
            // the operating system allows it.
            s.ExclusiveAddressUse = false;
            s.ReceiveBufferSize = 8192;
            // This 1000 ms timeout is overwritten with 500 ms by GetEventData before every
            // Receive.
            s.ReceiveTimeout = 1000;
            s.SendBufferSize = 8192;
            s.SendTimeout = 1000;
            s.Ttl = 42;
            int i;
            const int maxPort = 1000;
            // Binding starts at CbUdpPort and moves up one port after each failure, for at most
            // 1000 tries. For example, a start of 5000 tries 5000 through 5999. The port that
            // binds is returned through port.
            for (i = 0; i < maxPort; i++)
            {
                try
                {
                    s.Bind(rep);
                    port = rep.Port;
                }
                catch
                {
                    // Any bind exception, not only an address-in-use error, moves on to the next
                    // port. An address that can never bind therefore runs all 1000 tries before
                    // false is returned.
                    rep.Port = rep.Port + 1;
                    continue;
                }
                break;
            }
            // i reaches maxPort only when all 1000 binds failed.
            if (i < maxPort)
            {
                // The bound socket is handed to the overload that starts the event worker and the
                // listener thread.
                return CreateUDPListener(s);
            }
            else return false;
        }



        /// <summary>
        /// Runs on the BackgroundWorker thread and executes queued actions one at a time, first in
        /// first out. Handlers for non-reply events therefore never overlap with one another and
        /// see events in arrival order.
        /// </summary>
        void EventDoWork(object sender, DoWorkEventArgs e)
        {
            // The running event is cleared while the loop runs and set again on exit.
            // WaitForEventWorkerStopping waits on it.
            _isEventWorkerRunning.Reset();
            while (!_eventWorkerStop.WaitOne(0))
            {
                // Count is read without the lock as a quick emptiness test. The Dequeue that
                // follows runs under the lock, so it does not race the listener's Enqueue.
                var evQueue = _eventQueue;
                if (evQueue != null && evQueue.Count > 0)
                {
                    Action action = null;
                    lock (_eventQueue)
                    {
                        action = _eventQueue.Dequeue();
                    }
                    // Null actions are skipped. AppendEventToWork never queues null.
                    if (action == null) continue;
                    // If an action throws, the exception leaves DoWork and the loop ends, and
                    // EventWorkCompleted then sets the stopped event. The event handlers below
                    // catch their own errors and report through the data-error callback or Trace.
                    action();
                }
                else
                {
                    // With an empty queue the worker sleeps EventWorkerTimeout ms, which is 10 by
                    // default, before polling again.
                    Thread.Sleep((int)EventWorkerTimeout);
                }
            }
            _isEventWorkerRunning.Set();
        }

        /// <summary>
        /// Precondition: the listener must already have been created, because _eventQueue is null
        /// until then and locking on null throws. The lock keeps Enqueue from racing the worker's
        /// Dequeue.
        /// </summary>
        public void AppendEventToWork(Action action)
        {
            if (action != null)
            {
                lock (_eventQueue)
                {
                    _eventQueue.Enqueue(action);
                }
            }
        }

        /// <summary>
        /// RunWorkerCompleted is raised however DoWork ended, including through an exception, so
        /// the stopped event is set even when the loop never reached its final Set.
        /// </summary>
        void EventWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            _isEventWorkerRunning.Set();
        }

        /// <summary>
        /// Returns once the worker has stopped or the timeout has passed, whichever comes first.
        /// The WaitOne result is ignored, so a worker that does not stop only delays shutdown by
        /// the timeout.
        /// </summary>
        void WaitForEventWorkerStopping(int timeout = 5000)
        {
            _isEventWorkerRunning.WaitOne(timeout);
        }

        private bool CreateUDPListener(Socket s)
        {
            try
            {
                // A new queue and worker are created each time the listener opens. The stop events
                // are reset before starting, so a stop left over from an earlier close does not
                // end the new threads at once.
                _eventQueue = new Queue<Action>();
                _eventWorker = new BackgroundWorker();
                _eventWorker.DoWork += EventDoWork;
                _eventWorker.RunWorkerCompleted += EventWorkCompleted;
                _eventWorkerStop.Reset();
                _eventWorker.RunWorkerAsync();
                // The UdpClient is created empty and given the socket that already bound, so it
                // receives on the port chosen by the bind loop.
                _uc = new UdpClient();
                _uc.Client = s;
                _bw = new Thread(UDPListenerThreadFunction);
                _bw.Name = "UDPListenerThread";
                _bw.IsBackground = true;
                _udpListenerStop.Reset();
                _bw.Start();
                return true;
            }
            catch
            {
                // Any exception while starting is reported only as false. OpenConnection turns
                // that into MMC_LIB_PORT_OPEN_ERR and closes the TCP link.
                return false;
            }
        }

        protected void DestroyUDPListener()
        {
            // Both stop events are signalled first, then the worker is given up to 5 s to finish
            // before the UDP client is closed.
            _udpListenerStop.Set();
            _eventWorkerStop.Set();
            WaitForEventWorkerStopping(5000);
            // The listener thread is not joined. Closing the client makes a pending Receive fail,
            // the failure returns null from GetEventData, and the thread then sees the stop event
            // and exits.
            if (_uc != null)
            {
                _uc.Close();
            }
        }
        /// <summary>
        /// Runs on the dedicated listener thread until _udpListenerStop is set. Firmware messages
        /// are handled inline, while ordinary events are handed off so the loop can return to
        /// Receive quickly.
        /// </summary>
        protected void UDPListenerThreadFunction()
        {
            // Receive overwrites rep with the sender's endpoint, so the starting value only sets
            // its type.
            var rep = new IPEndPoint(DestinationAddress, CbUdpPort);
            while (!_udpListenerStop.WaitOne(0))
            {
                byte[] dataBuff = GetEventData(ref rep);
                if (dataBuff != null)
                {
                    // While firmware download is in process, every datagram is read as a
                    // bootloader message. Normal events are not dispatched until FWInProcess is
                    // cleared.
                    if (FWInProcess)
                    {
                        FirmwareEventProcess(dataBuff);
                    }
                    else
                    {
                        GmasEventProcess(dataBuff);
                    }
                }
            }
            if (_uc != null)
            {
                _uc.Close();
            }
        }

        /// <summary>
        /// Creates a new IPv4 TCP socket and applies its options before Bind and Connect. NoDelay
        /// turns off Nagle batching, so small command frames are sent immediately instead of being
        /// held back.
        /// </summary>
        protected void SetSockOpt()
        {
            _sc = new DisposableSocket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            _sc.ExclusiveAddressUse = false;
            // Linger enabled with a zero timeout makes Close drop unsent data and reset the
            // connection at once instead of waiting.
            _sc.LingerState = new LingerOption(true, CloseSocketTimeout);
            _sc.NoDelay = true;
            _sc.ReceiveBufferSize = 8192;
            // The receive timeout set here is what makes ReceiveData throw TimedOut.
            // SendMessageFileTransfer relies on that to re-check the transfer server.
            _sc.ReceiveTimeout = SendReceiveTimeout;
            _sc.SendBufferSize = 8192;
            _sc.SendTimeout = SendReceiveTimeout;
            _sc.Ttl = 42;
        }
        /// <summary>
        /// The previous receive timeout is returned so the caller can restore it later. -1 is
        /// returned when there is no live socket, and then nothing is changed. The send timeout is
        /// set to the same value.
        /// </summary>
        internal int SetSendReceiveTimeoutForSocket(Int32 timeout)
        {
            int current = -1;
            lock (SendSyncObj)
            {
                if (_sc != null)
                {
                    if (!_sc.IsDisposed)
                    {
                        current = _sc.ReceiveTimeout;
                        // Nothing is written when the value already matches. For example, with
                        // current 3000 a request for 3000 returns 3000 unchanged, while a request
                        // for 15000 sets both timeouts to 15000 and still returns 3000 for the
                        // caller to restore.
                        if (timeout != current)
                        {
                            _sc.ReceiveTimeout = timeout;
                            _sc.SendTimeout = timeout;
                            return current;
                        }
                        else
                        {
                            return current;
                        }
                    }
                    else
                    {
                        return current;
                    }
                }
                else
                {
                    return current;
                }
            }
        }
        internal int GetSendReceiveTimeoutForSocket()
        {
            lock (SendSyncObj)
            {
                // With no live socket, 15000 ms is reported.
                return (_sc != null && !_sc.IsDisposed) ? _sc.ReceiveTimeout : 15000;
            }
        }

        /// <summary>
        /// BeginConnect starts the connect, and the wait handle bounds it to connectTimeoutMsec. On
        /// timeout the socket is closed, which aborts the pending connect, and a TimeoutException
        /// propagates. EndConnect is never called, so a refused connect does not throw here and
        /// appears only as Connected being false afterwards.
        /// </summary>
        static void SocketConnectWithTimeout(Socket sock, IPEndPoint ipEndPoint, Int32 connectTimeoutMsec)
        {
            var result = sock.BeginConnect(ipEndPoint, null, null);
            var wh = result.AsyncWaitHandle;
            try
            {
                if (!wh.WaitOne(TimeSpan.FromMilliseconds(connectTimeoutMsec), false))
                {
                    sock.Close();
                    throw new TimeoutException("Timed out trying to open connection to " + ipEndPoint.Address + ":" + ipEndPoint.Port);
                }
            }
            finally
            {
                // The finally closes only the wait handle. Closing the socket on timeout is done
                // above, before throwing.
                wh.Close();
            }
        }

        /// <summary>
        /// Returns 0 on success or a LibraryErrors code. Every failure path closes the TCP socket
        /// with zero linger before returning, so a failed open leaves no live connection behind.
        /// </summary>
        internal int OpenConnection(Int32 connectTimeoutMsec)
        {
            // Port 0 lets the OS choose the local port, while binding to HostAddress fixes which
            // local interface the TCP link uses.
            var rep = new IPEndPoint(HostAddress, 0);

            try
            {
                // Binding to HostAddress can fail when the address is not local or is not IPv4.
                // Such failures are reported as a host IP data error.
                _sc.Bind(rep);
            }
            catch (Exception ex)
            {
                if (!_sc.IsDisposed)
                {
                    _sc.Close(CloseSocketTimeout);
                }
                MMCDebugLogger.Debug(ex.Message);
                return (int)LibraryErrors.MMC_LIB_HOST_IP_DATA_ERR;
            }

            var dest = new IPEndPoint(DestinationAddress, TcpPort);
            try
            {
                // A timeout and any connect exception are both reported as a destination address
                // error, whatever the underlying cause.
                SocketConnectWithTimeout(_sc, dest, connectTimeoutMsec);
            }
            catch (Exception ex)
            {
                if (!_sc.IsDisposed)
                {
                    _sc.Close(CloseSocketTimeout);
                }
                MMCDebugLogger.Debug(ex.Message);
                return (int)LibraryErrors.MMC_LIB_DEST_ADDR_DATA_ERR;
            }

            _destination = dest;
            // A connect that completes without an exception can still leave the socket
            // unconnected, so the state is checked again.
            if (!_sc.Connected)
            {
                if (!_sc.IsDisposed)
                {
                    _sc.Close(CloseSocketTimeout);
                }
                return (int)LibraryErrors.MMC_LIB_INVALID_DEST_ERR;
            }
            {

                // port receives the first UDP port that bound, counting up from CbUdpPort.
                Int32 port;
                // The UDP listener and the event worker are started only after the TCP link is up.
                // If they cannot start, the TCP link is shut down and a port-open error is
                // returned.
                if (!CreateUDPListener(out port))
                {
                    if (!_sc.IsDisposed)
                    {
                        _sc.Shutdown(SocketShutdown.Both);
                        _sc.Close(CloseSocketTimeout);
                    }
                    return (int)LibraryErrors.MMC_LIB_PORT_OPEN_ERR;
                }
                // CbUdpPort is replaced by the port that actually bound, because OpenUDPChannel
                // sends that value to the controller.
                CbUdpPort = port;
            }
            return 0;
        }

        /// <summary>
        /// Sends the open-channel command over TCP with the event mask, callback port and host
        /// address bytes, so the controller knows where to send events. Call it after
        /// OpenConnection so CbUdpPort already holds the bound port. A reply of the wrong type is
        /// reported as a library data error, and a nonzero ErrorID is reported with the
        /// controller's error and status.
        /// </summary>
        internal int OpenUDPChannel()
        {
            // Open UDP Channel
            OpenChannelArgsIN inp = new OpenChannelArgsIN();
            inp.EventsMask = EventMask;
            inp.Port = CbUdpPort;
            // Four address bytes are read, so HostAddress must be IPv4.
            byte[] ipArr = HostAddress.GetAddressBytes();
            inp.First = ipArr[0];
            inp.Second = ipArr[1];
            inp.Third = ipArr[2];
            inp.Fourth = ipArr[3];
            IOutParam outp = new DefaultOutputArgs();
            //Send message
            MMCConnection.SendMessage(ConnectionID, inp, ref outp);
            DefaultOutputArgs outVal = outp as DefaultOutputArgs;
            if (outVal == null)
            {
                MMCException.Throw(
                    ConnectionID,
                    "Open UDP Channel Exception",
                    inp.CommandID,
                    DestinationAddress,
                    inp.AxisName,
                    inp.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    inp.DataOut(),
                    null);
                return -1;
            }
            else
            {
                if (outVal.ErrorID != 0)
                {
                    //Return the responded error
                    MMCException.Throw(
                        ConnectionID,
                        "Open UDP Channel Exception",
                        inp.CommandID,
                        DestinationAddress,
                        inp.AxisName,
                        inp.AxisReference,
                        LibraryErrors.NoError,
                        (MMCErrors)outVal.ErrorID,
                        outVal.Status,
                        inp.DataOut(),
                        null);
                    return outVal.ErrorID;
                }
                //Operation Succeeded
                _isUDPChannelOpened = true;
                return 0;
            }
        }

        /// <summary>
        /// Mirrors OpenUDPChannel with the same two reply checks. The opened flag is cleared only
        /// when the controller reports no error.
        /// </summary>
        internal int CloseUDPChannel()
        {
            // Close UDP Channel
            CloseChannelArgsIN inp = new CloseChannelArgsIN();
            IOutParam outp = new DefaultOutputArgs();
            MMCConnection.SendMessage(ConnectionID, inp, ref outp);
            DefaultOutputArgs outVal = outp as DefaultOutputArgs;
            if (outVal == null)
            {
                MMCException.Throw(
                    ConnectionID,
                    "Close UDP Channel Exception",
                    inp.CommandID,
                    DestinationAddress,
                    inp.AxisName,
                    inp.AxisReference,
                    LibraryErrors.MMC_LIB_DATA_ERR,
                    MMCErrors.NC_OK,
                    0,
                    inp.DataOut(),
                    null);
                return -1;
            }
            else
            {
                if (outVal.ErrorID != 0)
                {
                    //Return the responded error
                    MMCException.Throw(
                        ConnectionID,
                        "Close UDP Channel Exception",
                        inp.CommandID,
                        DestinationAddress,
                        inp.AxisName,
                        inp.AxisReference,
                        LibraryErrors.NoError,
                        (MMCErrors)outVal.ErrorID,
                        outVal.Status,
                        inp.DataOut(),
                        null);
                    return outVal.ErrorID;
                }
                _isUDPChannelOpened = false;
                return 0;
            }
        }

        /*
         * CloseUDPChannel is legacy function that does not try to throw an exception
         */
        internal static int CloseUDPChannel(MMCConnectionObject cn)
        {
            // int.MaxValue means there was no connection object. -9 means the reply had the wrong
            // type.
            int maxValue = int.MaxValue;
            if (cn == null) return maxValue;
            // The lock is held around the whole exchange, and cn.SendMessage takes the same lock
            // again. That is allowed because Monitor locks are reentrant on the same thread.
            lock (cn.SendSyncObj)
            {
                try
                {
                    // Close UDP Channel
                    CloseChannelArgsIN inp = new CloseChannelArgsIN();
                    IOutParam outp = new DefaultOutputArgs();
                    //Send message
                    cn.SendMessage(inp, ref outp);

                    DefaultOutputArgs outVal = outp as DefaultOutputArgs;
                    if (outVal == null)
                    {
                        // -9 is the fixed code this overload uses when the reply object is not a
                        // DefaultOutputArgs.
                        return -9;
                    }
                    else
                    {
                        return outVal.ErrorID;
                    }
                }
                catch (MMCException ex)
                {
                    // A controller error takes precedence over the library error when the
                    // exception is turned into a return code.
                    return (int)((ex.MMCError != MMCErrors.NC_OK) ? (LibraryErrors)ex.MMCError : ex.LibraryError);
                }
                finally
                {
                    // The channel is marked closed even when the close request fails or throws.
                    cn._isUDPChannelOpened = false;
                }
            }
        }
        /// <summary>
        /// The UDP listener and event worker are stopped before the TCP socket is closed, and
        /// callbacks are dropped last. A handler that is still running can therefore still use the
        /// callback fields during shutdown.
        /// </summary>
        internal virtual void CloseConnection()
        {
            DestroyUDPListener();
            // Shutdown and Close run after the listener has been told to stop. Events already
            // queued may still reach handlers until the worker exits or the 5 s wait ends.
            _sc.Shutdown(SocketShutdown.Both);
            _sc.Close(CloseSocketTimeout);
            Unsubscribe();
        }
        /// <summary>
        /// For each event it lists, every delegate in the invocation list is removed and the field
        /// is then set to null. An event that is already null is skipped.
        /// </summary>
        protected void Unsubscribe()
        {
            if (_cb != null)
            {
                Delegate[] delList = _cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _cb -= act as cbFunc;
                }
                _cb = null;
            }

            if (_com_fail_cb != null)
            {
                Delegate[] delList = _com_fail_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _com_fail_cb -= act as CommunicationFailEvent;
                }
                _com_fail_cb = null;
            }

            if (_sa_sync_cb != null)
            {
                Delegate[] delList = _sa_sync_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _sa_sync_cb -= act as SingleAxisCBFunc;
                }
                _sa_sync_cb = null;
            }

            if (_me_cb != null)
            {
                Delegate[] delList = _me_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _me_cb -= act as MotionEndEvent;
                }
                _me_cb = null;
            }

            if (_he_cb != null)
            {
                Delegate[] delList = _he_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _he_cb -= act as HomingEndEvent;
                }
                _he_cb = null;
            }

            if (_glb_async_replay_cb != null)
            {
                Delegate[] delList = _glb_async_replay_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _glb_async_replay_cb -= act as GlobalAsyncReplayCallback;
                }
                _glb_async_replay_cb = null;
            }

            if (_hb_cb != null)
            {
                Delegate[] delList = _hb_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _hb_cb -= act as HBeatEventCallback;
                }
                _hb_cb = null;
            }

            if (_pdr_cb != null)
            {
                Delegate[] delList = _pdr_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _pdr_cb -= act as PdoRcvEventCallback;
                }
                _pdr_cb = null;
            }

            if (_emr_cb != null)
            {
                Delegate[] delList = _emr_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _emr_cb -= act as EmergencyEventCallback;
                }
                _emr_cb = null;
            }

            if (_tpe_cb != null)
            {
                Delegate[] delList = _tpe_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _tpe_cb -= act as TouchProbeEndCallback;
                }
                _tpe_cb = null;
            }

            if (_mdbw_cb != null)
            {
                Delegate[] delList = _mdbw_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _mdbw_cb -= act as ModbusWriteCallback;
                }
                _mdbw_cb = null;
            }

            if (_es_cb != null)
            {
                Delegate[] delList = _es_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _es_cb -= act as ErrorStateEventCallback;
                }
                _es_cb = null;
            }

            if (_us_cb != null)
            {
                Delegate[] delList = _us_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _us_cb -= act as UserProgramEventCallback;
                }
                _us_cb = null;
            }
            if (_uf_cb != null)
            {
                Delegate[] delList = _uf_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _uf_cb -= act as TableUnderflowEventCallback;
                }
                _uf_cb = null;
            }

            if (_callbackData_err != null)
            {
                var delList = _callbackData_err.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _callbackData_err -= act as UDPCallbackDataError;
                }
                _callbackData_err = null;
            }

            if (_policyEnded_cb != null)
            {
                var delList = _policyEnded_cb.GetInvocationList();
                foreach (Delegate del in delList)
                {
                    _policyEnded_cb -= del as PolicyEndedCallback;
                }
                _policyEnded_cb = null;
            }

            if (_stopOnLimit_cb != null)
            {
                var delList = _stopOnLimit_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _stopOnLimit_cb -= act as StopOnLimitEventCallback;
                }
                _stopOnLimit_cb = null;
            }
            // /* add NodeConnected Supporitng */	
            if (_nodeConnected_cb != null)
            {
                var delList = _nodeConnected_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _nodeConnected_cb -= act as NodeConnectedEventCallback;
                }
                _nodeConnected_cb = null;
            }

            if (_nodeInitFinishedLimit_cb != null)
            {
                var delList = _nodeInitFinishedLimit_cb.GetInvocationList();
                foreach (Delegate act in delList)
                {
                    _nodeInitFinishedLimit_cb -= act as NodeInitFinishedEventCallback;
                }
                _nodeInitFinishedLimit_cb = null;
            }
        }

        /// <summary>
        /// Sends the whole frame over the connected TCP socket to the endpoint OpenConnection
        /// stored. A send timeout or socket error propagates, and the callers wrap it as a send
        /// error.
        /// </summary>
        internal void SendData(byte[] buffer)
        {
            // Writes data
            _sc.SendTo(buffer, _destination);
        }

        /// <summary>
        /// One Receive call is taken as one complete reply, with no loop to gather more bytes. It
        /// returns the byte count, and 0 means the peer closed the connection, which callers report
        /// separately.
        /// </summary>
        internal int ReceiveData()
        {
            // Receives acknowleadgment in the input buffer
            return _sc.Receive(_data);
        }

        /// <summary>
        /// Both overloads pass the shared buffer and received length to the output parameter, which
        /// decides whether the data fits its layout. A null output parameter counts as a failed
        /// parse.
        /// </summary>
        internal bool DataIn(int datalen, IOutParam outParam)
        {
            return (outParam != null) ? outParam.DataIn(datalen, _data) : false;
        }

        internal bool DataIn(int datalen, IOutParam outParam, ref short error, ref ushort status)
        {
            return (outParam != null) ? outParam.DataIn(datalen, _data, ref error, ref status) : false;
        }


        #endregion

        #region MMCConnectionObject internal methods
        /// <summary>
        /// Performs one synchronous request and reply: connectivity check, encoding, send, a single
        /// receive, then parsing into outParam. Callers must hold SendSyncObj, because the reply
        /// lands in the shared receive buffer. Each failing step goes to MMCException.Throw with
        /// its own library error code.
        /// </summary>
        protected void SendMessageInternal(IInParam inParam, ref IOutParam outParam, bool isSync = false)
        {
            // Set message to be sent 
            if (!IsSocketConnected(PollBeforeSend))
            {

                MMCException.Throw(
                    ConnectionID,
                    "Invalid communication handle",
                    0,
                    null,
                    string.Empty,
                    0,
                    LibraryErrors.MMC_LIB_SEND_ERR,
                    MMCErrors.NC_OK,
                    0,
                    inParam.DataOut(),
                    null);
            }
            // The target endianness must be set on the parameters before DataOut, because DataOut
            // produces the bytes in that order.
            SetDataEndianness(inParam, outParam);
            var msgBuf = inParam.DataOut();
            if (msgBuf == null)
            {
                // For synchronous calls an encoding failure also carries
                // NC_WRONG_FUNC_ARGUMENT_TYPE and status 16. For other calls it carries NC_OK and
                // status 0.
                if (isSync)
                {
                    MMCException.Throw(
                        ConnectionID,
                        "Invalid data",
                        inParam.CommandID,
                        DestinationAddress,
                        inParam.AxisName,
                        inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR,
                        MMCErrors.NC_WRONG_FUNC_ARGUMENT_TYPE,
                        16,
                        inParam.DataOut(),
                        null);
                }
                else
                {
                    MMCException.Throw(
                        ConnectionID,
                        "Invalid data",
                        inParam.CommandID,
                        DestinationAddress,
                        inParam.AxisName,
                        inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR,
                        MMCErrors.NC_OK,
                        0,
                        inParam.DataOut(),
                        null);
                }

            }

            int datalen = 0;
            try
            {
                SendData(msgBuf);
            }
            catch (Exception ex)
            {
                // Send failures carry no command ID, address or axis data. Receive failures below
                // include them.
                MMCException.Throw(
                    ConnectionID,
                    "Core Network Error. Check the network and try to establish new connection",
                    0,
                    null,
                    string.Empty,
                    0,
                    LibraryErrors.MMC_LIB_SEND_ERR,
                    MMCErrors.NC_OK,
                    0,
                    inParam.DataOut(),
                    ex);
            }

            try
            {
                datalen = ReceiveData();
            }
            catch (Exception ex)
            {
                MMCException.Throw(
                    ConnectionID,
                    "Core Network Error. Check the network and try to establish new connection",
                    inParam.CommandID,
                    DestinationAddress,
                    inParam.AxisName,
                    inParam.AxisReference,
                    LibraryErrors.MMC_LIB_RCV_ERR,
                    MMCErrors.NC_OK,
                    0,
                    inParam.DataOut(),
                    ex);
            }

            // Handle incoming message
            if (datalen > 0)
            {
                // DataIn returning false means the reply did not match the expected output layout,
                // and it is reported as a data-size error.
                if (!DataIn(datalen, outParam))
                {
                    MMCException.Throw(
                        ConnectionID,
                        "Wrong data Size",
                        inParam.CommandID,
                        DestinationAddress,
                        inParam.AxisName,
                        inParam.AxisReference,
                        LibraryErrors.MMC_LIB_DATA_ERR,
                        MMCErrors.NC_OK,
                        0,
                        inParam.DataOut(),
                        null);
                }
                // The command log is updated only after a reply was parsed successfully.
                SetLastCommandLog(inParam, outParam);
            }
            else
            {
                // A zero-length receive means the controller closed the connection in an orderly
                // way. It is reported with MMC_LIB_AXISREF_ERR and no axis name.
                MMCException.Throw(
                    ConnectionID,
                    "The remote host shuts down the Socket connection",
                    inParam.CommandID,
                    DestinationAddress,
                    string.Empty,
                    0,
                    LibraryErrors.MMC_LIB_AXISREF_ERR,
                    MMCErrors.NC_OK,
                    0,
                    inParam.DataOut(),
                    null);
            }
        }
        #endregion

        /// <summary>
        /// Virtual so derived connections can change how a message goes out. The lock makes each
        /// request/reply pair atomic with respect to other threads using this connection.
        /// </summary>
        public virtual void SendMessage(IInParam inParam, ref IOutParam outParam)
        {
            var completed = true;
            try
            {
                lock (SendSyncObj)
                {
                    SendMessageInternal(inParam, ref outParam, false);
                }
            }
            catch
            {
                completed = false;
                // The bare throw rethrows the original exception unchanged after marking the call
                // as failed for the finally block.
                throw;
            }
            finally
            {
                // The communication-failure callback fires only when the send failed and the
                // socket is no longer connected. Errors reported by the controller while the link
                // is up do not fire it.
                if (!completed && !(IsSocketConnected(PollBeforeSend)))
                {
                    FireComFail(inParam, LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors.NC_OK);
                }
            }
        }


        /// <summary>
        /// Performs the same exchange as SendMessageInternal, written out inline so the receive
        /// step can keep retrying while a file transfer server is active. server may be null, and
        /// then a receive timeout fails the call as usual.
        /// </summary>
        public void SendMessageFileTransfer(IInParam inParam, ref IOutParam outParam, IGMASOperatable server)
        {
            var completed = true;
            try
            {
                lock (SendSyncObj)
                {
                    // Set message to be sent 
                    if (!IsSocketConnected(PollBeforeSend))
                    {

                        MMCException.Throw(
                            ConnectionID,
                            "Invalid communication handle",
                            0,
                            null,
                            string.Empty,
                            0,
                            LibraryErrors.MMC_LIB_SEND_ERR,
                            MMCErrors.NC_OK,
                            0,
                            inParam.DataOut(),
                            null);
                    }
                    SetDataEndianness(inParam, outParam);
                    var msgBuf = inParam.DataOut();
                    if (msgBuf == null)
                    {
                        MMCException.Throw(
                            ConnectionID,
                            "Invalid data",
                            inParam.CommandID,
                            DestinationAddress,
                            inParam.AxisName,
                            inParam.AxisReference,
                            LibraryErrors.MMC_LIB_DATA_ERR,
                            MMCErrors.NC_OK,
                            0,
                            inParam.DataOut(),
                            null);
                    }

                    int datalen = 0;
                    try
                    {
                        SendData(msgBuf);
                    }
                    catch (Exception ex)
                    {
                        // completed is cleared before MMCException.Throw so the finally block sees
                        // the failure, because there is no catch at this level.
                        completed = false;
                        MMCException.Throw(
                            ConnectionID,
                            "Core Network Error. Check the network and try to establish new connection",
                            0,
                            null,
                            string.Empty,
                            0,
                            LibraryErrors.MMC_LIB_SEND_ERR,
                            MMCErrors.NC_OK,
                            0,
                            inParam.DataOut(),
                            ex);
                    }
                    if (!completed)
                    {
                        // Reached only if MMCException.Throw returns without throwing. The method
                        // then ends without trying to receive.
                        return;
                    }
                    var received = false;
                    // During a file transfer the controller may reply later than the socket
                    // receive timeout. A timeout is retried for as long as the transfer server
                    // reports it is started. Every other error, or a timeout with no running
                    // server, is thrown.
                    do
                    {
                        try
                        {
                            datalen = ReceiveData();
                            received = true;
                        }
                        catch (Exception ex)
                        {
                            // For example, with a 3000 ms receive timeout and a server that stays
                            // started for ten seconds, Receive times out about three times. Each
                            // timeout is swallowed and the loop tries again until the reply
                            // arrives.
                            SocketException sockEx = ex as SocketException;
                            if (sockEx != null
                                && sockEx.SocketErrorCode == SocketError.TimedOut
                                && server != null
                                && server.IsStarted())
                            {
                                // Host is uploading
                            }
                            else
                            {
                                completed = false;
                                MMCException.Throw(
                                    ConnectionID,
                                    "Core Network Error. Check the network and try to establish new connection",
                                    inParam.CommandID,
                                    DestinationAddress,
                                    inParam.AxisName,
                                    inParam.AxisReference,
                                    LibraryErrors.MMC_LIB_RCV_ERR,
                                    MMCErrors.NC_OK,
                                    0,
                                    inParam.DataOut(),
                                    ex);
                            }

                        }
                    } while (!received);

                    // Handle incoming message
                    if (datalen > 0)
                    {
                        // Parse failures and a zero-length reply leave completed true, so they do
                        // not fire the communication-failure callback even though they throw.
                        if (!DataIn(datalen, outParam))
                        {
                            MMCException.Throw(
                                ConnectionID,
                                "Wrong data Size",
                                inParam.CommandID,
                                DestinationAddress,
                                inParam.AxisName,
                                inParam.AxisReference,
                                LibraryErrors.MMC_LIB_DATA_ERR,
                                MMCErrors.NC_OK,
                                0,
                                inParam.DataOut(),
                                null);
                        }
                        SetLastCommandLog(inParam, outParam);
                    }
                    else
                    {
                        MMCException.Throw(
                            ConnectionID,
                            "The remote host shuts down the Socket connection",
                            inParam.CommandID,
                            DestinationAddress,
                            string.Empty,
                            0,
                            LibraryErrors.MMC_LIB_AXISREF_ERR,
                            MMCErrors.NC_OK,
                            0,
                            inParam.DataOut(),
                            null);
                    }
                }
            }
            finally
            {
                if (!completed && !(IsSocketConnected(PollBeforeSend)))
                {
                    FireComFail(inParam, LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors.NC_OK);
                }
            }
        }

        /// <summary>
        /// Used for commands whose completion arrives later as a UDP async reply. The direct TCP
        /// reply is parsed first, then the caller blocks on the axis handle until
        /// AsyncReplyEventProcess runs cb and sets WaitHandle, or until timeout passes. SendSyncObj
        /// stays held for the whole wait, so no other send on this connection can start meanwhile.
        /// </summary>
        public void SendSyncMessage(IInParam inParam, ref IOutParam outParam, SingleAxisCBFunc cb, IMMCAxis singleAxis, int timeout)
        {
            var completed = true;
            try
            {
                lock (SendSyncObj)
                {
                    // singleAxis must not be null, because it is dereferenced before the argument
                    // check below.
                    ManualResetEvent jobHandle = singleAxis.WaitHandle;
                    if (cb == null || jobHandle == null)
                    {
                        completed = false;
                        MMCException.Throw(
                            ConnectionID,
                            "Invalid input argument",
                            0,
                            null,
                            string.Empty,
                            0,
                            LibraryErrors.MMC_LIB_DATA_ERR,
                            MMCErrors.NC_OK,
                            0,
                            inParam.DataOut(),
                            null);
                    }

                    // The handle is reset and the callback is registered before sending, so a
                    // reply that arrives before WaitOne is not lost.
                    jobHandle.Reset();
                    RegisterSingleAxisEvent(cb);
                    // Any end-of-operation reply that arrives while cb is registered sets this
                    // handle after the callbacks run. The reply is not compared with this command
                    // here.
                    WaitHandle = jobHandle;

                    try
                    {
                        // Passing isSync as true only changes how an encoding failure is reported.
                        SendMessageInternal(inParam, ref outParam, true);
                    }
                    catch
                    {
                        // If sending fails, the single-axis callback and WaitHandle are removed
                        // again so a later reply cannot signal a stale wait.
                        UnregisterSingleAxisEvent(cb);
                        WaitHandle = null;
                        completed = false;
                        throw;
                    }

                    // The wait leaves the synchronization context while it blocks.
                    const bool exitContextBeforewaiting = true;
                    // timeout is in milliseconds. When it elapses, registration is undone and a
                    // receive-timeout error is thrown.
                    if (!jobHandle.WaitOne(timeout, exitContextBeforewaiting))
                    {
                        //Stop waiting
                        UnregisterSingleAxisEvent(cb);
                        WaitHandle = null;
                        completed = false;
                        //Throw timeout exception
                        MMCException.Throw(
                            ConnectionID,
                            "No Callback Reply",
                            inParam.CommandID,
                            DestinationAddress,
                            string.Empty,
                            0,
                            LibraryErrors.MMC_LIB_RCV_TIMEOUT_ERR,
                            MMCErrors.NC_OK,
                            0,
                            inParam.DataOut(),
                            null);
                    }

                    // On success the callback is removed too, so each synchronous call leaves no
                    // handler behind.
                    UnregisterSingleAxisEvent(cb);
                    WaitHandle = null;
                }
            }
            finally
            {
                if (!completed && !(IsSocketConnected(PollBeforeSend)))
                {
                    FireComFail(inParam, LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors.NC_OK);
                }
            }
        }
        #region Asynchronous callbacks handling

        byte[] GetEventData(ref IPEndPoint rep)
        {
            byte[] dataBuff = null;
            try
            {
                // Checked here as well as in the loop, so a stop requested during the previous
                // dispatch skips the next Receive.
                if (_udpListenerStop.WaitOne(0))
                {
                    return dataBuff;
                }
                var uc = _uc;
                if (uc != null)
                {
                    // The 500 ms receive timeout lets the listener loop check the stop event about
                    // twice a second.
                    _uc.Client.ReceiveTimeout = 500;
                    // Each UdpClient.Receive returns one whole datagram in a newly allocated
                    // array, so dataBuff holds exactly one event message and is not reused by
                    // later receives.
                    dataBuff = _uc.Receive(ref rep);
                }

            }
            catch (Exception ex)
            {
                SocketException sockEx = ex as SocketException;
                // A timeout returns null and the loop polls again. Other exceptions also return
                // null, so the loop keeps running.
                if (sockEx != null
                    && sockEx.SocketErrorCode == SocketError.TimedOut)
                {
                    // Not Recieve only waiting
                    return null;
                }
            }
            return dataBuff;
        }

        void FirmwareEventProcess(byte[] dataBuff)
        {
            // A bootloader message needs at least 10 bytes: the function ID at offset 0, the
            // status at 6 and the remote error at 8, each two bytes.
            if (dataBuff.Length < 10)
            {
                return;
            }
            // Every 16-bit field here is read the same way as in the event decoders: taken as is
            // on little-endian connections and swapped otherwise.
            ushort fid = IsLittleEndian ? BitConverter.ToUInt16(dataBuff, 0) : SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, 0));
            // Datagrams with any other function ID are dropped silently while the firmware flag is
            // set.
            if (fid != MMCConnectionStatics.DOWNLOADVERSION_FUNC_ID)
            {//Something not our event
                return;
            }
            ushort status = IsLittleEndian ? BitConverter.ToUInt16(dataBuff, 6) : SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, 6));
            short remoteError = IsLittleEndian ? BitConverter.ToInt16(dataBuff, 8) : SwappedParam.Swap(BitConverter.ToInt16(dataBuff, 8));
            //Hadle Error
            if (status != 0 || remoteError != 0)
            {
                // Remote error codes that are not members of Error are reported as the generic
                // Error.Error.
                int errorCode = (Enum.IsDefined(typeof(Error), (int)remoteError)) ? remoteError : (int)Error.Error;
                var error = (Error)errorCode;
                // The error goes to the shared MMCConnection.Downloader together with this
                // connection's _hc.
                MMCConnection.Downloader.AcceptDownloadError(this._hc, error);
            }
            else if (dataBuff.Length == 11)
            {//Handle Stage
                // Stage changes are not forwarded when the active downloader is a
                // PmasFirmwareDownloader.
                if (MMCConnection.Downloader is PmasFirmwareDownloader)
                {
                    return;
                }
                byte stage = dataBuff[10];
                switch (stage)
                {
                    case 0://BLDR_STATE_INIT
                        MMCConnection.Downloader.ChangeDownloadStage(this._hc, LoadType.Firmware, 0, Stage.DataTransfer);
                        break;
                    case 1://BLDR_STATE_BURN
                        MMCConnection.Downloader.ChangeDownloadStage(this._hc, LoadType.Firmware, 0, Stage.Burning);
                        break;
                    case 2://BLDR_STATE_CHECK
                        MMCConnection.Downloader.ChangeDownloadStage(this._hc, LoadType.Firmware, 0, Stage.ImageChecking);
                        break;
                    case 3://BLDR_STATE_RST_ADC - no use anymore
                        MMCConnection.Downloader.ChangeDownloadStage(this._hc, LoadType.Firmware, 0, Stage.Resetting);
                        break;
                    case 4://BLDR_STATE_END
                        MMCConnection.Downloader.ChangeDownloadStage(this._hc, LoadType.Firmware, 0, Stage.ImageLoadFinished);
                        break;
                    case 5://BLDR_STATE_UPDATE
                        MMCConnection.Downloader.ChangeDownloadStage(this._hc, LoadType.Firmware, 0, Stage.ImageLoading);
                        break;
                    // Unknown stage numbers are ignored without reporting an error.
                    default://should not happent - unknow event
                        break;
                }
            }
            else
            {//event problem no Error code and no stage number
                // An error-free message that is not exactly 11 bytes long is treated as malformed
                // and reported as the generic error.
                MMCConnection.Downloader.AcceptDownloadError(this._hc, Error.Error);
            }
        }

        void GmasEventProcess(byte[] dataBuff)
        {
            // Fewer than two bytes cannot hold the function ID, so the raw datagram goes to the
            // data-error callback as UNKNOWN.
            if (dataBuff.Length < 2)
            {
                _callbackData_err?.Invoke(MC_FUNC_IDS.UNKNOWN, (byte[])dataBuff.Clone());
                return;
            }
            // The function ID occupies the first two bytes of every event datagram and selects the
            // handling path below.
            var fid = (IsLittleEndian) ? BitConverter.ToUInt16(dataBuff, 0) : SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, 0));
            // Processing events as they are fired from MMC.
            string threadName = $"Process {(MC_FUNC_IDS)fid}";
            // Async replies (0) and global async replies (19) each go to their own thread-pool
            // item, so they do not wait behind the ordered event queue. All other events go
            // through the single event worker and keep their arrival order.
            switch (fid)
            {
                case 0: // Async operation reply
                    ThreadPool.QueueUserWorkItem(e =>
                    {
                        if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = threadName; // a pool thread keeps the name of its first item
                        // The pool items use the received array directly. Receive allocates a new
                        // array for every datagram, so later traffic cannot overwrite it.
                        AsyncReplyEventProcess(dataBuff);
                    });
                    break;
                case 19: // Global Async operation reply
                    ThreadPool.QueueUserWorkItem(e =>
                    {
                        if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = threadName;
                        GlobalAsyncReplyEventProcess(dataBuff);
                    });
                    break;
                default: // Process Events
                        // The buffer is cloned because the handler runs later on the worker
                        // thread, after this datagram has been handed off.
                        ProcessAllEventsExceptAsyncReplay((MC_FUNC_IDS)fid, (byte[])dataBuff.Clone());
                    break;
            }
        }

       

        /// <summary>
        /// Queues one action per event, so the switch on fid runs later on the worker thread, not
        /// on the listener thread. MULTIAXES_EVT is accepted and ignored, and IDs not listed go to
        /// UnknownEventProcess.
        /// </summary>
        void ProcessAllEventsExceptAsyncReplay(MC_FUNC_IDS fid, byte[] dataBuff)
        {
            this.AppendEventToWork(() => {
                switch (fid)
                {
                    case MC_FUNC_IDS.USER_PROG_EVT: //User Program Command
                        UserEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.MOTIONENDED_EVT: // Motion End Command
                        MotionEndedEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.HOME_ENDED_EVT: // Home End Command
                        HomeEndedEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.HBEAT_EVT: // Cyclic Heartbeat Event
                        HeartbeatEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.PDORCV_EVT: // ERC - PDO Received
                        PdoReceiveEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.EMCY_EVT: // ERC - Coordinated Emergency blocks failed
                        EmergencyEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.TOUCH_PROBE_ENDED: // Touch Probe END
                        TouchProbeEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.MODBUS_WRITE_EVT: // Modbus PLC write event
                        ModbusWriteEventProcess();
                        break;
                    case MC_FUNC_IDS.NODE_ERROR_EVT: // Error Status
                        NodeErrorEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.TABLE_UNDERFLOW_EVT: //Table Underflow
                        TableUnderflowEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.NODE_CONNECTED_EVT: // Node is connected
                        NodeConnectedEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.NODE_INIT_FINISHED_EVT: // Node initialization finished
                        NodeInitFinishedEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.FB_NOTIFICATION_EVT: // FB Notification
                        FBNotificationEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.POLICY_ENDED_EVT:
                        PolicyEndedEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.STOP_ON_LIMIT_EVT:
                        StopOnLimitEventProcess(dataBuff);
                        break;
                    case MC_FUNC_IDS.MULTIAXES_EVT:
                        break;
                    default:
                        UnknownEventProcess(dataBuff);
                        break;
                }
                });

        }

        /// <summary>
        /// Passes a copy of the raw datagram, tagged UNKNOWN, to the data-error callback. The event
        /// is dropped if no such callback is registered.
        /// </summary>
        private void UnknownEventProcess(byte[] dataBuff)
        {
            if (_callbackData_err != null)
            {
                _callbackData_err(MC_FUNC_IDS.UNKNOWN, (byte[])dataBuff.Clone());
            }
        }

        void FBNotificationEventProcess(byte[] dataBuff)
        {
            // With EventMask 0, FB notification, policy-ended, global async and plain async
            // replies are suppressed. Other event types ignore the mask.
            if (_fbNotification_cb != null && EventMask != 0)
            {
                try
                {
                    // Get axis reference
                    var axisRef = (IsLittleEndian) ? BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) : SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));
                    // Get Event Code
                    var evCode = (IsLittleEndian) ? BitConverter.ToInt32(dataBuff, (int)MMCConnectionStatics.EVENT_CODE_INDX) : SwappedParam.Swap(BitConverter.ToInt32(dataBuff, (int)MMCConnectionStatics.EVENT_CODE_INDX));
                    _fbNotification_cb(axisRef, evCode);
                }
                catch (Exception ex)
                {
                    // Decode and callback errors here are only traced; they are not passed to the
                    // data-error callback as most other event handlers do.
                    Trace.WriteLine(ex);
                }
            }
        }

        private void PolicyEndedEventProcess(byte[] dataBuff)
        {
            if (EventMask == 0)
            {
                return;
            }
            try {
                // The event is copied to a local so the null check and the invoke use the same
                // delegate even if a new registration happens in between.
                PolicyEndedCallback ev = this._policyEnded_cb;
                if (ev != null)
                {
                    // Get axis reference
                    var axisRef = (IsLittleEndian) ? BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) : SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX)); 
                    var error = (IsLittleEndian) ? BitConverter.ToInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX) : SwappedParam.Swap(BitConverter.ToInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX));
                        // Outputs, inputs and overlap number come from the fixed bytes 14, 15 and
                        // 16.
                        var output = dataBuff[14];
                        var input = dataBuff[15];
                        var overlapNum = dataBuff[16];
                        ev.Invoke(new PolicyEndData(output, input, axisRef, overlapNum, error));
                }
            }
            catch (Exception ex)
            {
                // A datagram shorter than 17 bytes makes the fixed index reads throw. The
                // exception is traced and the callback does not run.
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Reads only the axis reference. Any failure, including an exception thrown by _uf_cb
        /// itself, sends a copy of the datagram to the data-error callback.
        /// </summary>
        private void TableUnderflowEventProcess(byte[] dataBuff)
        {
            if (_uf_cb != null)
            {
                try
                {
                    ushort axisRef = (IsLittleEndian) ?
                    BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) :
                    SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));
                    _uf_cb(axisRef);
                }
                catch
                {
                    if (_callbackData_err != null)
                    {
                        _callbackData_err(MC_FUNC_IDS.TABLE_UNDERFLOW_EVT, (byte[])dataBuff.Clone());
                    }
                }
            }
        }

        /// <summary>
        /// Passes the axis reference, error state and touch-probe status, each read from its fixed
        /// index. An exception from _es_cb itself also takes the data-error path, as in the other
        /// decoders.
        /// </summary>
        private void NodeErrorEventProcess(byte[] dataBuff)
        {
            if (_es_cb != null)
            {
                try
                {
                    ushort axisRef = (IsLittleEndian) ?
                    BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) :
                    SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));

                    short errState = (IsLittleEndian) ?
                    BitConverter.ToInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX) :
                    SwappedParam.Swap(BitConverter.ToInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX));//errState;

                    ushort touchProbStatus = (IsLittleEndian) ?
                    BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.TOUCHP_POS_INDX) :
                    SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.TOUCHP_POS_INDX));
                    _es_cb(axisRef, errState, touchProbStatus);
                }
                catch (Exception)
                {
                    _callbackData_err?.Invoke(MC_FUNC_IDS.NODE_ERROR_EVT, (byte[])dataBuff.Clone());
                }
            }
        }

        /// <summary>
        /// This event carries no decoded fields. Exceptions from the callback are swallowed without
        /// being reported anywhere.
        /// </summary>
        private void ModbusWriteEventProcess()
        {
            if (_mdbw_cb != null)
            {
                try
                {
                    _mdbw_cb();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// The probe position is read as a signed 32-bit value and widened to long for the
        /// callback.
        /// </summary>
        private void TouchProbeEventProcess(byte[] dataBuff)
        {
            if (_tpe_cb != null)
            {
                try
                {
                    ushort axisRef = (IsLittleEndian) ?
                    BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) :
                    SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));

                    long probPos = (IsLittleEndian) ?
                    BitConverter.ToInt32(dataBuff, (int)MMCConnectionStatics.TOUCHP_POS_INDX) :
                    SwappedParam.Swap(BitConverter.ToInt32(dataBuff, (int)MMCConnectionStatics.TOUCHP_POS_INDX));//Position in [position] units
                    _tpe_cb(axisRef, probPos);
                }
                catch (Exception)
                {
                    _callbackData_err?.Invoke(MC_FUNC_IDS.TOUCH_PROBE_ENDED, (byte[])dataBuff.Clone());
                }
            }
        }

        /// <summary>
        /// Four fields are decoded: the axis reference, the 16-bit value at EMGCY_DATA_INDX, one
        /// byte at GALLEREX_EC_INDX and the 32-bit word at ADDITIONAL_ERROR_DATA_INDX.
        /// </summary>
        private void EmergencyEventProcess(byte[] dataBuff)
        {
            if (_emr_cb != null)
            {
                try
                {
                    ushort axisRef = (IsLittleEndian) ?
                    BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) :
                    SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));

                    ushort emr = (IsLittleEndian) ?
                    BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.EMGCY_DATA_INDX) :
                    SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.EMGCY_DATA_INDX));//emr;
                    // Single byte, so no byte swap.
                    Byte bERBit = dataBuff[(int)MMCConnectionStatics.GALLEREX_EC_INDX];//bERBit;

                    uint addtEBytes = (IsLittleEndian) ?
                    BitConverter.ToUInt32(dataBuff, (int)MMCConnectionStatics.ADDITIONAL_ERROR_DATA_INDX) :
                    SwappedParam.Swap(BitConverter.ToUInt32(dataBuff, (int)MMCConnectionStatics.ADDITIONAL_ERROR_DATA_INDX));//addtEBytes;
                    _emr_cb(axisRef, emr, bERBit, addtEBytes);
                }
                catch (Exception)
                {
                    _callbackData_err?.Invoke(MC_FUNC_IDS.EMCY_EVT, (byte[])dataBuff.Clone());
                }
            }
        }

        private void PdoReceiveEventProcess(byte[] dataBuff)
        {
            if (_pdr_cb == null)
            {
                return;
            }
            try
            {
                ushort axisRef = (IsLittleEndian) ?
                    BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) :
                    SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));

                // The group is a single byte, widened to ushort for the switch and the callback.
                ushort pdoGrp = dataBuff[(int)MMCConnectionStatics.PDO_GROUP_INDX];//group;
                // Both values start empty, and only the members selected by the group are filled.
                UNPDODAT PdoData0 = new UNPDODAT();
                UNPDODAT PdoData1 = new UNPDODAT();

                // PDO groups 1–4, 7–10 and 12–15 carry two 32-bit values. Groups 5 and 6 carry two
                // 16-bit values. Group 11 fills only the second value from the first data slot.
                // Other groups pass both values empty.
                switch (pdoGrp)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                    case 12:
                    case 13:
                    case 14:
                    case 15:
                        PdoData0.l = (IsLittleEndian) ? BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.PDO_DATA_INDX) : SwappedParam.Swap(BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.PDO_DATA_INDX));
                        PdoData1.l = (IsLittleEndian) ? BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.PDO_DATA_INDX + 4) : SwappedParam.Swap(BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.PDO_DATA_INDX + 4));
                        break;
                    case 5:
                    case 6:
                        PdoData0.us = (IsLittleEndian) ? BitConverter.ToUInt16(dataBuff, MMCConnectionStatics.PDO_DATA_INDX) : SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, MMCConnectionStatics.PDO_DATA_INDX));
                        PdoData1.us = (IsLittleEndian) ? BitConverter.ToUInt16(dataBuff, MMCConnectionStatics.PDO_DATA_INDX + 2) : SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, MMCConnectionStatics.PDO_DATA_INDX + 2));
                        break;
                    case 11:
                        PdoData1.l = (IsLittleEndian) ? BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.PDO_DATA_INDX) : SwappedParam.Swap(BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.PDO_DATA_INDX));
                        break;
                }
                // Call callback
                _pdr_cb(axisRef, pdoGrp, PdoData0, PdoData1);
               
            }
            catch (Exception)
            {
                _callbackData_err?.Invoke(MC_FUNC_IDS.PDORCV_EVT, (byte[])dataBuff.Clone());
            }
        }

        /// <summary>
        /// Decodes only the axis reference before calling the heartbeat callback.
        /// </summary>
        private void HeartbeatEventProcess(byte[] dataBuff)
        {
            if (_hb_cb != null)
            {
                try
                {
                    ushort axisRef = (IsLittleEndian) ?
                        BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) :
                        SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));
                    _hb_cb(axisRef);
                }
                catch (Exception)
                {
                    _callbackData_err?.Invoke(MC_FUNC_IDS.HBEAT_EVT, (byte[])dataBuff.Clone());
                }
            }
        }

        /// <summary>
        /// Passes the raw signed error state. MotionEndedEventProcess, by contrast, reduces the
        /// same field to a success flag.
        /// </summary>
        private void HomeEndedEventProcess(byte[] dataBuff)
        {
            if (_he_cb != null)
            {
                try
                {
                    ushort axisRef = (IsLittleEndian) ?
                   BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) :
                   SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));
                    short errState = (IsLittleEndian) ?
                    BitConverter.ToInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX) :
                    SwappedParam.Swap(BitConverter.ToInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX));//errState;
                    _he_cb(axisRef, errState);
                }
                catch (Exception)
                {
                    _callbackData_err?.Invoke(MC_FUNC_IDS.HOME_ENDED_EVT, (byte[])dataBuff.Clone());
                }
            }
        }

        private void MotionEndedEventProcess(byte[] dataBuff)
        {
            if (_me_cb != null)
            {
                try
                {
                    ushort axisRef = (IsLittleEndian) ? 
                    BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX):
                        SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));
                    short errState = (IsLittleEndian) ?
                    BitConverter.ToInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX) : 
                    SwappedParam.Swap(BitConverter.ToInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX));//errState;
                    // The callback receives true when the error state is 0.
                    _me_cb(axisRef, errState == 0);
                }
                catch (Exception)
                {
                    _callbackData_err?.Invoke(MC_FUNC_IDS.MOTIONENDED_EVT, (byte[])dataBuff.Clone());
                }
            }
        }

        /// <summary>
        /// The callback receives the whole datagram, already a copy made in GmasEventProcess, with
        /// the function ID still at its start. Exceptions from the callback are swallowed.
        /// </summary>
        private void UserEventProcess(byte[] dataBuff)
        {
            if (_us_cb != null)
            {
                try
                {
                   
                    _us_cb(dataBuff);
                }
                catch (Exception)
                {
                }
            }
        }

        private void AsyncReplyEventProcess(byte[] dataBuff)
        {
            // create reply
            MMC_CAN_REPLY_DATA_OUT rd;
            // The reply layout is picked by exact datagram length: the full reply structure, then
            // the 26-byte-style and 25-byte-style layouts, which are widened into the full
            // structure. Any other length goes to the data-error callback and no reply callback
            // runs.
            if (dataBuff.Length == MMC_CAN_REPLY_DATA_OUT.Size())
            {
                // The buffer is pinned only long enough for PtrToStructure to copy it into a
                // managed struct, so freeing the handle right after is enough.
                GCHandle pinnedPacket = GCHandle.Alloc(dataBuff, GCHandleType.Pinned);
                rd = (MMC_CAN_REPLY_DATA_OUT)Marshal.PtrToStructure(
                 pinnedPacket.AddrOfPinnedObject(), typeof(MMC_CAN_REPLY_DATA_OUT));

                pinnedPacket.Free();
            }
            else if (dataBuff.Length == MMC_CAN_REPLY_DATA_26_OUT.Size())
            {
                GCHandle gc = GCHandle.Alloc(dataBuff, GCHandleType.Pinned);
                var replay26 = (MMC_CAN_REPLY_DATA_26_OUT)Marshal.PtrToStructure(
                 gc.AddrOfPinnedObject(), typeof(MMC_CAN_REPLY_DATA_26_OUT));

                // The shorter layout is converted into the full structure by its constructor, so
                // every later branch works with one type.
                rd = new MMC_CAN_REPLY_DATA_OUT(replay26);
                gc.Free();
            }
            // Handle skip to end of table bug
            // only for compatibility with library v1.6.6
            else if (dataBuff.Length == MMC_CAN_REPLY_DATA_25_OUT.Size())
            {
                GCHandle gc = GCHandle.Alloc(dataBuff, GCHandleType.Pinned);
                MMC_CAN_REPLY_DATA_25_OUT replay25 = (MMC_CAN_REPLY_DATA_25_OUT)Marshal.PtrToStructure(
                 gc.AddrOfPinnedObject(), typeof(MMC_CAN_REPLY_DATA_25_OUT));
                rd = new MMC_CAN_REPLY_DATA_OUT(replay25);
                gc.Free();
            }
            else
            {
                _callbackData_err?.Invoke(MC_FUNC_IDS.ASYNC_REPLY_EVT, (byte[])dataBuff.Clone());
                return;
            }

            //If its an end of operation
            if (rd.usFunctionID == 0 && rd.usNumerator != 0)
            {
                try
                {
                    // Function ID 0 with a nonzero numerator completes a synchronous call. The
                    // single-axis callbacks run first and only then is WaitHandle set, so the
                    // thread woken in SendSyncMessage sees their effects. EventMask is not checked
                    // on this path.
                    var synCb = _sa_sync_cb;
                    if (synCb != null)
                    {
                        synCb(rd);
                        WaitHandle?.Set();
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
            //Else its just a callback reply
            else if (rd.usFunctionID == 0 && rd.usNumerator == 0)
            {
                // Function ID 0 with numerator 0 goes to the general async-reply handlers. A
                // nonzero function ID matches neither branch, and the parsed reply is dropped.
                if (_cb != null && EventMask != 0)
                {
                    try
                    {
                        // Each call gets a new reply object, so changes a handler makes to it
                        // never reach the parsed struct.
                        _cb(this, new MMC_CAN_REPLY_DATA_OUT(rd));
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex);
                    }
                }
            }

        }

        private void GlobalAsyncReplyEventProcess(byte[] dataBuff)
        {
            // The registration and mask are checked before the length. A wrong-size datagram is
            // therefore dropped silently, without reaching the data-error callback, when nothing
            // is registered or the mask is 0.
            if (_glb_async_replay_cb == null || EventMask == 0)
            {
                return;
            }
            if (dataBuff.Length == MMC_GLOBAL_ASYNC_REPLY_DATA_OUT.Size())
            {
                GCHandle pinnedPacket = GCHandle.Alloc(dataBuff, GCHandleType.Pinned);
                var rd = (MMC_GLOBAL_ASYNC_REPLY_DATA_OUT)Marshal.PtrToStructure(
                 pinnedPacket.AddrOfPinnedObject(), typeof(MMC_GLOBAL_ASYNC_REPLY_DATA_OUT));
                pinnedPacket.Free();
                try
                {
                    _glb_async_replay_cb(this, new MMC_GLOBAL_ASYNC_REPLY_DATA_OUT(rd));
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
            }
            else
            {
                _callbackData_err?.Invoke(MC_FUNC_IDS.GLOBAL_ASYNC_REPLY_EVT, (byte[])dataBuff.Clone());
                return;
            }

        }

        private void StopOnLimitEventProcess(byte[] dataBuff)
        {
            if (_stopOnLimit_cb == null)
            {
                return;
            }
            try
            {
                // Offsets are relative to MSG_DATA_INDX: axis reference at +2, limit position at
                // +6, stop position at +10.
                var axisRef = (IsLittleEndian) ?
                      BitConverter.ToUInt16(dataBuff, MMCConnectionStatics.MSG_DATA_INDX + 2) :
                      SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, MMCConnectionStatics.MSG_DATA_INDX + 2));

                // Both the limit and stop positions are read as unsigned 32-bit values.
                var limitPos = (IsLittleEndian) ?
                        BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.MSG_DATA_INDX + 6) :
                        SwappedParam.Swap(BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.MSG_DATA_INDX + 6));//Position in [position] units

                var stopPos = (IsLittleEndian) ?
                             BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.MSG_DATA_INDX + 10) :
                             SwappedParam.Swap(BitConverter.ToUInt32(dataBuff, MMCConnectionStatics.MSG_DATA_INDX + 10));//Position in [position] units

                _stopOnLimit_cb(axisRef, limitPos, stopPos);
            }
            catch (Exception)
            {
                _callbackData_err?.Invoke(MC_FUNC_IDS.STOP_ON_LIMIT_EVT, (byte[])dataBuff.Clone());
            }
        }

        private void NodeConnectedEventProcess(byte[] dataBuff)
        {
            if (_nodeConnected_cb != null)
            {
                try
                {
                    ushort axisRef = (IsLittleEndian) ?
                        BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) :
                        SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));
                    // Decodes only the axis reference before calling the node-connected callback.
                    _nodeConnected_cb(axisRef);
                }
                catch (Exception)
                {
                    _callbackData_err?.Invoke(MC_FUNC_IDS.NODE_CONNECTED_EVT, (byte[])dataBuff.Clone());
                }
            }
        }

        private void NodeInitFinishedEventProcess(byte[] dataBuff)
        {
            if (_nodeInitFinishedLimit_cb != null)
            {
                try
                {
                    ushort axisRef = (IsLittleEndian) ?
                        BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX) :
                        SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.AXIS_REF_INDX));
                    // The 16-bit value at ERROR_STATE_POS_INDX is read as unsigned here and passed
                    // as an error count.
                    ushort errorsCount = (IsLittleEndian) ?
                       BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX) :
                       SwappedParam.Swap(BitConverter.ToUInt16(dataBuff, (int)MMCConnectionStatics.ERROR_STATE_POS_INDX));
                    _nodeInitFinishedLimit_cb(axisRef, errorsCount);
                }
                catch (Exception)
                {
                    _callbackData_err?.Invoke(MC_FUNC_IDS.NODE_INIT_FINISHED_EVT, (byte[])dataBuff.Clone());
                }
            }
        }


        /// <summary>
        /// The delegate is copied first so a concurrent re-registration cannot null it between the
        /// check and the call. Nothing fires without an input parameter, because the command ID and
        /// axis name come from it.
        /// </summary>
        internal void FireComFail(IInParam inParam, LibraryErrors libError = LibraryErrors.MMC_LIB_SEND_ERR, MMCErrors mmcError = MMCErrors.NC_OK)
        {
            var comFailEv = _com_fail_cb;
            if (comFailEv != null && inParam != null)
            {
                comFailEv(inParam.CommandID, DestinationAddress, inParam.AxisName, libError, mmcError);
            }
        }
        #endregion

       

        #region Registration for Calbacks

        public void RegisterEndMotionEvent(MotionEndEvent cb)
        {
            // Registering replaces any earlier handler. Only the async-reply and single-axis
            // events combine handlers with +=.
            _me_cb = cb;
        }

        public void RegisterGlobalAsyncReplay(GlobalAsyncReplayCallback cb)
        {
            _glb_async_replay_cb = cb;
        }

        public void RegisterEndHomingEvent(HomingEndEvent cb)
        {
            _he_cb = cb;
        }

        public void RegisterHBeatEvent(HBeatEventCallback cb)
        {
            _hb_cb = cb;
        }

        public void RegisterPdoRcvEvent(PdoRcvEventCallback cb)
        {
            _pdr_cb = cb;
        }

        public void RegisterErrorState(ErrorStateEventCallback cb)
        {
            _es_cb = cb;
        }

        /// <summary>
        /// Replaces the communication-failure handler outright. Passing null disables the
        /// notification.
        /// </summary>
        public void RegisterCommunicationFail(CommunicationFailEvent cb)
        {
            _com_fail_cb = cb;
        }

        public void RegisterEmergencyEvent(EmergencyEventCallback cb)
        {
            _emr_cb = cb;
        }

        public void RegisterTouchProbeEnd(TouchProbeEndCallback cb)
        {
            _tpe_cb = cb;
        }

        public void RegisterModbusWrite(ModbusWriteCallback cb)
        {
            _mdbw_cb = cb;
        }

        public void RegisterUserProgram(UserProgramEventCallback cb)
        {
            _us_cb = cb;
        }

        public void RegisterTableUnderflow(TableUnderflowEventCallback cb)
        {
            _uf_cb = cb;
        }

        /// <summary>
        /// Receives malformed or undecodable datagrams from every decoder. It runs on the listener
        /// thread, the event worker or a pool thread, depending on where decoding failed.
        /// </summary>
        public void RegisterUDPDataError(UDPCallbackDataError cb)
        {
            _callbackData_err = cb;
        }

        public void RegisterPolicyEnded(PolicyEndedCallback cb)
        {
            _policyEnded_cb = cb;
        }

        public void RegisterFBNotification(FBNotificationEventCallback cb)
        {
            _fbNotification_cb = cb;
        }

        public void RegisterStopOnLimit(StopOnLimitEventCallback cb)
        {
            _stopOnLimit_cb = cb;
        }

        public void RegisterNodeConnected(NodeConnectedEventCallback cb)
        {
            _nodeConnected_cb = cb;
        }

        public void RegisterNodeInitFinished(NodeInitFinishedEventCallback cb)
        {
            _nodeInitFinishedLimit_cb = cb;
        }

        public void RegisterAsyncReplyEvent(cbFunc cb)
        {
            if (cb != null)
            {
                // Null handlers are ignored, so registering null cannot clear the list.
                _cb += cb;
            }
        }

        /// <summary>
        /// Removing a handler that was never added leaves the list unchanged.
        /// </summary>
        public void UnregisterAsyncReplyEvent(cbFunc cb)
        {
            if (cb != null)
            {
                _cb -= cb;
            }
        }

        /// <summary>
        /// SendSyncMessage adds its callback here and removes it through UnregisterSingleAxisEvent
        /// on every exit path after registration.
        /// </summary>
        public void RegisterSingleAxisEvent(SingleAxisCBFunc cb)
        {
            if (cb != null)
            {
                _sa_sync_cb += cb;
            }
        }

        public void UnregisterSingleAxisEvent(SingleAxisCBFunc cb)
        {
            if (cb != null)
            {
                _sa_sync_cb -= cb;
            }
        }
        #endregion
    }
}
