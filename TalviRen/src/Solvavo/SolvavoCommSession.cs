using System;
using System.IO.Ports;
using System.Threading;
using System.Diagnostics;

namespace TalviRen.Solvavo
{
	/// <summary>
	/// Handles communications with a particular SOLVAVO unit. This includes formatting the protocol and sending/receiving packets.
	/// </summary>
	public class SolvavoCommSession : IDisposable
	{
		#region Variables

		/// <summary>
		/// All methods assume Connect has been called; every member that touches the port except
		/// IsConnected, Disconnect, KillConnection and Dispose dereferences this field without a
		/// null check.
		/// </summary>
		private PWSerialPort _port;
		/// <summary>
		/// Tracks the direction of the last byte so StartingToReceive and StartingToSend fire only
		/// on a change of direction, not once per byte.
		/// </summary>
		private LastSerialEvent _lastSerialEvent = LastSerialEvent.None;

		private enum LastSerialEvent { None, Receive, Send };

		#endregion

		#region Events

		public event ReceivedBytesEventHandler ReceivedBytes;
		public event SendingBytesEventHandler SendingBytes;
		public event PacketReceivedEventHandler PacketReceived;
		public event PacketSentEventHandler PacketSent;
		public event Action StartingToReceive;
		public event Action StartingToSend;
		public event SerialPinChangedEventHandler SerialPinChanged;

		#endregion

		#region Properties

		public static int BAUD_RATE = 19200;

		public bool IsConnected { get { return _port != null && _port.IsOpen; } }

		/// <summary>
		/// Determines whether we should use hardware flow control and thus interpret and manipulate the RTS and CTS serial lines
		/// </summary>
		public bool UseRtsCts { get; set; }

		public bool ExpectEcho { get; set; }

		public bool RtsLine { get { return _port.RtsEnable; } set { _port.RtsEnable = value; } }
		public bool CtsStatus { get { return _port.CtsHolding; } }

		#endregion

		#region Constructor

		/// <summary>
		/// When isDeltaT is true, RTS/CTS handling and echo reading are both turned off; otherwise
		/// both are on.
		/// </summary>
		public SolvavoCommSession(bool isDeltaT)
		{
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
		}

		#endregion

		#region Functions

		/// <summary>
		/// Any previous port is closed first, so calling Connect twice reopens on the new port name
		/// rather than leaking the old one.
		/// </summary>
		public void Connect(string comPortName)
		{
			Disconnect();
			_port = new PWSerialPort(comPortName, BAUD_RATE, Parity.None, 8, StopBits.One);
			_port.Open();
			// The timeouts are set after Open; a single Read or Write that stalls longer than 300
			// ms throws TimeoutException.
			_port.ReadTimeout = 300;
			_port.WriteTimeout = 300;
			_port.PinChanged += _port_PinChanged;

			// Put the RTS control line in the receive mode
			if (UseRtsCts)
				_port.RtsEnable = false;
		}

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
		/// Unlike Disconnect, this never calls Close and swallows any exception from Dispose, so it
		/// can be used when the port is already in a broken state.
		/// </summary>
		public void KillConnection()
		{
			if (_port == null)
				return;

			try
			{
				_port.Dispose();
			}
			catch {}
			_port = null;
		}

		/// <summary>
		/// Blocks until one byte arrives or ReadTimeout expires; the handler receives the same
		/// one-byte buffer that is returned.
		/// </summary>
		public byte ReadByte()
		{
			var buffer = new byte[1];
			if (_lastSerialEvent != LastSerialEvent.Receive)
			{
				_lastSerialEvent = LastSerialEvent.Receive;
				if (StartingToReceive != null)
					StartingToReceive();
			}

			_port.Read(buffer, 0, 1);
			if (ReceivedBytes != null)
				ReceivedBytes(buffer);
			return buffer[0];
		}

		public void WriteBytes(byte[] bytes)
		{
			foreach (var b in bytes)
				WriteByte(b);
		}

		public bool BytesWaiting
		{
			get
			{
				return _port.BytesToRead > 0;
			}
		}

