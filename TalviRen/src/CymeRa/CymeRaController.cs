using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace TalviRen.CymeRa
{
	// This is a general-purpose class that can talk to a CymeRa mounting system.
	// It doesn't require finger-servo hardware nor does it require the use of ZenbeTro software.
	// To use, instantiate like this:
	//
	//	var st = new CymeRaController("COM1");
	//
	// And then do all your communication using the other methods of this class.

	/// <summary>
	/// Class that interacts with the CymeRa mount control board
	/// </summary>
	public class CymeRaController
	{
		SerialPort _serialPort;
		readonly int CYMERA_BAUD_RATE = 19200;

		/// <summary>
		/// Initializes a new instance of the <see cref="CymeRaController"/> class.
		/// </summary>
		/// <param name="comPort">The name of the serial port to use.</param>
		public CymeRaController(string comPort)
		{
			// The board is driven at a fixed 19200 baud; the port opens here, so construction
			// throws if it is missing or in use.
			_serialPort = new SerialPort(comPort, CYMERA_BAUD_RATE);
			// Every read gives up after one second with a TimeoutException rather than blocking
			// forever.
			_serialPort.ReadTimeout = 1000;
			_serialPort.Open();
			// Drops anything left over from earlier traffic so the first response read lines up
			// with the first command sent.
			_serialPort.DiscardInBuffer();
			_serialPort.DiscardOutBuffer();
		}

		/// <summary>
		/// Should be sent before doing any "incremental" commands, i.e. before calling XXR or sending the equivalent raw command.
		/// </summary>
		public void EnterAcsMode()
		{
			// This is the only mode command sent without a checksum; the trailing carriage return
			// stands in its place.
			this.SendWithoutChecksum("YXY1\r");
		}

		/// <summary>
		/// Should be called if not sending any incremental commands, and before calling most normal commands,
		/// e.g. XXS, XXT, etc.
		/// </summary>
		public void ExitAcsMode()
		{
			this.SendWithChecksum("YXY0\r");
		}

		/// <summary>
		/// Gets the ACS status.  Unknown what this means, since reported "ACS" is always 0.
		/// </summary>
		/// <returns></returns>
		public string GetAcsStatus()
		{
			SendWithChecksum("YXY\r");
			// Blocks until a newline arrives or the one-second read timeout passes.
			return _serialPort.ReadTo("\n");
		}

		// Constructs and sends an XXR command to the controller and returns the status response.
		public CymeRaStatusPacket SendXxr(CymeRaXxrPacket packet)
		{
			var bytes = packet.GetCommandBytes();
			this.SendRaw(bytes);

			// output format: EngFfGgHh
			// E,F,G and H are engine status bitmaps respectively for AZ-DEC-Dome-Focus.
			// "f,g and h" are status bitmaps for rate encoders (AZ-DEC-Dome).

			byte[] statusBytes = this.ReadExactly(41);

			CymeRaStatusPacket result = new CymeRaStatusPacket();
			result.PopulateFieldsFromBytes(statusBytes);
			return result;
		}

		/// <summary>
		/// Sends the YXR command
		/// </summary>
		/// <returns></returns>
		public CymeRaStatusPacket SendYxr(CymeRaYxrPacket packet)
		{
			var bytes = packet.GetCommandBytes();
			this.SendRaw(bytes);

			// output format: EngFfGgHh
			// E,F,G and H are engine status bitmaps respectively for AZ-DEC-Dome-Focus.
			// "f,g and h" are status bitmaps for rate encoders (AZ-DEC-Dome).

			byte[] statusBytes = this.ReadExactly(41);

			CymeRaStatusPacket result = new CymeRaStatusPacket();
			result.PopulateFieldsFromBytes(statusBytes);
			return result;
		}

		/// <summary>
		/// Send the XXS (get status) command to the mount control board, read back the response, and store it in corresponding properties.
		/// </summary>
		public CymeRaStatusPacket GetStatus()
		{
			SendWithChecksum("XXS\r");

			byte[] statusBytes = this.ReadExactly(41);

			CymeRaStatusPacket result = new CymeRaStatusPacket();
			result.PopulateFieldsFromBytes(statusBytes);
			return result;
		}

		/// <summary>
		/// Get the microprocessor (h8) temperature in degrees C, using the XH command.
		/// </summary>
		public string GetCpuTemperature()
		{
			SendWithChecksum("XH\r");
			return ReadLine();
		}

		/// <summary>
		/// Gets the non-encoded motor counts per revolution so that an appropriate number
		/// can be placed in the CymeRaPad constructor.
		/// </summary>
		public int GetXMotorCountsPerRev()
		{
			SendWithChecksum("XXU\r");
			// The first character of the reply is skipped before parsing; Int32.Parse throws on an
			// empty or non-numeric remainder, and Substring throws on an empty line.
			return Int32.Parse(ReadLine().Substring(1));
		}

		/// <summary>
		/// Gets the non-encoded motor counts per revolution so that an appropriate number
		/// can be placed in the CymeRaPad constructor.
		/// </summary>
		public int GetYMotorCountsPerRev()
		{
			SendWithChecksum("XXV\r");
			return Int32.Parse(ReadLine().Substring(1));
		}

		/// <summary>
		/// Gets the encoded motor counts per revolution so that an appropriate number
		/// can be placed in the CymeRaPad constructor.
		/// </summary>
		public int GetXEncoderCountsPerRev()
		{
			SendWithChecksum("XXT\r");
			return Int32.Parse(ReadLine().Substring(1));
		}

		/// <summary>
		/// Gets the encoded motor counts per revolution so that an appropriate number
		/// can be placed in the CymeRaPad constructor.
		/// </summary>
		public int GetYEncoderCountsPerRev()
		{
			SendWithChecksum("XXZ\r");
			return Int32.Parse(ReadLine().Substring(1));
		}

		//
		// There are low-level methods that send/receive commands and responses
		// from the serial port.
		//

		/// <summary>
		/// Sends the given bytes.
		/// </summary>
		void SendRaw(byte[] bytes)
		{
			_serialPort.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Sends a command with a carriage return replacing the checksum
		/// </summary>
		public void SendWithoutChecksum(string command)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(command);
			SendRaw(bytes);
		}

		/// <summary>
		/// Sends the given command to the port.
		/// Checksum byte is automatically computed and appended, so it shouldn't be
		/// included in your command string.
		/// </summary>
		public void SendWithChecksum(string command)
		{
			// Computed over the whole command including the carriage return, then written as one
			// extra byte after it.
			byte checksum = Checksums.AsciiChecksum(command);
			SendWithoutChecksum(command);
			_serialPort.Write(new byte[] { checksum }, 0, 1);
		}
		
		public string ReadLine()
		{
			return _serialPort.ReadLine();
		}

		/// <summary>
		/// Reads string value that is terminated by the length parameter.  Shorter responses
		/// will cause a <see cref="System.IO.EndOfStreamException"/> to be thrown.
		/// </summary>
		public byte[] ReadExactly(int length)
		{
			byte[] buffer = new byte[length];
			int numBytesRead = 0;
			// SerialPort.Read may return fewer bytes than asked, so keep reading into the unfilled
			// tail until the buffer is full.
			while (length - numBytesRead > 0)
			{
				Trace.WriteLine("Trying to read (at byte " + numBytesRead);
				// Try to read the remaining unread portion

				int n = _serialPort.Read(buffer, numBytesRead, length - numBytesRead);
				Trace.WriteLine("Got " + n + " bytes");
				numBytesRead += n;
				// A zero-byte read would otherwise loop forever; stop and report the shortfall
				// below.
				if (n == 0) // Stream was closed without being able to read everything
					break;
			}

			// For example, asking for 41 bytes and getting 30 before reads stop throws here; a
			// read that times out instead throws TimeoutException from Read.
			if (length - numBytesRead > 0) // Then the stream ended too early
			{
				string msg = string.Format("Stream ended before all {0} bytes could be read", length);
				throw new EndOfStreamException(msg);
			}

			return buffer;
		}
	}
}
