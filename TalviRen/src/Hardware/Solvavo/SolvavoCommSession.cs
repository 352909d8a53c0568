using System;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Threading;
using System.Xml.Serialization;
using TalviRen.Extensions;
using TalviRen.Serial.Mono;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Represents a session with a SOLVAVO-compatible device for communicating address/command/payload packets with
    /// built-in checksums, and includes facilities for timeouts and retries on failure. Obviates the need to
    /// understand the byte format of packets -- just construct and read SolvavoPacket objects.
    /// </summary>
    public class SolvavoCommSession : IDisposable, ISolvavoCommSession
    {
        public const int PC_PORT_BAUD_RATE = 19200;

        private SerialPort _port;
        private SolvavoPacketReader _packetReader;
        private SolvavoPacketReader _outgoingPacketReader;        
        static NLog.Logger sessionLogger = NLog.LogManager.GetLogger("SolvavoCommSession");
        static NLog.Logger byteLogger = NLog.LogManager.GetLogger("SolvavoCommSessionBytes");
        
        #region Events

        public event ReceivedBytesEventHandler ReceivedBytes;

        public event SendingBytesEventHandler SendingBytes;

        public event PacketReceivedEventHandler PacketReceived;

        public event PacketSentEventHandler PacketSent;

        public event DiscardedBytesEventHandler DiscardedBytes;

        public event RetryPacketExchangeEventHandler RetryPacketExchange;

        public event SerialPinChangedEventHandler SerialPinChanged;
        #endregion

        #region Public fields

        /// <summary>
        /// True if the underlying comm port is open. Note, this doesn't know what the other side of the port is connected to.
        /// </summary>
        public bool IsConnected { get { return _port != null && _port.IsOpen; } }

        /// <summary>
        /// If true, hardware flow control is used (RTS/CTS)
        /// </summary>
        public Boolean UseRtsCts { get; set; }

        /// <summary>
        /// Expect a RTS/CTS echo from the GPS
        /// </summary>
        public Boolean ExpectEcho { get; set; }
        
        /// <summary>
        /// Controls the value of the RTS (Request To Send) line. Setting this to "true" (high)
        /// typically means that the computer is ready to receive. Querying this value will show
        /// what the computer believes the state of the RTS line is, but note that this is an output
        /// pin and the computer can set this line arbitrarily -- there is nothing that the hardware
        /// reports, so it's possible (for example), that after setting this to true, the computer
        /// will immediately start sending data.
        /// </summary>
        public Boolean RtsLine
        {
            // Unlike the setter, the getter does not check for null and throws if called before
            // Connect or after Disconnect.
            get { return _port.RtsEnable; }
            set { if (_port != null) _port.RtsEnable = value; }
        }

        /// <summary>
        /// CtsHolding and BytesWaiting read the port directly, so both throw when no port is open.
        /// </summary>
        public Boolean CtsStatus { get { return _port.CtsHolding; } }

        /// <summary>
        /// Returns true if the device is currently sending data.
        /// </summary>
        public Boolean BytesWaiting { get { return _port.BytesToRead > 0; } }

        /// <summary>
        /// Gets or sets the number of retries attempted to get a packet.
        /// </summary>
        public int NumRetries { get; set; }

        /// <summary>
        /// Gets the total number of times this session has had to retry communication to get a valid packet.
        /// </summary>
        public int TotalRetries { get; private set; }

        /// <summary>
        /// When trying to receive a packet, the maximum time to wait for that packet to arrive
        /// </summary>
        public int PacketReadTimeoutMsec { get; set; }

        /// <summary>
        /// Total number of outgoing packets to the device
        /// </summary>
        public int NumPacketsSent { get; private set; }

        #endregion

        /// <summary>
        /// Initializes and opens a session on the specified port.
        /// </summary>
        /// <param name="comPortName"></param>
        public void Connect(string comPortName)
        {
            NumPacketsSent = 0;
            TotalRetries = 0;

            Disconnect();                            
            // Disconnect runs first so a second Connect closes and disposes the old port before a
            // new one is opened; counters are reset even if opening then fails.
            _port = new SerialPort(comPortName, PC_PORT_BAUD_RATE, Parity.None, 8, StopBits.One);
            _port.Open();
            // Timeouts are set after Open, so a blocking Read or Write on this port gives up after
            // 300 ms rather than waiting forever.
            _port.ReadTimeout = 300;
            _port.WriteTimeout = 300;
            _port.PinChanged += _port_PinChanged;

            if (UseRtsCts)
            {
                // With flow control, RTS starts low so the line is not held as a send request
                // until SendReceiveVerified raises it.
                RtsLine = false;
            }
        }           

        /// <summary>
        /// Disconnect from the device.
        /// </summary>
        public void Disconnect()
        {
            if (_port == null) return;

            if (_port.IsOpen)
            {
                _port.Close();
            }
            _port.Dispose();
            _port = null;
        }

        /// <summary>
        /// Close the port immediately without saying goodbye to the device.
        /// </summary>
        public void KillConnection()
        {
            if (_port == null) return;
            try
            {
                _port.Dispose();
            }
            catch
            {
                // Don't care.
            }
            _port = null;
        }

        /// <summary>
        /// Sends a single byte.
        /// </summary>
        /// <param name="b"></param>
        public void WriteByte(byte b)
        {
            byte[] bytes = { b };
            WriteBytes(bytes);
        }

        /// <summary>
        /// Sends a series of bytes.
        /// </summary>
        /// <param name="bytes"></param>
        public void WriteBytes(byte[] bytes)
        {
            OnSendingBytes(bytes);
            byteLogger.Debug("SEND: " + StringUtil.ToHexString(bytes));
            _port.Write(bytes, 0, bytes.Length);
            // Outgoing bytes go through their own reader so PacketSent fires once per complete
            // packet, even when a packet is written across several WriteBytes calls.
            _outgoingPacketReader.AddBytes(bytes);
            // One write may complete more than one packet, so every packet found is reported
            // before returning.
            while (_outgoingPacketReader.LookForPacket())
            {
                OnPacketSent(_outgoingPacketReader.LastPacket);
            }
        }

        /// <summary>
        /// If the GPS is ready to send a packet, gets, decodes and returns it.
        /// </summary>
        /// <returns></returns>
        public SolvavoPacket ReadNextPacketIfAvailable()
        {
            return ReadNextValidPacket(0);
        }

        /// <summary>
        /// Tries to get a valid packet off the GPS, waiting a maximum of timeoutMsec milliseconds.
        /// </summary>
        /// <param name="timeoutMsec"></param>
        /// <returns></returns>
        public SolvavoPacket ReadNextValidPacket(int timeoutMsec)
        {
            // First, try some reading of any bytes waiting from the device and see if we have a packet.
            // For debug purposes, do this immediately to avoid confusing things, so that a packet scanning error will be discovered
            // before any leftover packets from a retry send count in subsequent packet scans (total hack)
            if (_packetReader.LookForPacket())
            {
                OnPacketReceived(_packetReader.LastPacket);
                return _packetReader.LastPacket;
            }

            Stopwatch timer = Stopwatch.StartNew();
            while (true)
            {
                // Accumulate all the serial data we can get
                byte[] bytes = ReadAvailableBytes();
                _packetReader.AddBytes(bytes);
                if (_packetReader.LookForPacket())
                {
                    OnPacketReceived(_packetReader.LastPacket);
                    return _packetReader.LastPacket;
                }

                // Give up if it's too late
                if (timer.ElapsedMilliseconds > timeoutMsec)
                {
                    return null;
                }

                // The short sleep keeps the poll loop from spinning the CPU while waiting for
                // bytes.
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Sends an SOLVAVO packet COM1 to the receiver
        /// </summary>
        /// <param name="packet"></param>
        public void SendPacket(SolvavoPacket packet)
        {
            WriteBytes(packet.ToBytes(SolvavoProtocolMode.PCPort).ToArray());
            // The count goes up only after the write returns; a write timeout throws before it is
            // counted.
            NumPacketsSent++;
        }

        /// <summary>
        /// Formulate an SOLVAVO packet to the receiver and send it on the specified port.
        /// </summary>
        /// <param name="sourceAddress"></param>
        /// <param name="receiverAddress"></param>
        /// <param name="command"></param>
        /// <param name="dataBytes"></param>
        public void SendPacket(SolvavoAddress sourceAddress, SolvavoAddress receiverAddress, SolvavoCommand command, params byte[] dataBytes)
        {
            SolvavoPacket packet = new SolvavoPacket(sourceAddress, receiverAddress, command, dataBytes);
            SendPacket(packet);
        }

        /// <summary>
        /// Sends a packet, then listens for packets from the receiver until it gets one addressed to
        /// us with a command that we expected, or we've waited "timeoutMsec" seconds.
        /// If the payload of the response passed to this function, a list of acceptable payload sizes
        /// must be provided. Otherwise, payload size is not checked for.
        /// Use only for responses containing integer numbers of bytes.
        /// </summary>
        /// <param name="receiverAddress"></param>
        /// <param name="command"></param>
        /// <param name="expectedResponsePayloadSizes"></param>
        /// <param name="dataBytes"></param>
        /// <returns></returns>
        public SolvavoPacket SendReceiveVerified(SolvavoAddress receiverAddress, SolvavoCommand command, int[] expectedResponsePayloadSizes, params byte[] dataBytes)
        {
            Stopwatch timer = Stopwatch.StartNew();

            try
            {
                if (UseRtsCts)
                {
                    // Toggle the RTS line to request transmission. This "hand-shaking" is done so that
                    // multiple processes don't try to send packets out on top of each other (e.g., 
                    // GPSGate and DeviceMaster in realtime mode). If RTS/CTS is not toggled successfully,
                    // we'll get a collision when we try to transmit, which will destroy the packet.
                    // This technique thus doesn't require that all processes agree on the state of this
                    // record file -- just DeviceMaster.

                    // Wait for the line to go low: this means that no one else wants to transmit and
                    // we are allowed to.
                    RtsLine = false;
                    var rtsTimer = Stopwatch.StartNew();
                    // CTS high is taken as another party holding the line; after 500 ms of that
                    // the exchange throws TimeoutException, which SendReceiveRetry counts as a
                    // retry.
                    while (_port.CtsHolding)
                    {
                        if (rtsTimer.ElapsedMilliseconds > 500)
                        {
                            sessionLogger.Warn("Timed out waiting for CTS to clear");
                            throw new TimeoutException("Timed out waiting for CTS to clear");
                        }
                        System.Threading.Thread.Sleep(5);
                    }
                    sessionLogger.Trace("PktTime {0}: CTS seen to be clear", timer.ElapsedMilliseconds);

                    // Now it *appears* that we're allowed to send a packet. Set the RTS line to "request to
                    // send a packet" so that no one else will try during this transmission.
                    RtsLine = true;

                    // Wait for the CTS line to go echo this by going high. Ordinarily this should be
                    // pretty fast -- 1 to 5 msec, but GPScorder cables (and possibly SV6s) seem to have a 20 msec echo delay.
                    rtsTimer = Stopwatch.StartNew();
                    // The 200 ms limit allows for the slow echo on some cables; a missing echo
                    // also throws TimeoutException and the packet is never sent.
                    while (!_port.CtsHolding) 
                    {
                        if (rtsTimer.ElapsedMilliseconds > 200)
                        {
                            sessionLogger.Warn("Timed out waiting for CTS to respond");
                            throw new TimeoutException("Timed out waiting for CTS to respond");
                        }
                        System.Threading.Thread.Sleep(1);
                    }
                    sessionLogger.Trace("PktTime {0}: RTS/CTS pulled high", timer.ElapsedMilliseconds);
                }
                SendPacket(SolvavoAddress.Computer, receiverAddress, command, dataBytes);
                sessionLogger.Trace("PktTime {0}: SendPacket finished", timer.ElapsedMilliseconds);
            }
            finally
            {
                // In finally, so RTS is released even when the CTS wait times out or the send
                // throws; otherwise the line would stay claimed and block other senders.
                if (UseRtsCts)
                {
                    // Now we can let go of our "right" to transmit, so if anyone else had to wait,
                    // they can go ahead and send packets now.

                    // Might need to wait a bit before we drag RTS low. This is similar to needing to get off
                    // the keypad fast after pressing a key so that the computer doesn't get scrambled key-repeated jumbles.

                    // Although DeltaTs don't currently send echoes on RTS/CTS, we should still behave as though they did send echoes,
                    // so that we stay a good network participant.

                    
                    Thread.Sleep(20);
                    sessionLogger.Trace("PktTime {0}: Sleep finished", timer.ElapsedMilliseconds);
                    try
                    {
                        // Exceptions are swallowed here so a closed or disposed port cannot
                        // replace the exception already leaving the try block.
                        RtsLine = false;
                    }
                    catch { } // Don't care
                }
            }

            

            int numPacketReadsSoFar = 0;
            var packetReadSw = Stopwatch.StartNew();

            // Gotta ask at least once, though.
            while (numPacketReadsSoFar < 1 || packetReadSw.ElapsedMilliseconds < PacketReadTimeoutMsec)
            {
                SolvavoPacket packet = ReadNextValidPacket(PacketReadTimeoutMsec); // Might block for a while)
                sessionLogger.Trace("PktTime {0}: ReadNextValidPacket finished", timer.ElapsedMilliseconds);
                numPacketReadsSoFar++;
                // A null read means no packet at all in the whole read window, so the loop stops
                // at once instead of trying again.
                if (packet == null)
                {
                    sessionLogger.Warn("Timed out waiting for SolvavoPacket");
                    throw new TimeoutException("Timed out waiting for response from device");
                }
                sessionLogger.Trace("Got packet {0}", packet); 
                // Ignore packets that aren't addresed to us.
                if (packet.ReceiverAddress != SolvavoAddress.Computer)
                {
                    sessionLogger.Trace("Ignoring packet intended for {0}", packet.ReceiverAddress);
                    continue;
                }

                // Ignore packets unless they have the command we're waiting for (e.g., this may be a response to a
                // prior request that we gave up on).
                if (packet.Command != command)
                {
                    sessionLogger.Trace("Ignoring packet with command {0} (looking for {1})", packet.Command, command);
                    continue;
                }

                // If there is a size check, ensure the packet's payload is in the right range
                if (expectedResponsePayloadSizes != null && expectedResponsePayloadSizes.Length > 0 && !expectedResponsePayloadSizes.Contains(packet.DataBytes.Count))
                {
                    sessionLogger.Trace("Ignoring packet with {0} data bytes (looking for {1})", packet.DataBytes.Count, StringUtil.ArrayToString(expectedResponsePayloadSizes));
                    continue;
                }
                // If we got this far, ready to process. Return.
                return packet;
            }

            sessionLogger.Warn("Timed out waiting for valid response after {0} msec and {1} scan attempts", packetReadSw.ElapsedMilliseconds, numPacketReadsSoFar);
            throw new TimeoutException("Timed out waiting for valid response from device");
        }

        /// <summary>
        /// Send a packet, and wait for one of the specified response sizes
        /// </summary>
        /// <param name="receiverAddress"></param>
        /// <param name="command"></param>
        /// <param name="expectedResponsePayloadSizes"></param>
        /// <param name="dataBytes"></param>
        /// <returns></returns>
        public SolvavoPacket SendReceiveRetry(SolvavoAddress receiverAddress, SolvavoCommand command, int[] expectedResponsePayloadSizes, params byte[] dataBytes)
        {
            SolvavoPacket result;
            // Try several times to get a valid response - on each failure, will catch a timeout exception and retry, up to a specified number of times.
            for (int attemptNumber = 0; attemptNumber < NumRetries; attemptNumber++)
            {
                if (attemptNumber > 0)
                {
                    // The event gets a 1-based attempt number, so the first retry reports 2 of
                    // NumRetries.
                    OnRetryPacketExchange(attemptNumber + 1, NumRetries);
                }
                try
                {
                    result = SendReceiveVerified(receiverAddress, command, expectedResponsePayloadSizes, dataBytes);
                    return result;
                }
                catch (TimeoutException)
                {
                    // TotalRetries counts failed attempts, including the last one, so three
                    // failures out of three add 3.
                    TotalRetries++;
                }
            }
            // If we got here, every attempted retry failed.
            throw new TimeoutException("No response after " +
                                       NumRetries +
                                       " attempts. Address: " +
                                       receiverAddress +
                                       ", Command: " +
                                       command);
        }

        /// <summary>
        /// Convenience version of the above that doesn't require the caller to make a single-entry array to represent
        /// an expected size.
        /// </summary>
        /// <param name="receiverAddress"></param>
        /// <param name="command"></param>
        /// <param name="expectedResponsePayloadSize"></param>
        /// <param name="dataBytes"></param>
        /// <returns></returns>
        public SolvavoPacket SendReceiveRetry(SolvavoAddress receiverAddress, SolvavoCommand command, int expectedResponsePayloadSize, params byte[] dataBytes)
        {
            return SendReceiveRetry(receiverAddress, command, new int[] { expectedResponsePayloadSize }, dataBytes);
        }

        #region Event triggers

        protected void OnReceivedBytes(byte[] bytes)
        {
            // The handler is copied to a local so an unsubscribe on another thread between the
            // null check and the call cannot cause a NullReferenceException.
            ReceivedBytesEventHandler temp = ReceivedBytes;
            if (temp != null)
            {
                temp.Invoke(bytes);
            }
        }

        protected void OnSendingBytes(byte[] bytes)
        {
            SendingBytesEventHandler temp = SendingBytes;
            if (temp != null)
            {
                temp.Invoke(bytes);
            }
        }

        protected void OnPacketReceived(SolvavoPacket packet)
        {
            PacketReceivedEventHandler temp = PacketReceived;
            if (temp != null)
            {
                temp.Invoke(packet);
            }
        }

        protected void OnPacketSent(SolvavoPacket packet)
        {
            PacketSentEventHandler temp = PacketSent;
            if (temp != null)
            {
                temp.Invoke(packet);
            }
        }

        protected void OnRetryPacketExchange(int retryNumber, int maxRetry)
        {
            var temp = RetryPacketExchange;
            if (temp != null)
            {
                temp.Invoke(retryNumber, maxRetry);
            }
        }

        protected void OnDiscardedBytes(PacketScannerResult reason, int numBytesDiscarded)
        {
            DiscardedBytesEventHandler temp = DiscardedBytes;
            if (temp != null)
            {
                temp.Invoke(reason, numBytesDiscarded);
            }
        }
        protected void OnSerialPinChanged(object sender, SerialPinChangedEventArgs args)
        {
            var temp = SerialPinChanged;
            if (temp != null)
            {
                temp.Invoke(sender, args);
            }
        }
        #endregion

        #region "Helper" methods

        /// <summary>
        /// Returns all the bytes that are currently in the port. May return empty array, but doesn't block.
        /// </summary>
        /// <returns></returns>
        byte[] ReadAvailableBytes()
        {
            int numBytesAvailable = _port.BytesToRead;

            // If nothing, return right away.
            if (numBytesAvailable == 0)
            {
                return new byte[0];
            }

            byte[] receiveBuffer = new byte[numBytesAvailable];
            // Read may return fewer bytes than BytesToRead reported, so only the bytes actually
            // read are copied and passed on.
            int actualNumBytesRead = _port.Read(receiveBuffer, 0, numBytesAvailable);
            byte[] allBytesRead = new byte[actualNumBytesRead];
            for (int i = 0; i < actualNumBytesRead; i++)
            {
                allBytesRead[i] = receiveBuffer[i];
            }
            byteLogger.Debug("RECV: " + StringUtil.ToHexString(allBytesRead));
            OnReceivedBytes(allBytesRead);
            return allBytesRead;
        }

        #endregion

        #region Event handlers

        void _port_PinChanged(object sender, SerialPinChangedEventArgs e)
        {
            OnSerialPinChanged(sender, e);
        }

        void _packetReader_DiscardedBytes(PacketScannerResult reason, int numBytesToDiscard)
        {
            OnDiscardedBytes(reason, numBytesToDiscard);
        }

        #endregion

        public SolvavoCommSession(bool isDeltaT)
        {
            // By default, always use hardware flow control if it's a GPS (like in Beluga or DAQ situations)
            // For a DepthMeter, no.
            if (isDeltaT)
            {
                // Devices built for DeltaT mode skip the RTS/CTS handshake, and their packets are
                // scanned with a 13-byte minimum instead of 12.
                UseRtsCts = false;
                ExpectEcho = false;
            }
            else
            {
                UseRtsCts = true;
                ExpectEcho = true;
            }

            NumRetries = 3;
            PacketReadTimeoutMsec = 300;
            int minPacketSize;
            if (isDeltaT)
            {
                minPacketSize = 13;
            }
            else
            {
                minPacketSize = 12;
            }
            _packetReader = new SolvavoPacketReader(minPacketSize);
            _packetReader.DiscardedBytes += _packetReader_DiscardedBytes;
            _outgoingPacketReader = new SolvavoPacketReader(minPacketSize);
            // Outgoing packets won't finish until they're acknowledged, so don't warn if an outgoing packet takes too long
            _outgoingPacketReader.PacketFinishTimeoutMilliseconds = 10000;
        }

        public void Dispose()
        {
            if (_port != null)
            {
                try
                {
                    // Exceptions from Dispose are ignored so disposing a port whose device is
                    // already gone does not throw.
                    _port.Dispose();
                }
                catch
                {
                }
                _port = null;
            }
        }
    }
}
