using System;
using System.Diagnostics;
using System.Net;
using ValleRa;
using TalviRen.Datastruct;

namespace TalviRen.Hardware.TalsaRen {
	/// <summary>
	/// A connection to the TalsaRen controller, composed of a TCP socket for commands/responses
	/// an a UDP socket for an unreliable stream of packets back.
	///
	/// This class handles the communication with the TalsaRen controller using the underlying TCP socket.
	/// This class does not manage the UDP socket.
	/// </summary>
	public class TalsaRenCommSession {
		public const int DEFAULT_PORT = 5500;

		public const int DefaultReadTimeoutMsec = 300;
		public const int DefaultWriteTimeoutMsec = 300;

		TcpCommunicator _comm;

		public void Connect( string host, int port = DEFAULT_PORT ) {
			_comm = new TcpCommunicator( host, port );
			_comm.Open();

			// Applied after Open, so they govern every request on this connection.
			_comm.ReadTimeoutMsec = DefaultReadTimeoutMsec;
			_comm.WriteTimeoutMsec = DefaultWriteTimeoutMsec;
		}

		/// <summary>
		/// Closes the connection to the TalsaRen controller
		/// </summary>
		public void Disconnect() {
			// Safe to call repeatedly or before Connect.
			if( _comm != null ) {
				_comm.Close();
				_comm = null;
			}
		}

		/// <summary>
		/// The given communicator is used as is, and the default timeouts are not applied.
		/// </summary>
		public void UseCommunicator( TcpCommunicator comm ) {
			_comm = comm;
		}

		/// <summary>
		/// True if we have an open TCP connection to the TalsaRen
		/// </summary>
		public bool IsConnected {
			get {
				return _comm != null && _comm.IsOpen;
			}
		}

		public EndPoint RemoteEndPoint {
			get {
				// Requires a communicator; with none this throws NullReferenceException.
				return _comm.RemoteEndPoint;
			}
		}

		/// <summary>
		/// The timeout in milliseconds on reading from the TCP socket. This applies to both low-level
		/// reads as well as SendReceive requests and their responses.
		///
		/// Default value is ::DefaultReadTimeoutMsec.
		///
		/// Setting this value does not affect the UDP socket.
		/// </summary>
		public int ReadTimeoutMsec {
			get {
				return _comm.ReadTimeoutMsec;
			}
			set {
				_comm.ReadTimeoutMsec = value;
			}
		}

		/// <summary>
		/// Endianness of data from the TalsaRen controller
		/// </summary>
		public Endianness Endianness { get; set; } = Endianness.LittleEndian;

		/// <summary>
		/// Sized for the largest 16-bit payload length, 65535, plus 7 bytes of framing. The 7-byte
		/// descriptor request, with zero payload, has that same framing. The buffer is reused by
		/// every receive, so calls on one session must not overlap.
		/// </summary>
		byte[] _recvBuf = new byte[ 65542 ];

		byte _nextTag = 0;

		/// <summary>
		/// Send a request to the TalsaRen controller and wait for the response. Throws an exception
		/// if no response is received from the controller within ReadTimeoutMsec.
		/// </summary>
		/// <param name="command">A TalsaRenCommand command code</param>
		/// <param name="args">A sequence of field data to be added to the command</param>
		public TalsaRenPacket SendReceive( ushort command, params object[] args ) {
			// Convert
			var builder = new EndianStructBuilder( Endianness );
			// Fields are encoded in the current Endianness, so it must be set before any request
			// is built.
			builder.AddFields( args );

			// send/receive
			return SendReceive( command, builder.GetBytes() );
		}

		/// <summary>
		/// Send a request to the TalsaRen controller and wait for the response. Throws an exception
		/// if no response is received from the controller within ReadTimeoutMsec.
		/// </summary>
		/// <param name="command">A TalsaRenCommand command code</param>
		/// <param name="data">The command data to be added to this command. Generally created using EndianStructBuilder</param>
		public TalsaRenPacket SendReceive( ushort command, byte[] data ) {
			if( _comm == null )
				throw new InvalidOperationException( "Not connected to TalsaRen controller" );

			var request = SendPacket( _nextTag, command, data );
			// Byte tag wraps from 255 to 0. Replies to earlier requests that timed out carry an
			// older tag and are skipped by the loop below.
			_nextTag++;
			string error;
			TalsaRenPacket response;

			// Skip over any unexpected (non-matching) responses
			do {
				// Error detection
				response = ReceiveNextPacket();
				// Each check overwrites the message, so a bad checksum is reported over a command
				// or tag mismatch. The loop has no retry limit; only a read timeout or a closed
				// connection ends it.
				error = null;
				if( response.Tag != request.Tag ) {
					error = string.Format( "Response tag {0} does not match request tag {1}", response.Tag, request.Tag );
				}
				if( response.Command != request.Command ) {
					error = string.Format( "Response command {0} does not match request command {1}", response.Command, request.Command );
				}
				if( !response.HasValidChecksum ) {
					error = string.Format( "Invalid checksum (received {0}, calculated {1}", response.ReceivedChecksum, response.CalculatedChecksum() );
				}

				if( error != null ) {
					Trace.WriteLine( StringUtil.Multiline(
							"SKIPPING RECEIVED RESPONSE: " + error,
							string.Format( "Request: {0}", request ),
							string.Format( "Received response: {0}", response ) ) );
				}
			} while( error != null );

			return response;
		}

