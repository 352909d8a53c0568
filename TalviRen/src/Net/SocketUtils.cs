using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace TalviRen.Net {
	public class SocketUtils {
		public static Socket CreateTcpSocket() {
			return new Socket(
				AddressFamily.InterNetwork,
				SocketType.Stream,
				ProtocolType.Tcp);
		}

		public static Socket OpenTcpSocket(string host, int port, int connectTimeoutMsec) {
			var sock = CreateTcpSocket();
			ConnectWithTimeout(sock, host, port, connectTimeoutMsec);
			return sock;
		}

		public static void ConnectWithTimeout(Socket sock, string host, int port, int connectTimeoutMsec) {
			IAsyncResult result = sock.BeginConnect(host, port, null, null);
			var syncHandle = result.AsyncWaitHandle;
			try {

				// On timeout the socket is closed, and the socket is unusable afterward. On
				// completion EndConnect raises any connect failure.
				if(!syncHandle.WaitOne(TimeSpan.FromMilliseconds(connectTimeoutMsec), false)) {
					sock.Close();
					throw new TimeoutException("Timed out trying to connect to {0}:{1}".Fmt(host, port));
				}
				sock.EndConnect(result);
			}
			finally {
				syncHandle.Close();
			}
			
		}

		/// <summary>
		/// Listens for connections on a port, returning a socket with new connections
		/// </summary>
		/// <param name="port"></param>
		public static Socket TcpServerSocket(int port) {
			var sock = new Socket(
				AddressFamily.InterNetwork,
				SocketType.Stream,
				ProtocolType.Tcp);
			sock.Bind(new IPEndPoint(IPAddress.Any, port));
			// Backlog of 10 pending connections.
			sock.Listen(10);
			return sock;
		}
		
		public static bool IsConnected(Socket sock) {
			if(sock == null) return false;
			// A readable socket with no data available means the peer closed it. This check cannot
			// detect a link that dropped silently.
			if(sock.Poll(0, SelectMode.SelectRead) && sock.Available == 0) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Refer: http://msdn.microsoft.com/en-us/library/windows/desktop/bb736549(v=vs.85).aspx
		/// </summary>
		/// <param name="sock"></param>
		public static void DisableDelayedAckWin32(Socket sock) {
			const uint IOC_IN = 0x80000000;
			const uint IOC_VENDOR = 0x18000000;
			// This builds the vendor I/O control code 23. Passing 1 sets the ACK frequency to one,
			// so every segment is acknowledged. It works on Windows only.
			var SIO_TCP_SET_ACK_FREQUENCY = IOC_IN | IOC_VENDOR | 23;
			sock.IOControl((int)SIO_TCP_SET_ACK_FREQUENCY, BitConverter.GetBytes(1), null);
		}

		/// <summary>
		/// Loops through multiple Send calls until bytes is sent in its entirety,
		/// or throws an exception if that fails
		/// </summary>
		/// <param name="sock"></param>
		/// <param name="bytes"></param>
		public static void SendExactly(Socket sock, byte[] bytes) {
			int totalSent = 0;
			while(true) {
				var bytesRemaining = bytes.Length - totalSent;
				if(bytesRemaining <= 0) {
					break;
				}

				// Send may accept fewer bytes than requested, so the loop resumes from the offset.
				// A socket error throws.
				int amountSent = sock.Send(bytes, totalSent, bytesRemaining, SocketFlags.None);
				totalSent += amountSent;
			}
		}

		/// <summary>
		/// Returns bytes read from a socket.
		/// Because sock.Read may not be able to return the exact amount of bytes requested,
		/// this function will make multiple calls to fill the array with the requested number
		/// of bytes.
		/// It returns less bytes than requested if and only if the receiving socket is closed.
		/// </summary>
		/// <param name="sock"></param>
		/// <param name="length"></param>
		/// <returns>
		/// </returns>
		public static byte[] RecvExactly(Socket sock, int length) {
			var result = new byte[length];
			var totalReceived = 0;
			while(true) {
				var bytesRemaining = length - totalReceived;
				if(bytesRemaining <= 0) {
					break;
				}

				// A zero read means the peer closed, so the array stays full length with zeros
				// after the bytes received. Callers cannot tell the received length apart from the
				// padding.
				var amountReceived = sock.Receive(result, totalReceived, bytesRemaining, SocketFlags.None);
				if(amountReceived == 0) {
					break;
				}
				totalReceived += amountReceived;
			}
			return result;
		}

		/// <summary>
		/// Returns the local IP address that would be used for traffic sent to a remote address,
		/// or null if there is no active IPv4 network link.
		/// </summary>
		/// <param name="remoteIP"></param>
		/// <returns></returns>
		public static IPAddress GetLocalIPAddress(IPAddress remoteIP) {
			try {
				using(Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.IP)) {
					// Connecting a UDP socket sends no packets. It only selects a route, so the
					// port value does not matter.
					socket.Connect(remoteIP, 1234);
					var endpoint = socket.LocalEndPoint as IPEndPoint;
					return endpoint.Address;
				}
			}
			catch(SocketException) {
				return null; //no IP address available.
			}
		}

	}
}
