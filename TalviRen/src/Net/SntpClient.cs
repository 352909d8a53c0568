using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Net;
using System.Diagnostics;

namespace TalviRen.Net {
	public class SntpClient {
		/// <summary>
		/// Note: this only makes a difference in Win8+ because
		/// in earlier OSes DateTime.UtcNow always returns
		/// a high-res timestamp
		/// </summary>
		public bool UseHighResDateTimeIfAvailable { get; set; } = true;

		// Flags, VN, and Mode fields are actually 1-2 bits,
		// but it's easier for me to work with them this way.

		// Leap second indicator. Indicates whether there will
		// be a second added or removed today.
		public byte LI { get; private set; }

		// Version number (of the SNTP)
		public byte VN { get; private set; }

		// Mode (client, server, broadcast, etc.)
		public byte Mode { get; private set; }

		// Stratum. Level of the clock. This can get complicated,
		// so I'll just include the raw byte.
		public byte Stratum { get; private set; }

		// Poll. Maximum interval in seconds between successive messages.
		public byte Poll { get; private set; }

		// Precision (of the clock). Another complicated value,
		// so I'll just leave the raw byte.
		public byte Precision { get; private set; }

		// Reference identifier. The text name for the clock being used.
		// http://en.wikipedia.org/wiki/Network_Time_Protocol#Clock_synchronization
		public string ReferenceIdentifier { get; private set; }

		public string NtpServer { get; set; }

		public IPAddress ResolvedIpAddress { get; private set; }

		public int NtpPort { get; set; }

		public int TimeoutMilliseconds { get; set; }

		/// <summary>
		/// Last raw response from a sync with the NTP server.
		/// </summary>
		public byte[] LatestRawBytes { get; private set; }

		/// <summary>
		/// Round trip time of the sync.
		/// </summary>
		public TimeSpan RoundTripTime { get; private set; }

		/// <summary>
		/// RoundTripTime/2, which can be used as a rough estimate of the amount of
		/// network-induced latency in the incoming timestamps.
		/// </summary>
		public TimeSpan HalfRoundTripTime {
			get {
				return new TimeSpan(RoundTripTime.Ticks / 2);
			}
		}

		/// <summary>
		/// EstimatedClockError_ActualMinusLocal calculated by adding half of the round
		/// trip to the reported UTC of the server - thus adjusting for network latency.
		/// 
		/// Note that this estimated error has some error of its own which we don't know
		/// anything about. It can be up to RoundTripTime/2
		/// (in the case of zero processing time on the server).
		/// </summary>
		public TimeSpan EstimatedClockError_ActualMinusLocal { get; private set; }

		/// <summary>
		/// MinimumClockError_ActualMinusLocal is derived from the raw error but treating the
		/// network delay as if it was infintely small.
		/// </summary>
		public TimeSpan MinimumClockError_ActualMinusLocal { get; private set; }

		/// <summary>
		/// See definition for EstimatedClockError_ActualMinusLocal, these are
		/// the outer bounds of that estimation
		/// </summary>
		public TimeSpan MaximumClockError_ActualMinusLocal { get; private set; }

		/// <summary>
		/// UTC according to the server when it received the request.
		/// </summary>
		public DateTime UtcWhenServerReceivedRequest { get; private set; }

		/// <summary>
		/// UTC according to the server when it sent the approval.
		/// </summary>
		public DateTime UtcWhenReplyDepartedServer { get; private set; }

		/// <summary>
		/// The amount of time between when the server received the raw packet and
		/// sent the reply.  Great for estimating the amount of latency.
		/// </summary>
		public double TimeSpentOnServerMsec { get; private set; }

		/// <summary>
		/// Starts a timer when sync is returned that can be used to predict what the latest UTC is according to the server
		/// (assuming both the local clock's drift rate is much smaller than the magnitude of any errors involved,
		/// which is usually an excellent assumption).
		/// </summary>
		public Stopwatch TimeSinceResponseReceived { get; private set; }