		public TalsaRenPacket SendPacket( byte tag, ushort command, byte[] data ) {
			var packet = new TalsaRenPacket( tag, command, data, Endianness );
			byte[] packetBytes = packet.ToBytes();

			_comm.Write( packetBytes, 0, packetBytes.Length );

			return packet;
		}

		public TalsaRenPacket ReceiveNextPacket() {
			// Read until we've read the first 3 bytes
			int lenRead;
			while( true ) {
				int len = _comm.Read( _recvBuf, 0, 1 );
				// A zero-byte read means the peer closed the socket.
				if( len == 0 ) {
					throw new System.IO.IOException( "Remote socket connection closed" );
				}
				lenRead = len;
				// Discard bytes until the 0xEC start marker, so the reader resyncs after stray
				// data.
				if( _recvBuf[ 0 ] == 0xEC ) {
					break;
				}
			}

			// The first 3 bytes are the marker and the 2-byte payload length, which are needed
			// before the total size is known.
			while( lenRead < 3 ) {
				int len = _comm.Read( _recvBuf, lenRead, 3 - lenRead );
				if( len == 0 ) {
					throw new System.IO.IOException( "Remote socket connection closed" );
				}
				lenRead += len;
			}

			// Figure out how long this response should be based on the byte 2 and 3 (payload length)
			int packetLength = TalsaRenPacket.GetTotalLengthFromHeader( _recvBuf, Endianness );

			// Read until we've read all the expected bytes
			while( lenRead < packetLength ) {
				int len = _comm.Read( _recvBuf, lenRead, packetLength - lenRead );
				if( len == 0 ) {
					throw new System.IO.IOException( "Remote socket connection closed" );
				}
				lenRead += len;
			}

			return TalsaRenPacket.FromBytes( _recvBuf, Endianness );
		}

		/// <summary>
		/// Sends a device descriptor request and reads the response to determine whether the server
		/// expects and sends data in little or big endian. Use this after creating the connection
		/// and immediately after Connect to configure the endianness of future request transmissions
		/// and response receptions.
		/// </summary>
		public Endianness DetermineEndianness() {
			Endianness endianness;

			// Send a device descriptor request
			byte[] descrRequest = new byte[ ] { 0xec, 0, 0, 0, 0x01, 0x00, 0x13 };
			_comm.Write( descrRequest, 0, descrRequest.Length );

			// Read until we've read the first 3 bytes of the response
			int readPos;
			while( true ) {
				readPos = _comm.Read( _recvBuf, 0, 1 );
				if( readPos == 0 ) {
					throw new System.IO.IOException( "Remote socket connection closed" );
				}

				if( _recvBuf[ 0 ] == 0xEC )
					break; // OK
			}

			while( readPos < 3 ) {
				int len = _comm.Read( _recvBuf, readPos, 3 - readPos );
				if( len == 0 ) {
					throw new System.IO.IOException( "Remote socket connection closed" );
				}
				readPos += len;
			}

			// Figure out how long this response should be based on the byte 2 and 3 (payload length)
			int payloadLen = TalsaRenPacket.GetPayloadLengthFromHeader( _recvBuf, Endianness.LittleEndian );
			// A big-endian server sends payload length 1 as bytes 00 01, which read little-endian
			// gives 256. Any length from 5 to 31 is taken as a little-endian reply; anything else
			// throws.
			if( payloadLen == 256 ) { // Big endian server responds with length = 256
				// Reset to the real length so the total read below covers just the one payload
				// byte plus framing.
				payloadLen = 1;
				endianness = Endianness.BigEndian;
			} else if( payloadLen >= 5 && payloadLen < 32 ) { // Little endian server responds with length = 7
				endianness = Endianness.LittleEndian;
			} else {
				throw new Exception( string.Format( "Unable to determine server endianness. Unexpected response length: {0}", payloadLen ) );
			}

			// Read until we've read all the expected bytes
			int totalLen = TalsaRenPacket.GetTotalLength( payloadLen );
			while( readPos < totalLen ) {
				int len = _comm.Read( _recvBuf, readPos, totalLen - readPos );
				if( len == 0 ) {
					throw new System.IO.IOException( "Remote socket connection closed" );
				}
				readPos += len;
			}

			// Check the remaining bytes
			if( endianness == Endianness.BigEndian ) {
				bool ok = _recvBuf[ 3 ] == 0;
				ok &= _recvBuf[ 4 ] == 1; // Response Length
				ok &= _recvBuf[ 5 ] == 0;
				ok &= _recvBuf[ 6 ] == 0xff; // Response type -- device descriptor
				ok &= _recvBuf[ 7 ] == 0x13; // Device category -- TalsaRen

				if( !ok ) {
					throw new Exception( "Unable to determine server endianness. Unexpected response for big-endian server: " + StringUtil.ToHexString( _recvBuf, readPos ) );
				}
			} else if( endianness == Endianness.LittleEndian ) {
				bool ok = _recvBuf[ 3 ] == 0; // Response Length
				ok &= _recvBuf[ 4 ] == 1;
				ok &= _recvBuf[ 5 ] == 0;
				ok &= _recvBuf[ 6 ] == 1; // Response type -- device descriptor

				if( !ok ) {
					throw new Exception( "Unable to determine server endianness. Unexpected response for little-endian server: " + StringUtil.ToHexString( _recvBuf, readPos ) );
				}
			}

			return endianness;
		}

		public void StartLogging( RollingFileWriter writer ) {
			_comm.StartLogging( writer );
		}

		public void StopLogging() {
			_comm.StopLogging();
		}
	}
}
