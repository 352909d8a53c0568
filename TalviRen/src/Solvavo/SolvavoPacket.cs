using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Solvavo
{
	public class SolvavoPacket
	{
		public const byte SOM = 0x3b;
	
		public SolvavoAddress SourceAddress { get; set; }
		public SolvavoAddress ReceiverAddress { get; set; }
		public SolvavoCommand Command { get; set; }
		public List<byte> DataBytes { get; private set; }
		public byte ReceivedChecksum { get; set; }

		/// <summary>
		/// The length byte covers the source, receiver, command and data bytes. It excludes SOM,
		/// the length byte itself and the checksum.
		/// </summary>
		public byte CalculatedLength { get { return (byte)(3 + DataBytes.Count); } }
		/// <summary>
		/// Offset 1 skips SOM, so the sum covers the length byte through the last data byte.
		/// </summary>
		public byte CalculatedChecksum { get { return CalculateChecksum(ToBytesWithoutChecksum(), 1); } }
		
		public bool HasGoodChecksum { get { return (CalculatedChecksum == ReceivedChecksum); } }

		public SolvavoPacket(SolvavoAddress sourceAddress, SolvavoAddress receiverAddress, SolvavoCommand command, params byte[] dataBytes)
		{
			SourceAddress = sourceAddress;
			ReceiverAddress = receiverAddress;
			Command = command;
			DataBytes = new List<byte>(dataBytes);
		}

		/// <summary>
		/// Returns the two's-complement negation of the byte sum. The covered bytes plus the
		/// checksum then add to 0 mod 256. For example, bytes 03 20 12 01 sum to 0x36, so the
		/// checksum is 0xCA.
		/// </summary>
		public static byte CalculateChecksum(List<byte> bytes, int offset)
		{
			var sum = 0;
			for (var i = offset; i < bytes.Count; i++) sum += bytes[i];
			return Convert.ToByte((-sum) & 0xff);
		}

		public static byte CalculateChecksum(List<byte> bytes)
		{
			return CalculateChecksum(bytes, 0);
		}

		/// <summary>
		/// Expects a byte array consisting of exactly one serialized packet, returns the SolvavoPacket object
		/// </summary>
		/// <param name="bytes"></param>
		/// <returns></returns>
		public static SolvavoPacket FromBytes(byte[] bytes)
		{
			SolvavoPacket packet;
			int numBytesInPacket;
			// A cap of 255 data bytes accepts any length byte that passes the other checks.
			// InvalidLength and SawNextSom are not checked here, so a null packet can be returned
			// for them.
			var result = ScanForPacket(bytes, 255, out packet, out numBytesInPacket);
			if (result == PacketScannerResult.NotEnoughBytes)
				throw new FormatException("Packet too short");
			else if (result == PacketScannerResult.SomNotFound)
				throw new FormatException("SOM byte (0x3B) not found at start of packet");
			else if (result == PacketScannerResult.TooLong)
				throw new FormatException("Packet length field is larger than allowed");
			else if (bytes.Length != numBytesInPacket)
				throw new FormatException("Too many bytes in packet (given {0} but only needed {1})".Fmt(bytes.Length, numBytesInPacket));

			return packet;
		}

		/// <summary>
		/// Searches for a packet in the given byte array (which may be shorter than the packet).
		/// </summary>
		/// <param name="bytes">Entire or partial list of received bytes.</param>
		/// <param name="packet">Returns the packet object. Null if no packet was found.</param>
		public static PacketScannerResult ScanForPacket(byte[] bytes, int maxDataSize, out SolvavoPacket packet, out int numBytesInPacket)
		{
			// Initialize output parameters
			packet = null;
			numBytesInPacket = 0;

			// Minimum length for packet
			if (bytes.Length < 6)
				return PacketScannerResult.NotEnoughBytes;

			// Must start with a SOM
			if (bytes[0] != SolvavoPacket.SOM)
				return PacketScannerResult.SomNotFound;

			// Calculate extents
			var lengthField = (byte)bytes[1];
			// The total frame size is the length field plus SOM, the length byte and the checksum.
			// For example, length 3 gives a 6-byte frame.
			var numBytesPlusChecksum = lengthField + 3;
			var numDataBytes = lengthField - 3;

			// Sanity check packet
			if (lengthField < 3)
				return PacketScannerResult.InvalidLength;

			if (numDataBytes > maxDataSize)
				return PacketScannerResult.TooLong;

			// Make sure that the first byte isn't actually the second SOM of another packet
			// ie
			// 3b 03 13 12 36 -> is an echo (normal but this is just to give an example)
			// 3b 03 13 12 3b 03 12 13 34 00 -> this is actually the tail of the first packet [3b 03 13 12 3b] followed by the complete RESET command being echoed back
			if (bytes[2] == SolvavoPacket.SOM || bytes[3] == SolvavoPacket.SOM || bytes[4] == SolvavoPacket.SOM)
				return PacketScannerResult.SawNextSom;

			var sourceAddress = (SolvavoAddress)bytes[2];
			var receiverAddress = (SolvavoAddress)bytes[3];
			var command = (SolvavoCommand)bytes[4];

			// See if it's enough bytes
			if (bytes.Length < numBytesPlusChecksum)
				return PacketScannerResult.NotEnoughBytes;

			var offset = 5;
			var dataBytes = new List<byte>();
			for (var i = 0; i < numDataBytes; i++)
				dataBytes.Add(bytes[offset + i]);

			packet = new SolvavoPacket(sourceAddress, receiverAddress, command, dataBytes.ToArray());
			// The checksum is the last byte of the frame; any bytes after it are left to the
			// caller through numBytesInPacket.
			packet.ReceivedChecksum = bytes[numBytesPlusChecksum - 1];
			numBytesInPacket = numBytesPlusChecksum;

			if (packet.HasGoodChecksum)
				return PacketScannerResult.PacketWithGoodChecksum;
			else
				return PacketScannerResult.PacketWithBadChecksum;
		}

		public static SolvavoPacket FromBytes(List<byte> bytes)
		{
			return FromBytes(bytes.ToArray());
		}

		/// <summary>
		/// Returns a List<byte> representing the wire protocol the packet
		/// </summary>
		/// <returns></returns>
		public List<byte> ToBytesWithoutChecksum()
		{
			var bytes = new List<byte>();
			bytes.Add(SOM);
			bytes.Add(CalculatedLength);
			bytes.Add((byte)SourceAddress);
			bytes.Add((byte)ReceiverAddress);
			bytes.Add((byte)Command);
			bytes.AddRange(DataBytes);

			return bytes;
		}

		/// <summary>
		/// Returns a List<byte> representing the wire protocol the packet
		/// </summary>
		/// <returns></returns>
		public List<byte> ToBytes()
		{
			var bytes = ToBytesWithoutChecksum();
			bytes.Add(CalculatedChecksum);
			return bytes;
		}

		public override string ToString()
		{
		    var src_str = SourceAddress.ToString();
		    var dst_str = ReceiverAddress.ToString();
		    var cmd_str = Command.ToString();

		    if (! Enum.IsDefined(typeof(SolvavoAddress), SourceAddress))
		        src_str = String.Format("0x{0:X2}", (byte)SourceAddress);
		    if (! Enum.IsDefined(typeof(SolvavoAddress), ReceiverAddress))
		        dst_str = String.Format("0x{0:X2}", (byte)ReceiverAddress);
		    if (! Enum.IsDefined(typeof(SolvavoCommand), Command))
		        cmd_str = String.Format("0x{0:X2}", (byte)Command);

		    return String.Format("{0} -> {1}: {2}({3})",
		                         src_str,
		                         dst_str,
		                         cmd_str,
		                         StringUtil.ToHexString(DataBytes.ToArray()));
		}
	}
}
