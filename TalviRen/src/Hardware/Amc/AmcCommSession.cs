using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TalviRen.Extensions;
using NLog;
using TalviRen.Maths;

namespace TalviRen.Hardware.Amc
{
	public class AmcCommSession
	{
		private PWSerialPort _port;
		private AmcPacketReader _packetReader;

		/// <summary>
		/// Last sent sequence number, increasing from 0 to 15.
		/// </summary>
		byte _lastSentSequenceNumber = 0;

		/// <summary>
		/// The messages for which we're still waiting for a response.
		/// </summary>
		public List<AmcMessageExchange> MessagesInFlight = new List<AmcMessageExchange>();

		public AmcCommSession(PWSerialPort port)
		{
			_port = port;
			_packetReader = new AmcPacketReader();
			_packetReader.BytesDiscarded += (reason, discardedBytes) => 
				Log("Discarded: " + discardedBytes.ToArray().ToHexString() + " (" + reason + ")");
		}

		/// <summary>
		/// Invoked when the session has something log.
		/// </summary>
		public event Action<string> TextLogged;

		/// <summary>
		/// Send a packet, overwriting the sequence number.
		/// </summary>
		public void Send(AmcPacket packet)
		{
			// Sequence numbers run 1..15 then wrap to 0, so the first packet sent carries 1, not
			// 0.
			_lastSentSequenceNumber = (byte)((_lastSentSequenceNumber + 1) % 16);

			packet.SequenceNumber = _lastSentSequenceNumber;

			var packetBytes = packet.GetBytes().ToArray();

			Log("Send: " + packetBytes.ToHexString());
			_port.Write(packetBytes, 0, packetBytes.Length);

			var exchange = new AmcMessageExchange(packet);
			// Exchanges are added here but nothing in this class removes them.
			MessagesInFlight.Add(exchange);
		}

		/// <summary>
		/// Reads any bytes that are ready on the port, adds them to the packet reader,
		/// and returns the result of scanning for the next packet.
		/// </summary>
		public AmcPacket ReceiveNext()
		{
			int bytesAvailable = _port.BytesToRead;
			// A zero-length array is still passed on when nothing is waiting, so the reader gets a
			// scan call every time.
			byte[] incoming = new byte[bytesAvailable];
			int bytesRead = 0;

			if (bytesAvailable > 0)
			{
				// Read may return fewer bytes than requested, so only bytesRead bytes are logged
				// and buffered.
				bytesRead = _port.Read(incoming, 0, bytesAvailable);
				Log("Recv: " + incoming.ToHexString(bytesRead));
			}

			_packetReader.AddBytes(incoming, bytesRead);

			return _packetReader.ScanForPacket();
		}

		private void Log(string text)
		{
			if (TextLogged != null)
			{
				TextLogged(text);
			}
		}
	}
}
