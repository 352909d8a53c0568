using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using NLog;
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Seldelio
{
	/// <summary>
	/// Handles the opening/closing of a connection to the FastStatus subscription service.
	/// </summary>
	public class AcrFastStatusConnection
	{
		const int UDP_PORT = 5003;

		UdpClient _client;
		IPAddress _remoteAddress;

		/// <summary>
		/// Stays -1 and null until Subscribe succeeds, after which it holds the local endpoint that
		/// ForceUnsuscribe can reuse.
		/// </summary>
		public int LocalPort { get; private set; } = -1;
		public IPAddress LocalIpAddress { get; private set; } = null;

		/// <summary>
		/// The timeout for receiving a status update from the driver, in milliseconds.
		/// </summary>
		public int TimeoutMsec = 1000;

		#region Subscription

		/// <summary>
		/// Subscribes the specified IP.
		/// </summary>
		/// <param name="ipAddress">The IP address.</param>
		/// <param name="updateRateMsec">The update rate msec.</param>
		public void Subscribe(string ipAddress, int updateRateMsec)
		{
			// Parsed first so that a malformed address throws before any socket is opened.
			_remoteAddress = IPAddress.Parse(ipAddress);

			// Open local connection
			_client = new UdpClient(ipAddress, UDP_PORT);

			// Construct subscribe message
			EndianStructBuilder builder = new EndianStructBuilder(Endianness.BigEndian);
			// Subscribe message is 8 big-endian bytes: command, then update rate.
			builder.AddInt32(1);      // 1 = start subscription
			builder.AddInt32(updateRateMsec);   // status update rate in ms
			byte[] data = builder.GetBytes();

			// Send message
			int length = data.Length;
			// A UDP datagram is sent whole or not at all, so a short count means failure.
			int bytesSent = _client.Send(data, length);

			if (bytesSent != length)
			{
				throw new Exception("Error subscribing: tried to send {0} bytes, but only sent {1}".Fmt(length, bytesSent));
			}

			// We don't actually do anything with any status messages we get, but we need to subscribe and unsubscribe correctly since the ASCOM driver
			// supports only one FastStatus subscription at any one time.

			IPEndPoint local = (IPEndPoint)_client.Client.LocalEndPoint;

			LocalIpAddress = local.Address;
			LocalPort = local.Port;

		}


		/// <summary>
		/// Unsuscribes from updates
		/// </summary>
		public void Unsuscribe()
		{
			if (_client == null)
				return;		// not subscribed?

			// Leaves _client open, so ReadStatus can still be called afterwards.
			SendUnsubscribe(_client);	// UDP is connectionless, so this method doesn't need much

		}

		public static void ForceUnsuscribe(IPAddress remoteIP, IPAddress localIP, int localPort)
		{
			// Binds to the previous subscription's local endpoint so that the driver sees the
			// unsubscribe come from the subscribed address.
			using (UdpClient client = new UdpClient(new IPEndPoint(localIP, localPort)))
			{
				client.Connect(remoteIP, UDP_PORT);
				SendUnsubscribe(client);
			}
		}

		public static void SendUnsubscribe(UdpClient client)
		{
			// Construct unsubscribe message
			EndianStructBuilder builder = new EndianStructBuilder(Endianness.BigEndian);
			// Unsubscribe uses the same 8-byte layout: command 0, then an unused 0.
			builder.AddInt32(0);      // 0 = end subscription
			builder.AddInt32(0);
			byte[] data = builder.GetBytes();

			// Send message
			int length = data.Length;
			int bytesSent = client.Send(data, length);

			if (bytesSent != length)
			{
				throw new Exception("Error subscribing: tried to send {0} bytes, but only sent {1}".Fmt(length, bytesSent));
			}


		}
		#endregion

		#region Parsing

		public byte[] ReadStatus(bool discardBuffered = false)
		{
			if (_client == null)
				throw new Exception("Not subscribed to status updates");

			// Something to do with C# usage of ref param that is silly. 
			var canSendToAnyEndpoint = new IPEndPoint(_remoteAddress, 0);

			// When no packet arrives within TimeoutMsec, Receive throws a SocketException.
			_client.Client.ReceiveTimeout = TimeoutMsec;

			if (discardBuffered)
			{
				// Drains queued, possibly stale packets, then blocks for a fresh one below.
				while (_client.Available > 0)
				{
					_client.Receive(ref canSendToAnyEndpoint);	// throw away packet
				}
			}

			var statusData = _client.Receive(ref canSendToAnyEndpoint);

			return statusData;
		}

		public List<byte[]> ReadAvailableStatusPackets()
		{
			if (_client == null)
				throw new Exception("Not subscribed to status updates");

			// Something to do with C# usage of ref param that is silly. 
			var canSendToAnyEndpoint = new IPEndPoint(_remoteAddress, 0);

			_client.Client.ReceiveTimeout = TimeoutMsec;

			List<byte[]> allPackets = new List<byte[]>();

			// Never blocks, because Receive is only called while data is queued; the list is empty
			// when nothing is waiting.
			while (_client.Available > 0)
			{
				var statusData = _client.Receive(ref canSendToAnyEndpoint);
				allPackets.Add(statusData);
			}

			return allPackets;
		}

		public void FlushReceived()
		{
			var canSendToAnyEndPoint = new IPEndPoint(IPAddress.None, 1);
			_client.Receive(ref canSendToAnyEndPoint);	// throw away result
		}

		/// <summary>
		/// Parses raw status bytes, return group of 80 status values fields.
		/// </summary>
		/// <param name="statusBytes">The status bytes.</param>
		/// <param name="parseGroupAsFloat">For each group, whether its fields are parsed as floating point</param>
		/// <returns></returns>
		public static AcrFastStatusResponse ParseStatus(byte[] statusBytes, params bool[] parseGroupAsFloat)
		{
			// Expects 10 groups × 8 fields × 4 bytes = 320 bytes. Shorter input fails inside the
			// parser.
			EndianStructParser parser = new EndianStructParser(statusBytes, Endianness.BigEndian);

			AcrFastStatusResponse response = new AcrFastStatusResponse();
			response.RawBytes = statusBytes;

			for (int i = 0; i < 10; i++)
			{
				for (int j = 0; j < 8; j++)
				{
					double val;
					bool parseAsFloat = false;
					// Groups beyond the supplied flags are parsed as integers, so passing no flags
					// reads all 80 fields as Int32.
					if (parseGroupAsFloat.Length > i && parseGroupAsFloat[i])
					{
						parseAsFloat = true;
					}

					if (parseAsFloat)
					{
						// Get bytes in FP32 order
						byte b0 = parser.GetByte();
						byte b1 = parser.GetByte();
						byte b2 = parser.GetByte();
						byte b3 = parser.GetByte();

						// The four bytes are passed to ParseFP32 in wire order instead of being
						// read as a big-endian int.
						val = AcrFastStatusResponse.ParseFP32(new byte[] { b0, b1, b2, b3 });
					}
					else
					{
						val = parser.GetInt32();
					}

					response.Group[i, j] = val;
				}
			}

			return response;
		}
		#endregion
	}
}