		/// <summary>
		/// EstimatedServerUtcNow calculated by adding TimeSinceResponseReceived and HalfRoundTripTime
		/// to UtcWhenReplyDepartedServer.
		/// </summary>
		public DateTime EstimatedServerUtcNow {
			get { return UtcWhenReplyDepartedServer + HalfRoundTripTime + TimeSinceResponseReceived.Elapsed; }
		}

		/// <summary>
		/// Error between estimate and local UTC.
		/// </summary>
		public TimeSpan EstimatedClockErrorNow_ServerMinusLocal {
			get { return EstimatedServerUtcNow - DateTime.UtcNow; }
		}

		public SntpClient() {
			NtpServer = "pool.ntp.org";
			NtpPort = 123;
			TimeoutMilliseconds = 1000;
		}

		/// <summary>
		/// This call blocks on DNS and UDP. Every property below is overwritten on each call, and
		/// the timeouts apply separately to send and receive.
		/// </summary>
		public DateTime GetNetworkTime() {
			// NTP message size (RFC 2030)
			var ntpData = new byte[48];

			//Setting the Leap Indicator, Version Number and Mode values
			LI = 0; // Leap Indicator (no warning)
			VN = 3; // Version Number (according to SNTP spec)
			Mode = 3; // Mode (client mode)

			// Packs LI into bits 7-6, VN into bits 5-3 and Mode into bits 2-0. With LI 0, VN 3 and
			// Mode 3 this gives 0x1B.
			ntpData[0] = (byte)((LI << 6) | (VN << 3) | Mode);


			bool success = IPAddress.TryParse(NtpServer, out var serverIp);
			if(!success) {
				// The first resolved IPv4 address is used, since the socket below is IPv4 only.
				var addresses = Dns.GetHostEntry(NtpServer).AddressList;
				serverIp = addresses.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? addresses[0];
			}
			ResolvedIpAddress = serverIp;

			//The UDP port number assigned to NTP is 123
			var ipEndPoint = new IPEndPoint(serverIp, NtpPort);
			var sock = new Socket(
				AddressFamily.InterNetwork,
				SocketType.Dgram,
				ProtocolType.Udp) { ReceiveTimeout = TimeoutMilliseconds, SendTimeout=TimeoutMilliseconds };
			
			//Connect to the server
			sock.Connect(ipEndPoint);

			//Start stopwatch
			var sw = Stopwatch.StartNew();

			//Send the Data
			sock.Send(ntpData);

			//Get the response, the buffer is reused
			sock.Receive(ntpData);
			// The round trip runs from send to receive, so it includes the server's processing
			// time.
			sw.Stop();

			// This is started as soon as the reply arrives, so EstimatedServerUtcNow can
			// extrapolate from this moment.
			TimeSinceResponseReceived = Stopwatch.StartNew();
			DateTime localTimeStampUtcWhenResponseReceived;
			if(UseHighResDateTimeIfAvailable) {
				localTimeStampUtcWhenResponseReceived = HighResolutionDateTime.UtcNow;
			}
			else {
				localTimeStampUtcWhenResponseReceived = DateTime.UtcNow;
			}
			
			sock.Close();


			RoundTripTime = sw.Elapsed;

			LatestRawBytes = ntpData;

			// The reply header is decoded the same way the request was packed. The properties now
			// hold the server's values, not the request's values.
			LI = (byte)((ntpData[0] >> 6) & 3);
			VN = (byte)((ntpData[0] >> 3) & 7);
			Mode = (byte)(ntpData[0] & 7);
			Stratum = ntpData[1];
			Poll = ntpData[2];
			Precision = ntpData[3];
			// Bytes 12-15 are read as ASCII text, whether or not the server's stratum uses a text
			// identifier.
			ReferenceIdentifier = Encoding.ASCII.GetString(ntpData, 12, 4);

			// Offset 32 is the receive timestamp and offset 40 is the transmit timestamp. Both are
			// big-endian.
			var milliSecondsSince1900whenServerReceivedRequest = Parse64bitTimeToMillisecondsSince1900(ntpData, 32);
			var milliSecondsSince1900whenServerSentResponse = Parse64bitTimeToMillisecondsSince1900(ntpData, 40);


			UtcWhenServerReceivedRequest = MillisecondsToDateTime(milliSecondsSince1900whenServerReceivedRequest);
			UtcWhenReplyDepartedServer = MillisecondsToDateTime(milliSecondsSince1900whenServerSentResponse);

			TimeSpentOnServerMsec = milliSecondsSince1900whenServerSentResponse - milliSecondsSince1900whenServerReceivedRequest;

			var dtServerTimeWhenServerSentResponse = UtcWhenReplyDepartedServer;
			var dtLocalTimeWhenResponseReceived = localTimeStampUtcWhenResponseReceived;
			var dtLocalTimeWhenResponseReceivedMinusRoundTrip = UtcWhenReplyDepartedServer + RoundTripTime;
			var dtLocalTimeWhenResponseReceivedPlusHalfRoundTrip = UtcWhenReplyDepartedServer + HalfRoundTripTime;

			// This assumes zero network delay, so it is the smallest possible offset.
			MinimumClockError_ActualMinusLocal = dtServerTimeWhenServerSentResponse - dtLocalTimeWhenResponseReceived;
			// This assumes the whole round trip happened after the server sent its reply, so it is
			// the largest possible offset.
			MaximumClockError_ActualMinusLocal = dtLocalTimeWhenResponseReceivedMinusRoundTrip - dtLocalTimeWhenResponseReceived;
			// The midpoint splits the difference. For example, with a 40 ms round trip it sits 20
			// ms above the minimum.
			EstimatedClockError_ActualMinusLocal = dtLocalTimeWhenResponseReceivedPlusHalfRoundTrip - dtLocalTimeWhenResponseReceived;

			// The time fields are already set when this throws, so callers can still inspect them
			// after an alarm.
			if(LI == 3) {
				throw new Exception("Time not available on SNTP server (alarm condition)");
			}

			return UtcWhenReplyDepartedServer; //this should be pretty close to UTC time, pending all the conversions we did.
		}

