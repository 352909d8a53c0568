using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace TalviRen.Hardware.Elmo
{
	/// <summary>
	/// Handle a communications session with an Elmo drive, consisting 
	/// of multiple back and forth exchanges.
	///
	/// To use this class: 
	///    * create an instance
	///    * call a method to connect to the drive
	///    * create some requests with the serial Add... methods
	///    * call serial SendRequests() to send these requests to the drive
	///    * call serial CheckResponses() to see whether the first response
	///      has been received; or call ReceiveThrow() instead for a blocking
	///      receive method
	///    * call serial GetResponse() to retrieve a response.
	///      This serial method will throw an exception the response was an error
	///    * call serial SendReceiveThrow to combine the send and receive steps.
	///      The Send/ReceiveThrow method are more limited than the other serial methods.
	///      They do allow bundled commands, but do not allow the flexibility
	///      of responding as individual responses are received.
	///
	/// This class uses blocking serial calls for reading and writing.
	/// Be sure to set the timeout high enough that these methods do not
	/// end up timing out. 
	/// </summary>
	public class ElmoCommSession
	{
        /// <summary>
        /// Exactly one of _comm or _udp is expected to be set; methods branch on _udp != null
        /// first.
        /// </summary>
        private ICommunicator _comm;
        private UdpClient _udp;
        private string _udpHost = null;
        private int _udpPort = 0;

        public const int DEFAULT_WRITE_TIMEOUT_MSEC = 1000;

        #region Properties

        /// <summary>
        /// Handle many requests at once for speed, but if more than this
        /// number queued up, handle those later.
        /// </summary>
        public int MaxRequestsToBundle { get; set; } = 99;
        /// <summary>
        /// When true, a bundle is sent in one write instead of one write per request.
        /// </summary>
        public bool DoSingleWriteForRequests { get; set; } = false;
		public int DefaultTimeoutMsec { get; set; } = 500;

		/// <summary>
		/// When false, errors the drive reports (ElmoException) are not logged; other errors are.
		/// </summary>
		public bool LogElmoErrorCodes { get; set; } = true;

		// The NLog logger
        private NLog.Logger _log;

		// List of low-level requests to send to the Elmo
		private List<ElmoRequest> _requestQueue = new List<ElmoRequest>();

		// Index of the next request to send to the Elmo 
		private int _requestIndex = 0;

		// Number of requests actually sent
		private int _numRequestsSent = 0;

		// Data from the Elmo that has not yet been parsed
		private List<byte> _responseBuffer = new List<byte>();

		// End-of-request char which the response parser is currently looking for
		private ResponseState _responseState = ResponseState.LookingForCarriageReturn;

        // How long round trip request-to-response took for last request (or last bundle)
        private Stopwatch _roundTripTimeStopwatch = new Stopwatch();

        /// <summary>
        /// Total tries in ReceiveThrow, including the first; 1 means no retry.
        /// </summary>
        public int NumAttempts = 1;
        public int SleepBeforeReceiveMsec { get; set; } = 0;

        // Named optionally provided at object creation time and included 
        // in NLog output to distinguish among multiple concurrent Elmo objects
        private string _commSessionId = null;

        #endregion Properties


        /// <summary>
        /// Create object to talk to an Elmo drive.
        /// Before using this object, call a Connect* method to open the serial port or IP address.
        /// </summary>
        /// <param name="sessionId">Optional 'session ID' to include in NLog output</param>
        public ElmoCommSession( string sessionId = null )
		{

			_log = NLog.LogManager.GetLogger( "ElmoCommSession" );

            // Normally this isn't used, but it can be included in NLog output to distinguish among multiple
            // ElmoCommSession objects
            _commSessionId = sessionId;

			// serial stuff
			ResetBuffers();
            
		}

		/// <summary>
		/// Both the queue and the parser state must be reset together, otherwise leftover bytes
		/// would be matched against new requests.
		/// </summary>
		private void ResetBuffers()
		{
			_requestQueue.Clear();
			_requestIndex = 0;
			_numRequestsSent = 0;

			_responseBuffer.Clear();
			_responseState = ResponseState.LookingForCarriageReturn;
		}


        /// <summary>
        /// Is communication channel currently open?
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // A UDP client counts as connected as soon as it exists, since UDP has no open
                // state.
                bool isConnected = _comm != null && _comm.IsOpen;
                bool isUdp = _udp != null;
                return isConnected || isUdp;
            }
        }


        /// <summary>
        /// How long the last request (or bundle of requests) took from send to full response
        /// </summary>
        public double LastRoundTripTimeMsec
        {
            get { return _roundTripTimeStopwatch.Elapsed.TotalMilliseconds; }
        }


        /// <summary>
        /// Number of requests currently queued
        /// </summary>
        public int NumRequests
        {
            get { return _requestQueue.Count; }
        }


		/// <summary>
		/// Open a serial connection to drive and set internal flags 
		/// needed for serial communication.
		/// </summary>
        public void ConnectSerial( string comPort, bool useMonoSerial = true )
		{
			try
			{
                // Reset before opening so stale responses from a previous connection are not
                // parsed for new requests.
                ResetBuffers();

                LogTrace( "Opening serial port '" + comPort + "'" );
                if (useMonoSerial)
                {
                    _comm = new MonoSerialCommunicator(comPort, 115200);
                }
                else
                { 
                    _comm = new SerialCommunicator(comPort, 115200);
                }
				_comm.Open();

                _comm.WriteTimeoutMsec = DEFAULT_WRITE_TIMEOUT_MSEC;

			}
			catch( Exception ex )
			{
                // On failure _comm is cleared so IsConnected reports false rather than a
                // half-opened port.
                _comm = null;
                LogError(ex, "Error opening port");
                throw;
			}
		}

        /// <summary>
        /// Open a connection through a communicator supplied by the caller.
        /// </summary>
        /// <param name="comm"></param>
        public void ConnectWithCustomCommunicator( ICommunicator comm )
        {
            ResetBuffers();

            LogTrace(string.Format("Opening connection with {0}", comm));
            try
            {
                _comm = comm;
                comm.Open();
                
                comm.WriteTimeoutMsec = DEFAULT_WRITE_TIMEOUT_MSEC;
            }
            catch (Exception ex)
            {
                _comm = null;
                LogError(ex, "Error opening connection");
                throw;
            }
        }


		/// <summary>
		/// Open TCP/IP connection with the Elmo
		/// </summary>
        public void ConnectTcp(string ipAddress, int tcpPort, bool disableDelayedAck = true, bool noDelay = true )
		{
            ResetBuffers();

			try
			{
                LogTrace(string.Format("Opening TCP connection to {0}:{1}", ipAddress, tcpPort));
                var tcpcomm = new TcpCommunicator( ipAddress, tcpPort );
                tcpcomm.DisableDelayedAck = disableDelayedAck;
                tcpcomm.NoDelay = noDelay;
                _comm = tcpcomm;
				_comm.Open();
                // The read timeout is set before the banner read so a silent drive fails within
                // that time instead of blocking.
                _comm.ReadTimeoutMsec = DEFAULT_WRITE_TIMEOUT_MSEC;
                _comm.WriteTimeoutMsec = DEFAULT_WRITE_TIMEOUT_MSEC;

                // The Elmo sends a 6-char banner when the TCP/IP connection is established, so read that now
                var welcomeBannerBytes = new byte[6];
                // The banner must be consumed here or it would be parsed as the echo of the first
                // request.
                _comm.Read( welcomeBannerBytes, 0, welcomeBannerBytes.Length );
			}
			catch( Exception ex )
			{
                LogError(ex, "Error opening connection");
                _comm = null;
                throw;
			}
        }


		/// <summary>
		/// Open UDP/IP connection with the Elmo
		/// </summary>
		public void ConnectUdp( string ipAddress, int udpPort )
		{
            // UDP creates only a local socket; no packet is sent, so a wrong host is not detected
            // here.
            ResetBuffers();

            // Always bind to any local port
			IPEndPoint ep = new IPEndPoint( IPAddress.Any, 0 );

			try
			{
				LogTrace( string.Format( "Opening UDP connection to {0}:{1}", ipAddress, udpPort ) );

				_udp = new UdpClient( ep );

                _udpHost = ipAddress;
                _udpPort = udpPort;
            }
			catch( Exception ex )
			{
                LogError(ex, "Error creating UDP connection");
                _udp = null;
                throw;
			}
		}


        public void Disconnect()
        {
            try
            {
                LogTrace("Disconnecting");

                if (IsConnected)
                {
                    if (_comm != null)
                    {
                        LogTrace("Closing communication channel");
                        _comm.Close();
                        LogTrace("Communication channel closed");
                    }
                    if (_udp != null)
                    {
                        LogTrace("Closing UDP channel");
                        _udp.Close();
                        _udp = null;
                        LogTrace("UDP channel closed");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex, "Error while disconnecting");
                throw;
            }
            finally
            {
                // Cleared even when closing throws, so the session always ends up disconnected.
                _comm = null;
                _udp = null;
            }
        }


        /// <summary>
        ///   Used for determining if we're using the 640 boards with the native Tiva USB port or what.
        /// </summary>
        /// <returns></returns>
        public bool HasNativeUsb()
        {
            // Sends a command through the normal queue, so any queued requests are cleared.
            string ser = GetString("VR");
            if (ser.Contains("Bassoon"))
                return true;

            return false;
        }

		/// <summary>
		/// The elmo drive can get out of sync with the request/response stream;
		/// this function clears the drive's command buffer and waits for the response
		/// to a known request before returning
		/// </summary>
		public void SyncCommStream()
		{
            LogTrace("Syncing communication stream");

            if (_udp != null)
            {
                // Construct a request to add up a couple random numbers

                var rand1 = new Random();
                // Random operands make the expected reply unlikely to match a stale response; e.g.
                // 12345+54321 expects the echo plus "66666;".
                int randNum1 = rand1.Next(10000, 99999);
                int randNum2 = rand1.Next(10000, 99999);
                int expectedValue = randNum1 + randNum2;

                string cmd = string.Format("{0}+{1}\r", randNum1, randNum2);
                // The drive echoes the command including the carriage return, then the result,
                // then a semicolon.
                string expectedResponse = string.Format("{0}{1};", cmd, expectedValue);

                byte[] toSend = StringUtil.PythonicEscapedStringToBytes(cmd);

                LogTrace("SEND: " + StringUtil.ToPythonicEscapedString(cmd));

                _udp.Send(toSend, toSend.Length, _udpHost, _udpPort);

                var timeoutStopwatch = Stopwatch.StartNew();
                const int totalTimeoutMillis = 5000;
                while (timeoutStopwatch.ElapsedMilliseconds < totalTimeoutMillis)
                {
                    int remainingMillis = totalTimeoutMillis - (int)timeoutStopwatch.ElapsedMilliseconds;
                    if (remainingMillis < 1)
                        remainingMillis = 1;
                    // Each receive gets only the time left of the 5 s budget, with at least 1 ms.
                    _udp.Client.ReceiveTimeout = remainingMillis;

                    IPEndPoint receiveEndpoint = null;
                    // A receive timeout throws SocketException here, which escapes the method
                    // rather than reaching the timeout log below.
                    byte[] recv = _udp.Receive(ref receiveEndpoint);
                    var recvText = Encoding.ASCII.GetString(recv, 0, recv.Length);

                    LogTrace("RECV: " + StringUtil.ToPythonicEscapedString(recv));

                    // UDP replies must match whole datagrams exactly; other datagrams are
                    // discarded.
                    if (recvText == expectedResponse)
                    {
                        LogTrace("UDP stream is now synchronized");
                        return;
                    }
                    else
                    {
                        // Elmo may have responded to stale commands on startup; 
                        // just discard these responses

                        LogTrace("(Does not match expected response: " + expectedResponse + ")");
                    }
                }

                LogTrace("Timed out waiting for stream to synchronize");
            }
            else
            { 
                try
                {
                    //
                    // Stream synchronization is done in three steps:
                    //     1. First, spam the serial port with a bunch of backspaces, 
                    //        which cause the Elmo to clear its command buffer
                    //
                    //     2. Next, send a carriage return, to finalize the backspaces
                    //        and to cancel whatever partial command may be the buffer
                    //
                    //     3. Then, send a full command to re-synchronize on a known state
                    //

                    // Write a bunch of backspaces to clear the buffer.
                    const int numBackspaces = 50;
                    var backSpace = new byte[] { 0x08 };
                    for (int i = 0; i < numBackspaces; ++i)
                    {
                        LogTrace("SEND: " + StringUtil.ToPythonicEscapedString(backSpace));
                        // Backspaces are written one byte at a time.
                        _comm.Write(backSpace, 0, 1);
                    }

                    var carriageReturn = new byte[] { 0x0d };
                    LogTrace("SEND: " + StringUtil.ToPythonicEscapedString(carriageReturn));
                    _comm.Write(carriageReturn, 0, 1);

                    // Write a request to add up a couple random numbers

                    var rand1 = new Random();
                    int randNum1 = rand1.Next(10000, 99999);
                    int randNum2 = rand1.Next(10000, 99999);
                    int expectedValue = randNum1 + randNum2;

                    string cmd = string.Format("{0}+{1}\r", randNum1, randNum2);
                    string expectedResponse = string.Format("{0}{1};", cmd, expectedValue);

                    byte[] toSend = StringUtil.PythonicEscapedStringToBytes(cmd);

                    LogTrace("SEND: " + StringUtil.ToPythonicEscapedString(cmd));

                    _comm.Write(toSend, 0, toSend.Length);

                    // Try to get a response containing the expected response. 
                    // We can't rely on the whole response arriving in one read cycle,
                    // so keep accumulating received text until it shows up or we time out
                    var timeoutStopwatch = Stopwatch.StartNew();
                    const int totalTimeoutMillis = 5000;
                    // The caller's read timeout is saved because the loop overrides it and must
                    // restore it on both exits.
                    int oldTimeoutMillis = _comm.ReadTimeoutMsec;
                    string readText = "";

                    while (timeoutStopwatch.ElapsedMilliseconds < totalTimeoutMillis)
                    {
                        int remainingMillis = Math.Max(totalTimeoutMillis - (int)timeoutStopwatch.ElapsedMilliseconds, 1);
                        _comm.ReadTimeoutMsec = remainingMillis;

                        int numBytesToRead = _comm.BytesToRead;

                        if (numBytesToRead == 0)
                        {
                            // Always read at least one byte so the read blocks until data or
                            // timeout instead of spinning.
                            numBytesToRead = 1;
                        }

                        var recv = new byte[numBytesToRead];
                        LogTrace(string.Format("Try to read {0} byte(s); will time out in {1} msec", numBytesToRead, remainingMillis));

                        int numRead = _comm.Read(recv, 0, numBytesToRead);

                        readText += Encoding.ASCII.GetString(recv, 0, numRead);

                        LogTrace("RECV: " + StringUtil.ToPythonicEscapedString(recv, 0, numRead));
                        LogTrace("Received text: '" + StringUtil.ToPythonicEscapedString(readText)
                            + "', expected text: '" + StringUtil.ToPythonicEscapedString(expectedResponse) + "'");

                        // Contains rather than equality because replies to earlier garbage may
                        // precede the expected text.
                        if (readText.Contains(expectedResponse))
                        {
                            LogTrace("Stream is now synchronized");
                            _comm.ReadTimeoutMsec = oldTimeoutMillis;
                            return;
                        }
                    }
                    
                    LogTrace("Timed out waiting for stream to synchronize");
                    _comm.ReadTimeoutMsec = oldTimeoutMillis;
                }
                catch (Exception ex)
                {
                    LogError(ex, "Error while syncing communication stream");
                    throw;
                }
            }
        }


		/// <summary>
		/// Reset internal buffers tracking the requests to the drive
		/// </summary>
		public void ClearRequests()
		{
			// Parser state is reset too, as in ResetBuffers.
			_requestIndex = 0;
			_requestQueue.Clear();
			_numRequestsSent = 0;
			_responseBuffer.Clear();
			_responseState = ResponseState.LookingForCarriageReturn;
		}


		/// <summary>
		/// Queue a command to be sent to the drive
		/// </summary>
		public ElmoRequest AddRequest( string command, ElmoRequest.ResponseType expectedResponseType = ElmoRequest.ResponseType.String )
		{
			// Semicolon and carriage return delimit the echo and response, so an embedded one
			// would misalign parsing of every later request.
			if( command.Contains( ";" ) || command.Contains( "\r" ) )
				throw new ArgumentException( "Command may not contain a semicolon or a carriage return. Multiple commands must be queued by separate calls to AddRequest." );
			
			ElmoRequest req = new ElmoRequest( command, expectedResponseType );
			_requestQueue.Add( req );

			return req;
		}


		public ElmoRequest AddIntRequest( string command )
		{
			return AddRequest( command, ElmoRequest.ResponseType.Integer );
		}


		public ElmoRequest AddDoubleRequest( string command )
		{
			return AddRequest( command, ElmoRequest.ResponseType.Double );
		}


		public ElmoRequest AddCommandRequest( string command )
		{
			return AddRequest( command, ElmoRequest.ResponseType.Empty );
		}


		public ElmoRequest AddSetValueRequest( string command, int value )
		{
			return AddCommandRequest( command + "=" + value.ToString() );
		}

		public ElmoRequest AddSetValueRequest( string command, double value )
		{
			string valueText = FormatDouble(value);
			return AddCommandRequest( command + "=" + valueText );
		}


		public ElmoRequest AddSetValueRequest( string command, string value )
		{
			return AddCommandRequest( command + "=" + value );
		}

        public static string FormatDouble( double value )
        {
            // Clamps magnitude into [1e-37, 1e37] so G7 output stays within the range the drive
            // accepts; zero is left as is.
            if (value >  1e37) value =  1e37;
            if (value < -1e37) value = -1e37;
            if (value > 0 && value <  1e-37) value =  1e-37;
            if (value < 0 && value > -1e-37) value = -1e-37;

            string format = "G7";
            // Invariant culture keeps the decimal point a dot regardless of the machine locale.
            string input = value.ToString(format, System.Globalization.CultureInfo.InvariantCulture);

            // The Elmo doesn't accept the "+" sign when the exponent is positive
            input = input.Replace( "+", "" );

            return input;
        }


		/// <summary>
		/// Clear request buffer, send a single request, block until response 
		/// arrises, return result as a string
 		/// </summary>
		public string GetString( string command )
		{
			// Any previously queued requests are discarded.
			ClearRequests();
			var req = AddRequest( command, ElmoRequest.ResponseType.String );
			SendReceiveThrow();
			return req.ResponseAsString;
		}


		/// <summary>
		/// Clear request buffer, send a single request, block until response 
		/// arrises, return result as an integer
 		/// </summary>
		public int GetInt( string command )
		{
			ClearRequests();
			var req = AddIntRequest( command );
			SendReceiveThrow();
			return req.ResponseAsInt;
		}


		/// <summary>
		/// Clear request buffer, send a single request, block until response 
		/// arrises, return result as a double
 		/// </summary>
		public double GetDouble( string command )
		{
			ClearRequests();
			var req = AddDoubleRequest( command );
			SendReceiveThrow();
			return req.ResponseAsDouble;
		}


		/// <summary>
		/// Clear request buffer, send a single Command, throw on error.
		/// </summary>
		public void SendCommand( string command )
		{
			ClearRequests();
			var req = AddCommandRequest( command );
			SendReceiveThrow();
		}


		/// <summary>
		/// Clear request buffer, send a single set-value request, throw on error.
		/// </summary>
		public void SetValue( string command, int value )
		{
			ClearRequests();
			AddSetValueRequest( command, value );
			SendReceiveThrow();
		}


		public void SetValue( string command, double value )
		{
			ClearRequests();
			AddSetValueRequest( command, value );
			SendReceiveThrow();
		}


		public void SetValue( string command, string value )
		{
			ClearRequests();
			AddSetValueRequest( command, value );
			SendReceiveThrow();
		}


        /// <summary>
        /// Send queued-up requests, then
        /// return immediately; don't wait for responses to arrive.
        /// Call CheckResponse() later to see if response has been received
        /// and to process the response.
        /// </summary>
        public void SendRequests()
        {
            try
            {
                if (!IsConnected)
                    throw new Exception("Not connected");

                // The round-trip timer restarts per send and stops only when all responses are
                // parsed.
                _roundTripTimeStopwatch = Stopwatch.StartNew();

                SendSomeRemainingRequests();
            }
            catch (Exception ex)
            {
                LogError(ex, "Error sending requests");
                throw;
            }
        }


        void SendSomeRemainingRequests()
        {
            // Only the first batch is sent here; the rest go out from the receive loop as
            // responses arrive, so at most this many are in flight.
            int maxRequestsToBundle = MaxRequestsToBundle;
            if (_udp != null)
            {
                // Otherwise the responses get all jumbled up, and we need
                // to figure out which response goes with which request
                maxRequestsToBundle = 1;
            }

            int numBundled;
            string[] strsToSend = MakeStringsToSend(_numRequestsSent, maxRequestsToBundle, out numBundled);
 
            // Write everything out the serial port
            var totalSerialStringToSend = new List<byte>();
            foreach (string toSend in strsToSend)
            {
                // Convert to ASCII chars
                byte[] toSendBytes = System.Text.Encoding.ASCII.GetBytes( toSend );

                if (_comm != null)
                { 
                    if (DoSingleWriteForRequests)
                    {
                        totalSerialStringToSend.AddRange( toSendBytes );
                    }
                    else
                    {
                        LogTrace("SEND: " + StringUtil.ToPythonicEscapedString(toSend));
                        _comm.Write(toSendBytes, 0, toSendBytes.Length);
                    }
                }
                else
                {
                    LogTrace("SEND: " + StringUtil.ToPythonicEscapedString(toSend));
                    _udp.Send(toSendBytes, toSendBytes.Length, _udpHost, _udpPort);
                }
            }

            if (_comm != null && DoSingleWriteForRequests)
            {
                var toSendBytes = totalSerialStringToSend.ToArray();

                LogTrace( "SEND: " + StringUtil.ToPythonicEscapedString( toSendBytes ) );

                _comm.Write(toSendBytes, 0, toSendBytes.Length);
            }

            // Counted after the writes, so a throwing write leaves the request unmarked as sent.
            _numRequestsSent += numBundled;
        }

        // Send a raw buffer out the serial communicator
        // For debugging use and in case Elmo library doens't implement a command you need.
        public void SendRaw( byte[] bytes )
        {
            _comm.Write( bytes, 0, bytes.Length );
        }


        // Receive a fixed number of bytes raw from the serial communicator
        // Gobbles up as many bytes as it takes to reach that exact length, does not terminate on zero bytes.
        // For debugging use and in case Elmo library doens't implement a command you need.
        public byte[] RecvRaw( int exactLength )
        {
            var bytes = new byte[exactLength];

            int totalReadLength = 0;
            while (totalReadLength < exactLength)
            {
                int thisLengthLeftToRead = exactLength - totalReadLength;
                // Loops until the full length arrives; a zero read means the peer closed.
                int thisReadLength = _comm.Read( bytes, totalReadLength, thisLengthLeftToRead );
                if( thisReadLength == 0 )
                    throw new System.IO.IOException( "Remote socket connection closed" );

                totalReadLength += thisReadLength;
            }

            return bytes;
        }

        /// <summary>
        /// Poll to see if we've received a response, or wait for the default timeout for one to arrive.
        /// 
        /// This method uses a very short read cycle, which has the side effect of usually missing the 
        /// first response if it was delayed.
        /// 
        /// If you want to synchronously wait for a full read to occur, call ReceiveThrow() instead.
        /// 
        /// Returns true if response receive / parse succeeds, 
        /// returns false if no response arrives within the default read timeout.
        /// </summary>
        public bool CheckResponses()
        {
            return CheckResponses(DefaultTimeoutMsec);
        }


        /// <summary>
        /// Like CheckResponses(), but with a custom timeout.
        /// </summary>
        /// <returns>true if response arrived and was parsed, false if no response received within the given timeout</returns>
        public bool CheckResponses(int silenceTimeoutMsec)
        {
            try
            {
                if (_udp != null)
                {
                    return CheckResponsesFromUdp(silenceTimeoutMsec);
                }
                
                return CheckReponsesFromCommunicator(silenceTimeoutMsec);
            }
            catch (Exception ex)
            {
                LogError(ex, "Error reading responses");
                throw;
            }
        }


        private bool CheckReponsesFromCommunicator( int silenceTimeoutMsec )
        {
            int numBytesToRead = _comm.BytesToRead;

            LogTrace(string.Format("CheckResponses({0}): {1} bytes to read", silenceTimeoutMsec, numBytesToRead));

            // A zero timeout with nothing buffered returns at once as a non-blocking poll.
            if (silenceTimeoutMsec <= 0 && numBytesToRead == 0)
                return false;

            // We want the read to time out quickly, even the first it goes through the loop below
            if (silenceTimeoutMsec > 50)
            { 
                // Above 50 ms each read waits a tenth of the timeout, e.g. 500 ms gives 50 ms
                // reads.
                _comm.ReadTimeoutMsec = silenceTimeoutMsec / 10;
            }
            else
            {
                _comm.ReadTimeoutMsec = silenceTimeoutMsec;
            }

            // Time for waiting before we try to read at least one byte
            var timerReadTimeout = Stopwatch.StartNew();

            // Time for timeout between bursts of read data;
            // we can exhaust the OS and Mono and USB and Elmo buffer capacity by writing too much quickly,
            // so we give some extra time between bursts to let the Elmo to actually process incoming text
            var timerBurstTimeout = Stopwatch.StartNew();

            while( true )
            {
                // Read everything waiting in the buffer now;
                numBytesToRead = _comm.BytesToRead;

                if (numBytesToRead == 0)
                {
                    numBytesToRead = 1;
                }

                // Read into a buffer
                var recv = new byte[numBytesToRead];
                int numRead = 0;

                try
                {
                    LogTrace(string.Format("Try to read {0} byte(s)", numBytesToRead));
                    numRead = _comm.Read( recv, 0, numBytesToRead );

                    // Restarted after every successful read so the silence timeout measures the
                    // gap since the last data.
                    timerBurstTimeout = Stopwatch.StartNew();

                    LogTrace( "RECV: " + StringUtil.ToPythonicEscapedString( recv, 0, numRead ) );
                }
                catch( TimeoutException )
                {
                    LogTrace( "READ TIMEOUT" );

                    // fall through to outside the if
                }

                if (numRead > 0)
                {
                    // Copy into a buffer for parsing
                    for (int i = 0; i < numRead; ++i)
                    {
                        _responseBuffer.Add(recv[i]);
                    }

                    LogTrace("Response buffer: " + StringUtil.ToPythonicEscapedString(_responseBuffer.ToArray()));

                    // Parse so far and send more requests if possible
                    bool gotSomeResponses = ScanResponseBuffer();
                    
                    if (gotSomeResponses)
                    {
                        // Finished only once every queued request has been sent, not just those
                        // sent so far.
                        bool isFinished = (_numRequestsSent >= _requestQueue.Count);

                        if (isFinished)
                        {
                            _roundTripTimeStopwatch.Stop();

                            LogTrace(string.Format("Got all responses in {0:0.0} msec",
                                _roundTripTimeStopwatch.Elapsed.TotalMilliseconds));

                            return true;
                        }
                        else
                        { 
                            // More responses are received, so the next batch of requests is sent
                            // within the same wait.
                            SendSomeRemainingRequests();
                        }
                    }
                }

                // Loop again if we got some data, or if the timeout hasn't expired yet
                bool retryCondition = (numRead > 0 ||
                    timerBurstTimeout.ElapsedMilliseconds < silenceTimeoutMsec) &&
                    timerReadTimeout.ElapsedMilliseconds < (silenceTimeoutMsec*10);
                // Continue while data flows or the silence gap is under the timeout, but never
                // beyond ten times the timeout overall; 500 ms gives a 5000 ms cap.
                if (!retryCondition)
                    break;
            }

            return false;
        }


        bool CheckResponsesFromUdp(int silenceTimeoutMsec)
        {
            while (true)
            {
                // This loop has no overall limit; it ends only by completion, a timeout between
                // datagrams, or an exception.
                _udp.Client.ReceiveTimeout = silenceTimeoutMsec;

                byte[] recv;
                try
                {
                    IPEndPoint receiveEndpoint = null;
                    recv = _udp.Receive(ref receiveEndpoint);
                    LogTrace("RECV: " + StringUtil.ToPythonicEscapedString(recv));
                }
                catch (SocketException ex)
                {
                    // Only a timeout is reported as no response; other socket errors propagate.
                    if (ex.ErrorCode == (int)SocketError.TimedOut)
                    {
                        LogTrace(string.Format("Timed out (current timeout: {0})", silenceTimeoutMsec));
                        return false;
                    }
                    else
                        throw;
                }

                // Copy into a buffer for parsing
                _responseBuffer.AddRange(recv);

                // Parse so far and send more requests if possible
                bool gotSomeResponses = ScanResponseBuffer();
                if (gotSomeResponses)
                {
                    bool isFinished = (_numRequestsSent >= _requestQueue.Count);

                    if (isFinished)
                    {
                        _roundTripTimeStopwatch.Stop();

                        LogTrace(string.Format("Got all responses in {0:0.0} msec",
                            _roundTripTimeStopwatch.Elapsed.TotalMilliseconds));

                        return true;
                    }
                    else
                    {
                        SendSomeRemainingRequests();
                    }
                }
            }
        }

		/// <summary>
		/// Wait for responses to arrive (up to the given timeout), and throw
		/// if the response parser is not able to parse response all requests.
		/// </summary>
		public void ReceiveThrow()
		{
			ReceiveThrow( DefaultTimeoutMsec );
		}


		public void ReceiveThrow( int timeoutMsec )
		{
			int attempt = 0;
			while (true)
			{
				try
				{
					++attempt;

					// The result is ignored; an incomplete reception surfaces through
					// ThrowIfAnyErrors on the unanswered requests.
					CheckResponses(timeoutMsec);
					ThrowIfAnyErrors( _requestQueue.ToArray() );
					break;
				}
				catch (Exception ex)
				{
					LogError(ex, string.Format("Error in ReceiveThrow({0}), attempt {1}, NumRetries {2}", timeoutMsec, attempt, NumAttempts));

					// Give up once all attempts have been used
					if (attempt >= NumAttempts)
						throw;

					// Notify the user of the error but we're going to attempt recovery
					Notification.Warning(string.Format(
						"Communication error, attempt {0}, will retry up to {1} times: {2}",
                            attempt, NumAttempts, ex.Message), "", null);

                    // There was an error, so reset the send queue to where it left off last time.
                    LogTrace(string.Format( "Resetting next request from {0} to {1}", _numRequestsSent, _requestIndex ));
					// Rewind to the first request without a parsed response so those requests are
					// sent again.
					_numRequestsSent = _requestIndex;
					_responseBuffer.Clear();
					_responseState = ResponseState.LookingForCarriageReturn;

					// If there was a communication error, synchronize the stream
					SyncCommStream();

					// Try to receive again
                    LogTrace("Re-sending old requests");
					SendSomeRemainingRequests();
				}
			}
		}


		public void SendReceiveThrow()
		{
			SendReceiveThrow( DefaultTimeoutMsec );
		}


		public void SendReceiveThrow(int timeoutMsec)
		{
			SendRequests();

			if (SleepBeforeReceiveMsec > 0)
			{
				System.Threading.Thread.Sleep(SleepBeforeReceiveMsec);
			}

			ReceiveThrow(timeoutMsec);
		}


		/// <summary>
		/// Convenience method to clear request buffer, add all passed
		/// commands as sperate serial requests, send the requests, and 
		/// check valid responses; throws on any failure.
 		/// </summary>
		public ElmoRequest[] SendReceiveThrow( params string[] commands )
		{
            try
            { 
                ElmoRequest[] reqs = SendAndReceive(commands);

                ThrowIfAnyErrors(reqs);

                return reqs;
            }
            catch (Exception e)
            {
                LogError(e, "SendReceiveThrow error");
                throw;
            }
		}


		/// <summary>
		/// Convenience method to clear request buffer, add all passed
		/// commands as sperate serial requests, send the requests, and 
		/// check valid responses; does not throw on failure!
		/// </summary>
		public ElmoRequest[] SendAndReceive( params string[] commands )
		{
			var reqs = new List<ElmoRequest>();

			ClearRequests();
			foreach( var cmd in commands )
			{
				reqs.Add( AddRequest( cmd, ElmoRequest.ResponseType.String ) );
			}
			SendRequests();
			try
			{
				// Uses the default timeout and no retry, unlike ReceiveThrow.
				CheckResponses();
				return reqs.ToArray();
			}
			catch (Exception e)
			{
                LogError(e, "SendAndReceive error");
                throw;
			}
		}


		/// <summary>
		/// Convenience method to check for errors afte SendAndReceive()
 		/// </summary>
		public static void ThrowIfAnyErrors( params ElmoRequest[] requests )
		{
			foreach( var req in requests )
				req.ThrowIfError();
		}

		private void LogTrace(string text)
		{
			if (_commSessionId != null)
			{
				text = _commSessionId + " " + text;
			}
			_log.Trace(text);
		}


        private void LogError(Exception ex, string text)
        {
            if (!LogElmoErrorCodes && ex is ElmoException)
                return;
            if (_commSessionId != null)
            {
                text = _commSessionId + " " + text;
            }
            _log.Error(ex, text);
        }


		/// <summary>
		/// Read bytes in serial port into a buffer for response parsing,
		/// decide whether the entire response has been buffered yet.
		/// Returns true if entire response is contained in the buffer now,
		/// false if it's still ongoing.
		/// </summary>
		private bool ScanResponseBuffer()
		{
			// go through in a loop to scan past bundled responses in one serial read
			while( true )
			{
				// Get the next request whose response has not been parsed yet
				var req = _requestQueue[ _requestIndex ];

				while( true )
				{
					// Start looking for an end of echo, a carriage return char
					// which was supposed to be echoed by the Elmo drive
					if( _responseState == ResponseState.LookingForCarriageReturn )
					{
						// Look for an echo end
						if( ScanAndCopy( 13, ref req.EchoBytes ) )
						{
							// Start looking for the response end
							_responseState = ResponseState.LookingForSemicolon;
						}
						else
						{
							// End of echo was not found
							return false;
						}
					}

					// A serial return value has been found, so look for response end
					if( _responseState == ResponseState.LookingForSemicolon )
					{
						// Look for a response end
						if( ScanAndCopy( 59, ref req.ResponseBytes ) )
						{
							// Reset, and start looking for an end of echo again
							_responseState = ResponseState.LookingForCarriageReturn;

							// Give response to request and return             
							++_requestIndex;

							// All responses have been parsed successfully
							if( _requestIndex >= _numRequestsSent )
							{
								// Returns once every sent request is parsed; extra bytes stay
								// buffered for later.
								return true;
							}

							// There are more request to be scanned, so go around the loop again
							break;
						}
						else
						{
							// End of response was not found
							return false;
						}
					}
				}
			}
		}


		/// <summary>
		/// Scan the serial response buffer for the end-of-request char,
		/// copy all of the preceding bytes to the caller buffer, and
		/// remove them from the serial response buffer.
		/// Returns true if the response end char was found, 
		/// false if it was not.
		/// </summary>
		private bool ScanAndCopy( byte terminator, ref byte[] leadingContentsDest )
		{
			// See if response end char is in the buffer
			int index = _responseBuffer.IndexOf( terminator );
			// Partial data stays in the buffer, and the state is kept so the next read continues
			// from here.
			if( index < 0 )
			{
				// End-of-request char was not found
				return false;
			}
			else
			{
				// Copy bytes from response buffer to the caller buffer
				// excluding the response end char
				leadingContentsDest = new byte[ index ];
				// The terminator is dropped so only its leading bytes reach the request.
				_responseBuffer.CopyTo( 0, leadingContentsDest, 0, index );

				// Remove bytes from the response buffer
				// including the response end char
				_responseBuffer.RemoveRange( 0, index + 1 );

				return true;
			}
		}


		/// <summary>
		/// For up to maxRequestsToBundle pending requests starting at startIndex,
		/// build the strings to send them all at once as a bundle. 
		/// An example of a bundled command is "VR?\rVN?\rVI?\rVI?\rVI?\r"
 		/// </summary>
		string[] MakeStringsToSend( int startIndex, int maxRequestsToBundle, out int numBundledRequests )
		{
			List<string> strs = new List<string>();

			var lineEnding = "\r";

			// Go through each pending request
			// gathering up bundled requests
			int endIndex = System.Math.Min( startIndex + maxRequestsToBundle, _requestQueue.Count );
			// Zero when startIndex is already at the end of the queue, in which case nothing is
			// sent.
			numBundledRequests = endIndex - startIndex;
			for( int i = startIndex; i < endIndex; ++i )
			{
				var req = _requestQueue[ i ];
				strs.Add( req.Command + lineEnding );
			}

			return strs.ToArray();
		}


		enum ResponseState
		{
			LookingForCarriageReturn,
			LookingForSemicolon
		}

	}



}
