/*
 * Runs one AUX packet session over a serial or TCP communicator. Outgoing bytes go through
 * WriteBytes, and a second packet reader re-parses them to raise PacketSent. Incoming bytes are
 * pulled by ReadAvailableBytes into the incoming reader until it yields a packet.
 * SendReceiveVerified wraps one exchange in optional RTS/CTS handshaking and filters responses by
 * receiver, command, sender and payload size, and SendReceiveRetry repeats it on TimeoutException.
 * A connect call must come first, since it builds the port and both readers, and each connect
 * resets the counters and the round-trip histogram.
 */
using System;
using System.Text;
using System.IO.Ports;
using TalviRen.Maths;
using NLog;
using System.Diagnostics;
using System.Threading;
using System.Net.Sockets;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// These are the signatures for the session events. The discarded-bytes event reports only what
    /// the incoming reader drops, along with the scanner result behind it. The retry event gets the
    /// attempt number, counted from one, and the total attempt count.
    /// </summary>
    public delegate void ReceivedBytesEventHandler(byte[] bytes);
    public delegate void SendingBytesEventHandler(byte[] bytes);
    public delegate void PacketReceivedEventHandler(AuxPacket packet);
    public delegate void PacketSentEventHandler(AuxPacket packet);
    public delegate void DiscardedBytesEventHandler(AuxPacketScannerResult reason, int numBytesDiscarded);
    public delegate void RetryPacketExchangeEventHandler(int retryNumber, int maxRetry);

    /// <summary>
    /// Handling receive/send of bytes; packet management; retries;
    /// and statistics.
    /// </summary>
    public class AuxCommSession : IAuxCommSession, IDisposable
    {

        /// <summary>
        /// _sessionLog traces each exchange step with elapsed PktTime values, while _byteLog
        /// records every raw SEND and RECV as hex at Debug level.
        /// </summary>
        private NLog.Logger _sessionLog;
        private NLog.Logger _byteLog;

        /// <summary>
        /// Logger names of this session: "AuxCommSession" and "AuxCommSessionBytes", each followed by
        /// the session identifier given to the constructor.
        /// </summary>
        public string SessionLogID { get; private set; }
        public string ByteLogID { get; private set; }

        /// <summary>
        /// This baud rate is used by Connect(string) and by SolvavoKit when it opens a serial port.
        /// </summary>
        public const int PC_PORT_BAUD_RATE = 19200;
        /// <summary>
        /// This is null before the first connect and after Disconnect, KillConnection or Dispose.
        /// Several members dereference it without a check, so they need a connect first.
        /// </summary>
        private ICommunicator _port;
        /// <summary>
        /// _packetReader parses incoming bytes into responses, and _outgoingPacketReader parses our
        /// own written bytes only to raise PacketSent. Both are rebuilt on every connect.
        /// </summary>
        private SolvavoPacketReader _packetReader;
        private SolvavoPacketReader _outgoingPacketReader;

        /// <summary>
        /// Instantiate an AuxCommSession. Set isDeltaT to true to disable
        /// RTS/CTS signaling and echo handling.
        /// </summary>
        public AuxCommSession(bool isDeltaT,
            int maxAllowedDataLength = -1, string sessionIdentifier = "")
        {
            // The identifier suffix lets several sessions log under separate logger names.
            SessionLogID = "AuxCommSession" + sessionIdentifier;
            ByteLogID = "AuxCommSessionBytes" + sessionIdentifier;
            _sessionLog = LogManager.GetLogger(SessionLogID);
            _byteLog = LogManager.GetLogger(ByteLogID);
            VerifyResponseCommand = true;
            // Both RTS/CTS and echo handling follow isDeltaT. UseRtsCts can still be overridden
            // afterwards, as SolvavoKit does.
            if (isDeltaT)
            {
                UseRtsCts = false;
                ExpectEcho = false;
            }
            else
            {
                UseRtsCts = true;
                ExpectEcho = true;
            }
            // Filtering by command and by sender is on by default, so SendReceiveVerified skips
            // mismatching responses until its read window ends.
            this.VerifyResponseSenderAddress = true;
            // SendReceiveRetry treats this as the total number of attempts, so 3 means one send
            // plus up to two resends.
            this.NumRetries = 3;
            // These 300 ms bound each response read and also the outer scan window in
            // SendReceiveVerified.
            this.PacketReadTimeoutMsec = 300;
            SleepAfterResponseMsec = 0;
            // Only a negative value picks the default of 13 data bytes. A value of 0 is kept and
            // handed to both packet readers at connect time.
            if (maxAllowedDataLength < 0)
                maxAllowedDataLength = 13;
            this.MaxAllowedDataLength = maxAllowedDataLength;

            // Holds the round-trip time in msec of each verified response, and GetCommStatsString
            // prints its non-empty bins.
            RoundTripTimeMsecHistogram = new Maths.Histogram(300, 0, 3000);
        }

        public int MaxAllowedDataLength { get; private set; }

        #region IDisposable Members

        /// <summary>
        /// Disposes the port without calling Close and swallows any exception it throws, like
        /// KillConnection. Afterwards IsConnected is false.
        /// </summary>
        public void Dispose()
        {
            if (_port != null)
            {
                try
                {
                    _port.Dispose();
                }
                catch(Exception)
                {

                }
                _port = null;
            }
        }

        #endregion

        #region Events
        

        public event ReceivedBytesEventHandler ReceivedBytes;
        public event SendingBytesEventHandler SendingBytes;
        public event PacketReceivedEventHandler PacketReceived;
        public event PacketSentEventHandler PacketSent;
        public event DiscardedBytesEventHandler DiscardedBytes;
        public event RetryPacketExchangeEventHandler RetryPacketExchange;
        #endregion

        /// <summary>
        /// False before any connect and after the port is released, since every release path sets
        /// _port to null.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return _port != null && _port.IsOpen;
            }
        }

        /// <summary>
        /// True if RTS/CTS signaling is recommended with this device when
        /// communicating with a PC.
        /// </summary>
        public bool UseRtsCts { get; set; }

        /// <summary>
        /// True if our own bytes when echoed back when reading from the port
        /// should be ignored.
        /// </summary>
        public bool ExpectEcho { get; set; }

        /// <summary>
        /// When set, any responses that have from addresses that don't match what
        /// we expect will not be returned but we'll keep trying to read in for correct ones until timeout.
        /// </summary>
        public bool VerifyResponseSenderAddress { get; set; }

        /// <summary>
        /// When set, responses whose command differs from the one sent are skipped.
        /// </summary>
        public bool VerifyResponseCommand { get; set; }

        /// <summary>
        /// Set or query the status of the RTS line, if connected.
        /// </summary>
        public bool RtsLine
        {
            // The getter reads the port directly, so it needs a connection, whereas the setter
            // ignores the call when no port exists.
            get
            {
                return _port.RtsEnable;
            }
            set
            {
                if (_port != null)
                {
                    _port.RtsEnable = value;
                }
            }
        }

        public bool CtsStatus
        { get { return _port.CtsHolding; } }

        /// <summary>
        /// True when the port reports unread bytes, which only the read methods below pull in.
        /// </summary>
        public bool BytesWaiting
        {
            get
            {
                return _port.BytesToRead > 0;
            }
        }

        public int NumRetries { get; set; }

        /// <summary>
        /// Incremented once per failed attempt in SendReceiveRetry, including the final one, and
        /// cleared on each connect.
        /// </summary>
        public int TotalRetries { get; private set; }

        public int PacketReadTimeoutMsec { get; set; }

        /// <summary>
        /// Counts only packets written through SendPacket; WriteBytes and WriteByte calls leave it
        /// unchanged.
        /// </summary>
        public int NumPacketsSent { get; private set; }

        public Histogram RoundTripTimeMsecHistogram { get; private set; }

        /// <summary>
        /// SendReceiveRetry sleeps this long before every attempt, including the first.
        /// </summary>
        public int SleepAfterResponseMsec { get; set; }

        /// <summary>
        /// Wait after sending, before reading the response.
        /// </summary>
        public int SleepBeforeReceiveMsec { get; set; }

        /// <summary>
        /// Clears the statistics, drops any existing port and builds fresh packet readers sized by
        /// MaxAllowedDataLength. Every connect variant runs it first, so reader buffers and
        /// counters never carry over between connections.
        /// </summary>
        private void ResetConnection()
        {
            NumPacketsSent = 0;
            TotalRetries = 0;
            this.RoundTripTimeMsecHistogram.Clear();

            Disconnect();
            _packetReader = new SolvavoPacketReader(this.MaxAllowedDataLength);
            // Only the incoming reader's discards are forwarded to DiscardedBytes.
            _packetReader.DiscardedBytes += new DiscardedBytesEventHandler(_packetReader_DiscardedBytes);

            _outgoingPacketReader = new SolvavoPacketReader(this.MaxAllowedDataLength);
            _outgoingPacketReader.PacketFinishTimeoutMilliseconds = 10000; // super low activity, might need lots of time
        }

        public void Connect(string comPortName)
        {
            ConnectSerial(comPortName, PC_PORT_BAUD_RATE);
        }

        /// <summary>
        /// Open the serial port for communications. Leave it open until
        /// Disconnect() is called
        /// </summary>
        /// <param name="comPortName">Eg, "COM3"</param>
        /// <param name="baudRate">Serial port baud rate</param>
        public void ConnectSerial(string comPortName, int baudRate)
        {
            ResetConnection();
            _port = new SerialCommunicator(comPortName, baudRate);
            _port.Open();
            _port.ReadTimeoutMsec = 300;
            _port.WriteTimeoutMsec = 300;
            // With RTS/CTS in use, RTS starts low, and SendReceiveVerified raises it only around
            // each send.
            if (UseRtsCts)
                RtsLine = false;
        }

        public void ConnectTcp(string host, int port)
        {
            ResetConnection();
            _port = new TcpCommunicator(host, port);
            _port.Open();
            _port.ReadTimeoutMsec = 300;
            _port.WriteTimeoutMsec = 300;
        }

        /// <summary>
        /// Wraps a socket supplied by the caller. Unlike the host/port overload, no Open call is
        /// made here.
        /// </summary>
        public void ConnectTcp(Socket socket)
        {
            ResetConnection();
            _port = new TcpCommunicator(socket);
            _port.ReadTimeoutMsec = 300;
            _port.WriteTimeoutMsec = 300;
        }

        /// <summary>
        /// Closes an open port before disposing it. Exceptions from Close or Dispose are not caught
        /// here, unlike in KillConnection.
        /// </summary>
        public void Disconnect()
        {
            if (_port == null)
                return;

            if (_port.IsOpen)
                _port.Close();
            _port.Dispose();
            _port = null;
        }

        /// <summary>
        /// Disposes the port but squelches the SerialPort.Dispose bug where it seems to
        /// cause the system to hang.
        /// </summary>
        public void KillConnection()
        {
            if (_port == null)
                return;

            try
            {
                _port.Dispose();
            }
            catch(Exception)
            {

            }
            _port = null;
        }

        /// <summary>
        /// Do not use except for testing unexpected port errors!!!
        /// Write a byte directly to the serial port but don't use the AUX protocol
        /// </summary>
        /// <param name="b">The byte to write</param>
        public void WriteByte(byte b)
        {
            byte[] sendBytes = new byte[] { b };
            WriteBytes(sendBytes);
        }

        /// <summary>
        /// SendPacket uses this raw write path. SendingBytes fires before the write, and PacketSent
        /// fires after it for each packet the outgoing reader can now complete. Single bytes sent
        /// through WriteByte therefore raise PacketSent only once a whole packet has gone out.
        /// </summary>
        public void WriteBytes(byte[] bytes)
        {
            OnSendingBytes(bytes);
            _byteLog.Debug("SEND: " + StringUtil.ToHexString(bytes));
            _port.Write(bytes, 0, bytes.Length);
            _outgoingPacketReader.AddBytes(bytes);
            // Loops because one write may complete more than one packet.
            while (_outgoingPacketReader.LookForPacket())
            {
                OnPacketSent(_outgoingPacketReader.LastPacket);
            }
        }

        /// <summary>
        /// Returns a valid AuxPacket if new bytes have been received
        /// since last time ReadPacket() was called, and we're able to parse
        /// a valid packet from those bytes.
        /// Returns null if no packet is available from the incoming bytes.
        /// </summary>
        public AuxPacket ReadNextPacketIfAvailable()
        {
            // A zero timeout still makes at least one read pass.
            return ReadNextValidPacket(0);
        }

        /// <summary>
        /// Read available bytes from port and try to construct a valid
        /// packet. Read multiple times if timeoutMsec is non-zero. Return null if
        /// no packet is available from the incoming bytes, or the timeout
        /// expires.
        /// </summary>
        /// <param name="timeoutMsec">How long to keep reading, in milliseconds</param>
        public AuxPacket ReadNextValidPacket(int timeoutMsec)
        {
            // Each pass drains whatever the port holds into the incoming reader and asks it for
            // one packet, returning the first packet found.
            Stopwatch stopWatch = Stopwatch.StartNew();
            while (true)
            {
                byte[] incomingBytes = ReadAvailableBytes();
                _packetReader.AddBytes(incomingBytes);
                if (_packetReader.LookForPacket())
                {
                    OnPacketReceived(_packetReader.LastPacket);
                    return _packetReader.LastPacket;
                }
                // The timeout is checked only after an attempt and uses a strict comparison. With
                // timeoutMsec 0, a pass that ends within the first millisecond sleeps 10 ms and
                // runs once more.
                if (stopWatch.ElapsedMilliseconds > timeoutMsec)
                    return null;
                Thread.Sleep(10);
            }
        }

        public void SendPacket(AuxPacket packet)
        {
            // Serialised in PC-port framing with a checksum. NumPacketsSent increments only if the
            // write returns without throwing.
            WriteBytes(packet.ToBytes(SolvavoProtocolMode.PCPort).ToArray());
            NumPacketsSent++;
        }

        public void SendPacket(AuxAddress sourceAddress, AuxAddress receiverAddress,
            GenericAuxCommand command, params byte[] dataBytes)
        {
            AuxPacket packet = new AuxPacket(sourceAddress, receiverAddress, command, dataBytes);
            SendPacket(packet);
        }

        /// <summary>
        /// Performs one exchange with no retry: optional RTS/CTS handshake, a send from
        /// AuxAddress.Computer, then reads until a matching response arrives. Handshake and read
        /// timeouts surface as TimeoutException, which SendReceiveRetry catches to resend.
        /// </summary>
        public AuxPacket SendReceiveVerified(AuxAddress receiverAddress, GenericAuxCommand command,
            int[] expectedResponsePayloadSizes,
            params byte[] dataBytes)
        {
            // packetSW spans the handshake, the send and the read, so the histogram records the
            // full exchange time.
            Stopwatch packetSW = Stopwatch.StartNew();
            _sessionLog.Trace("-");                              

            try
            {
                // Sets RTS low and waits up to 500 ms for CTS to drop, then sets RTS high and
                // waits up to 200 ms for CTS to rise. Either wait failing throws TimeoutException
                // before anything is sent.
                if (UseRtsCts)
                {
                    RtsLine = false;
                    var sw = Stopwatch.StartNew();
                    // Ensure CTS line is clear
                    // (unfortunately there seems to sometimes be a delay
                    // between RTS going false and CTS following)
                    while (_port.CtsHolding)
                    {
                        if (sw.ElapsedMilliseconds > 500)
                        {
                            _sessionLog.Warn("Timed out waiting for CTS to clear");
                            throw new TimeoutException("Timed out waiting for CTS to clear");
                        }
                        Thread.Sleep(5);
                    }
                    _sessionLog.Trace("PktTime {0}: CTS seen to be clear", packetSW.ElapsedMilliseconds);
                    // pull RTS high to signal 232 traffic with TX232
                    RtsLine = true;
                    sw = Stopwatch.StartNew();
                    while (!_port.CtsHolding)
                    {
                        if (sw.ElapsedMilliseconds > 200)
                        {
                            _sessionLog.Warn("Timed out waiting for CTS to respond");
                            throw new TimeoutException("Timed out waiting for CTS to respond");
                        }
                        Thread.Sleep(1);
                    }
                    _sessionLog.Trace("PktTime {0}: RTS/CTS pulled high", packetSW.ElapsedMilliseconds);
                }
    
                var sourceAddress = AuxAddress.Computer;
                _sessionLog.Trace("PktTime {0}: SendPacket {1} -> {2}: {3} {4}", packetSW.ElapsedMilliseconds,
                    sourceAddress, receiverAddress, command, StringUtil.ToHexString(dataBytes));
                SendPacket(sourceAddress, receiverAddress, command, dataBytes);
                _sessionLog.Trace("PktTime {0}: SendPacket finished", packetSW.ElapsedMilliseconds);
            }
            finally
            {
                // Runs even when the handshake or the send throws, so RTS is returned low after
                // every attempt.
                if(UseRtsCts)
                {
                    // specced time 14ms @ 38400
                    Thread.Sleep(20);
                    _sessionLog.Trace("PktTime {0}: Sleep finished", packetSW.ElapsedMilliseconds);
                    // take RTS low so that 232 <-> 485 converter can
                    // switch over to receive mode
                    try
                    {
                        // Exceptions from lowering RTS are swallowed so they cannot replace an
                        // exception already propagating from the try block.
                        RtsLine = false;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            
            if (SleepBeforeReceiveMsec > 0)
                Thread.Sleep(SleepBeforeReceiveMsec);

            // read until we get a valid packet        
            int numScans = 0;
            var packetScanTimer = Stopwatch.StartNew();
            // numScans < 1 guarantees one scan even when PacketReadTimeoutMsec is 0. Further scans
            // happen only after a packet was skipped. With 300 ms, a packet for another receiver
            // at 100 ms is skipped and scanning goes on until 300 ms after the send.
            while (numScans < 1 || packetScanTimer.ElapsedMilliseconds < PacketReadTimeoutMsec)
            {
                // Each scan can itself wait up to PacketReadTimeoutMsec, so the whole read phase
                // may take up to about twice that value.
                AuxPacket response = ReadNextValidPacket(PacketReadTimeoutMsec);

                _sessionLog.Trace("PktTime {0}: ReadNextValidPacket finished", packetSW.ElapsedMilliseconds);
                numScans++;
                // If one scan finds no packet at all, the exchange ends at once without further
                // scans.
                if (response == null)
                {
                    _sessionLog.Warn("Timed out waiting for AuxPacket");
                    throw new TimeoutException("Timed out waiting for response from device");
                }
                _sessionLog.Trace("PktTime {0}: Got packet {1}", packetSW.ElapsedMilliseconds, response);
                if (response.ReceiverAddress != AuxAddress.Computer)
                {
                    _sessionLog.Trace("PktTime {0}: Ignoring packet intended for {1}", packetSW.ElapsedMilliseconds, response.ReceiverAddressName);
                    continue;
                }


                if (VerifyResponseCommand && (byte)response.Command != command.Byte)
                {
                    _sessionLog.Trace("PktTime {0}: Ignoring packet with command {1} (looking for {2})", packetSW.ElapsedMilliseconds, response.Command, command);
                    continue;
                }
                if (VerifyResponseSenderAddress && response.SourceAddress != receiverAddress)
                {
                    _sessionLog.Trace("PktTime {0}: Ignoring packet from address {1} (looking for {2})", packetSW.ElapsedMilliseconds, response.SourceAddress, receiverAddress);
                    continue;
                }
                // A null or empty list accepts any payload size. Otherwise the data byte count
                // must match one entry, so {1} rejects a 2-byte reply.
                if (expectedResponsePayloadSizes != null && expectedResponsePayloadSizes.Length > 0 && Array.IndexOf<int>(expectedResponsePayloadSizes, response.DataBytes.Count) == -1)
                {
                    _sessionLog.Trace("PktTime {0}: Ignoring packet with {1} data bytes (looking for {2})", packetSW.ElapsedMilliseconds, response.DataBytes.Count, StringUtil.ArrayToString(expectedResponsePayloadSizes));
                    continue;
                }
                RoundTripTimeMsecHistogram.AddValue(packetSW.ElapsedMilliseconds);
                return response;
            }
            // Reached only when every scan in the window found a packet but a filter skipped each
            // one.
            _sessionLog.Warn("Timed out waiting for valid response after {0} msec and {1} scan attempts", packetScanTimer.ElapsedMilliseconds, numScans);
            throw new TimeoutException("Timed out waiting for valid response from device");
        }

        /// <summary>
        /// Calls SendReceiveVerified up to NumRetries times in total, and only TimeoutException
        /// leads to another attempt; other exceptions propagate at once. With NumRetries 3, three
        /// failures raise RetryPacketExchange(2,3) and (3,3), add 3 to TotalRetries and end in
        /// TimeoutException. With NumRetries 0 or less it throws without sending.
        /// </summary>
        public AuxPacket SendReceiveRetry(AuxAddress receiverAddress,
            GenericAuxCommand command, int[] expectedResponsePayloadSizes,
            params byte[] dataBytes)
        {
            // forward to verified 
            int retryCounter = 0;


            for (; retryCounter < NumRetries; retryCounter++)
            {
                // The warning and event fire before each resend, never before the first attempt.
                if (retryCounter > 0)
                {
                    _sessionLog.Warn("Retry sending packet, attempt #{0} of {1}", retryCounter + 1, NumRetries);
                    OnRetryPacketExchange(retryCounter+1, NumRetries);
                }
                try
                {
                    if (SleepAfterResponseMsec > 0)
                        Thread.Sleep(SleepAfterResponseMsec);
                    AuxPacket response = SendReceiveVerified(receiverAddress, command,
                        expectedResponsePayloadSizes, dataBytes);
                    return response;
                }
                catch (TimeoutException)
                {
                    // we're in a retry loop, so swallow the exception
                }
                TotalRetries++;
            }
            string msg = string.Format("No response after {0} attempts. Address: {1}, Command: {2}",
                NumRetries, receiverAddress, command);
            _sessionLog.Error(msg);
            throw new TimeoutException(msg);
        }

        /// <summary>
        /// Convenience overload for a single accepted payload size.
        /// </summary>
        public AuxPacket SendReceiveRetry(AuxAddress receiverAddress,
            GenericAuxCommand command, int expectedResponsePayloadSize,
            params byte[] dataBytes)
        {
            return SendReceiveRetry(receiverAddress, command, new int[] {expectedResponsePayloadSize}, dataBytes);
        }

        /// <summary>
        /// Reads straight from the port, bypassing the packet reader, the byte log and
        /// ReceivedBytes. The result is trimmed to the count the port actually returned.
        /// </summary>
        public byte[] ReadRawBytes(int numBytes)
        {
            byte[] bytes = new byte[numBytes];
            int numActuallyRead = _port.Read(bytes, 0, numBytes);
            Array.Resize<byte>(ref bytes, numActuallyRead);
            return bytes;
        }

        /// <summary>
        /// Builds a report with the packet and retry counts, one line per non-empty histogram bin,
        /// the count below the first bin, and the current retry and timeout settings.
        /// </summary>
        public string GetCommStatsString()
        {
            Histogram h = this.RoundTripTimeMsecHistogram;
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("{0} packets sent", NumPacketsSent));
            sb.AppendLine(string.Format("{0} retries", TotalRetries));

            for (int i = 0; i < h.NumBins; i++)
            {
                int numSamplesInThisBin = h.GetValue(i);
                if (numSamplesInThisBin == 0)
                    continue;
                double minRange;
                double maxRange;
                h.GetBinRange(i, out minRange, out maxRange);
                sb.AppendLine(string.Format("{0} < {1}: {2}",
                    minRange, maxRange, numSamplesInThisBin));
            }

            sb.AppendLine(string.Format("< {0}: {1}", h.FirstBinMinValue, h.NumTooSmall));
            sb.AppendLine(string.Format("Number of times to retry: {0}", this.NumRetries));
            sb.AppendLine(string.Format("Timeout: {0}", PacketReadTimeoutMsec));

            return sb.ToString();
        }

        #region Private
        /// <summary>
        /// Each On* method invokes its event only when a handler is attached.
        /// </summary>
        protected void OnReceivedBytes(byte[] bytes)
        {
            if (ReceivedBytes != null)
                ReceivedBytes(bytes);
        }

        protected void OnSendingBytes(byte[] bytes)
        {
            if (SendingBytes != null)
                SendingBytes(bytes);
        }

        protected void OnPacketReceived(AuxPacket packet)
        {
            if (PacketReceived != null)
                PacketReceived(packet);
        }

        protected void OnPacketSent(AuxPacket packet)
        {
            if (PacketSent != null)
                PacketSent(packet);
        }

        protected void OnRetryPacketExchange(int retryNumber, int maxRetry)
        {
            if (RetryPacketExchange != null)
                RetryPacketExchange(retryNumber, maxRetry);
        }

        protected void OnDiscardedBytes(AuxPacketScannerResult reason, int numBytesDiscarded)
        {
            if (DiscardedBytes != null)
                DiscardedBytes(reason, numBytesDiscarded);
        }

        /// <summary>
        /// Returns an empty array, with no log line or event, when nothing is waiting. Otherwise it
        /// copies just the bytes Read returned, logs them and raises ReceivedBytes; 12 reported but
        /// 8 read gives an 8-byte array.
        /// </summary>
        private byte[] ReadAvailableBytes()
        {
            int numBytesAvailable = _port.BytesToRead;
            if (numBytesAvailable == 0)
                return new byte[0];

            byte[] bytes = new byte[numBytesAvailable];
            int numBytesRead = _port.Read(bytes, 0, numBytesAvailable);
            byte[] receivedBytes = new byte[numBytesRead];
            for (int i = 0; i < numBytesRead; i++)
                receivedBytes[i] = bytes[i];

            _byteLog.Debug("RECV: " + StringUtil.ToHexString(receivedBytes));
            OnReceivedBytes(receivedBytes);
            return receivedBytes;
        }

        /// <summary>
        /// Relays discards from the incoming reader, to which ResetConnection subscribes it.
        /// </summary>
        private void _packetReader_DiscardedBytes(AuxPacketScannerResult reason, int numBytesToDiscard)
        {
            OnDiscardedBytes(reason, numBytesToDiscard);
        }
        #endregion

    }
}