		/// <summary>
		/// The seconds come from 4 bytes and the binary fraction from the next 4. For example, a
		/// fraction of 0x80000000 is 0.5 s, which becomes 500 ms.
		/// </summary>
		public static double Parse64bitTimeToMillisecondsSince1900(byte[] ntpData, int offset) {
			//Get the seconds part
			ulong intPart = (ulong)ntpData[offset + 0] << 24 | (ulong)ntpData[offset + 1] << 16 | (ulong)ntpData[offset + 2] << 8 | (ulong)ntpData[offset + 3];

			//Get the seconds fraction
			ulong fractPart = (ulong)ntpData[offset + 4] << 24 | (ulong)ntpData[offset + 5] << 16 | (ulong)ntpData[offset + 6] << 8 | (ulong)ntpData[offset + 7];

			//SNTP requires a fraction part of 32 bits which has a 2^32 = 4,294,967,296 precision which is
			//very small (nanoseconds) and is not measurable in .NET, we need to convert it to milliseconds.
			//We're going to use 'double' here as we need a floating point as the result

			double milliseconds1900ofRxOrTx = (double)intPart + ((double)fractPart / 0x100000000L); //0x100000000L is 2^32

			//and multiply it by 1000 to get the milleseconds
			double milliseconds1900ofRxOrTxFromPart = milliseconds1900ofRxOrTx * 1000;

			return milliseconds1900ofRxOrTxFromPart;
		}

		public static DateTime MillisecondsToDateTime(double milliseconds) {
			// The result has DateTimeKind.Unspecified even though it holds UTC. A 32-bit seconds
			// field cannot represent times after its rollover in 2036.
			var reference = new DateTime(1900, 1, 1);
			return reference.AddMilliseconds(milliseconds);
		}

		public static DateTime Parse64bitTimeToDateTime(byte[] ntpData, int offset) {
			var milliseconds = Parse64bitTimeToMillisecondsSince1900(ntpData, offset);
			return MillisecondsToDateTime(milliseconds);
		}

	}
}