		/// <summary>
		/// Bytes before the first SOM are discarded. The checksum is stored but not verified here,
		/// so callers must check HasGoodChecksum themselves.
		/// </summary>
		public SolvavoPacket ReadNextPacket()
		{
			// Look for SOM
			byte recv;
			while(true)
			{
				recv = ReadByte();
				if (recv == SolvavoPacket.SOM)
					break;
			}

			// Read length byte
			var length = ReadByte();
			var sourceAddress = (SolvavoAddress)ReadByte();
			var receiverAddress = (SolvavoAddress)ReadByte();
			var command = (SolvavoCommand)ReadByte();

			// The length field counts the source, receiver and command bytes, so a length below 3
			// gives a negative array size and throws OverflowException. For example, length 5
			// means 2 data bytes.
			var dataBytes = new byte[length - 3];
			for (var i = 0; i < dataBytes.Length; i++)
				dataBytes[i] = ReadByte();

			var checksum = ReadByte();

			var packet = new SolvavoPacket(sourceAddress, receiverAddress, command, dataBytes);
			packet.ReceivedChecksum = checksum;

			if (PacketReceived != null)
				PacketReceived(packet);

			return packet;
		}

		public void SendPacket(SolvavoPacket packet)
		{
			WriteBytes(packet.ToBytes().ToArray());

			if (PacketSent != null)
				PacketSent(packet);
		}

		public void SendPacket(SolvavoAddress sourceAddress, SolvavoAddress receiverAddress, SolvavoCommand command, params byte[] dataBytes)
		{
			var packet = new SolvavoPacket(sourceAddress, receiverAddress, command, dataBytes);
			SendPacket(packet);
		}

		/// <summary>
		/// Protocol order: wait for CTS to clear, raise RTS, send, optionally read the echo, lower
		/// RTS, then read the reply. The reply is read after RTS is lowered.
		/// </summary>
		public SolvavoPacket SendReceive(SolvavoAddress receiverAddress, SolvavoCommand command, params byte[] dataBytes)
		{
			if (UseRtsCts)
			{
				// Busy-wait on the CTS control line to make sure we're not interrupting another unit's communications
				var startTime = (DateTime.UtcNow);
				// A 0.5 s limit with 5 ms polls means roughly 100 checks before giving up.
				while (_port.CtsHolding)
				{
					if ((DateTime.UtcNow - startTime).TotalSeconds > 0.5) // Waiting too long will cause the timer on the device to timeout. Not sure exactly how long we have.
						throw new TimeoutException("Timed out waiting for CTS to clear");
					Thread.Sleep(5);
				}

				// Raise the RTS line for the course of our transaction
				_port.RtsEnable = true;
			}

			// The echo packet is read only to consume it from the stream, and it is never
			// returned.
			SolvavoPacket receivedPacket;
			try
			{
				// Send the command
				SendPacket(SolvavoAddress.Computer, receiverAddress, command, dataBytes);

				// Read the echo packet
				// We now lower the RTS control line in case we're using the FullAccuracy unit which ignores it, while letting the 4-axis unit hold the RTS line until it completes the transaction.
				if (ExpectEcho)
					receivedPacket = ReadNextPacket();
			}
			finally
			{
				// RTS is lowered even when the send or the echo read throws, so the line is not
				// left asserted for other units.
				if (UseRtsCts)
				{
					// Put the RTS control line in the receive mode
					try
					{
						_port.RtsEnable = false;
					}
					catch { /* Ignore serial port issues. */ }
				}
			}

			// Read the response
			return ReadNextPacket();
		}

		#endregion

		#region Private functions

		/// <summary>
		/// Each byte is written separately, so the handlers and the trace fire once per byte.
		/// </summary>
		private void WriteByte(byte b)
		{
			var barr = new []{b};
			Trace.WriteLine("Writing {0:X2}".Fmt(b));

			if (_lastSerialEvent != LastSerialEvent.Send)
			{
				_lastSerialEvent = LastSerialEvent.Send;
				if (StartingToSend != null)
					StartingToSend();
			}

			if (SendingBytes != null)
				SendingBytes(barr);
			_port.Write(barr, 0, 1);
		}

		#endregion

		#region Event handler Coordinators

		void _port_PinChanged(object sender, SerialPinChangedEventArgs e)
		{
			if (SerialPinChanged != null)
				SerialPinChanged(sender, e);
		}

		#endregion

		/// <summary>
		/// Disconnects the port and cleans up resources
		/// </summary>
		public void Dispose()
		{
			if (_port != null)
			{
				// PortControl throws an exception if we try to close it when it was in the disconnected state
				try { _port.Dispose(); } catch {}
				_port = null;
			}
		}
	}

}
