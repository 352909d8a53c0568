using System;
using System.Collections.Generic;
using TalviRen.Extensions;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// An SOLVAVO packet struct
    /// </summary>
    public class SolvavoPacket
    {

        #region Static-y stuff

        // Always 0x3B
        public const byte SOM = 0x3b;

        /// <summary>
        /// Calculates the checksum for a list of bytes. The checksum value is such that the 8-bit checksum 
        /// of all the bytes in the packet, including the checksum calculated here, equal zero.
        /// Returns the checksum of the given byte array, starting at "offset". If offset = 1, then the method
        /// will return the checksum ignoring the SOM at the start.
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static byte CalculateChecksum(List<byte> bytes, int offset)
        {
            int total = 0;
            for (int i = offset; i < bytes.Count; i++)
            {
                total += bytes[i];
            }

            // The bytes are summed, negated and masked to 8 bits, so adding the checksum makes the
            // low byte zero: bytes 0x05,0x10,0x20 sum to 0x35 and give a checksum of 0xCB.
            return Convert.ToByte((-total & 0xFF));
        }

        public static byte CalculateChecksum(List<byte> bytes)
        {
            return CalculateChecksum(bytes, 0);
        }

        public static SolvavoPacket FromBytes(byte[] bytes)
        {
            SolvavoPacket packet;
            int numBytesInPacket;
            // A 255 limit on the payload can never be exceeded, because the length field is one
            // byte, so TooLong cannot happen here.
            PacketScannerResult result = ScanForPacket(bytes, 255, out packet, out numBytesInPacket);
            if (result == PacketScannerResult.NotEnoughBytes) throw new FormatException("Packet too short");
            if (result == PacketScannerResult.SomNotFound) throw new FormatException("SOM byte (0x3B) not found at start of packet");
            if (result == PacketScannerResult.TooLong) throw new FormatException("Packet length field is larger than allowed");
            // SawNextSom and InvalidLength are not checked by name; they leave numBytesInPacket at
            // 0, so they fail this length check instead. A bad checksum is accepted.
            if (bytes.Length != numBytesInPacket) throw new FormatException("Too many bytes in packet (given {0} but only needed {1})".Fmt(bytes.Length, numBytesInPacket));
            return packet;
        }
        /// <summary>
        /// Looks through the given byte array and returns a packet if one was found and if it is not too large.  
        /// Returns how many of the passed bytes were used. Does no checksum checking.
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="maxDataSize"></param>
        /// <param name="packet"></param>
        /// <param name="numBytesInPacket"></param>
        /// <returns></returns>
        public static PacketScannerResult ScanForPacket(byte[] bytes, int maxDataSize, out SolvavoPacket packet, out int numBytesInPacket)
        {
            packet = null;
            numBytesInPacket = 0;

            // Must be at least six bytes 
            if (bytes.Length < 6)
            {
                return PacketScannerResult.NotEnoughBytes;
            }
            // First byte must be SOM
            if (bytes[0] != SOM)
            {
                return PacketScannerResult.SomNotFound;
            }

            // Length field can't be too small 
            byte lengthField = bytes[1];
            // length field includes Command, SourceAddress and ReceiverAddress
            // length = total packet length - 3. 
            // total packet length = length + 3
            int totalPacketLength = lengthField + 3;
            int dataSize = lengthField - 3;
            // Below 3 the payload size would be negative; this is checked before TooLong so a
            // negative size is never compared.
            if (lengthField < 3)
            {
                return PacketScannerResult.InvalidLength;
            }
            if (dataSize > maxDataSize)
            {
                return PacketScannerResult.TooLong;
            }
            // Can't start a new packet without finishing the last one
            if (bytes[2] == SOM || bytes[3] == SOM)
            {
                return PacketScannerResult.SawNextSom;
            }

            var source = (SolvavoAddress)bytes[2];
            var receiver = (SolvavoAddress)bytes[3];
            var command = (SolvavoCommand)bytes[4];
            var dataStartIndex = 5; //payload starts at bytes[5]  
            // Only the address bytes have been checked so far; the payload and checksum are read
            // only after the full length has arrived.
            if (bytes.Length < totalPacketLength)
            {
                return PacketScannerResult.NotEnoughBytes;
            }
            var dataBytes = new List<byte>();
            for (int i = 0; i < dataSize; i++ )           
            {
                dataBytes.Add(bytes[dataStartIndex + i]);
            }
            // If we made it this far, all in good shape! 
            packet = new SolvavoPacket(source, receiver, command, dataBytes.ToArray());
            // The checksum is the last byte of the declared length; any bytes after it belong to
            // the next packet and are left for the caller.
            packet.ReceivedChecksum = bytes[totalPacketLength - 1];
            numBytesInPacket = totalPacketLength;

            if (packet.HasGoodChecksum) return PacketScannerResult.PacketWithGoodChecksum;
            return PacketScannerResult.PacketWithBadChecksum;
        }

        public static SolvavoPacket FromBytes(List<byte> bytes)
        {
            return FromBytes(bytes.ToArray());
        }

        #endregion

        #region Public Properties

        public SolvavoAddress SourceAddress { get; set; }

        public SolvavoAddress ReceiverAddress { get; set; }

        public SolvavoCommand Command { get; set; }

        public List<byte> DataBytes { get; private set; }

        public byte ReceivedChecksum { get; set; }
        #endregion

        public SolvavoPacket(SolvavoAddress sourceAddress, SolvavoAddress receiverAddress, SolvavoCommand command, params byte[] dataBytes)
        {
            SourceAddress = sourceAddress;
            ReceiverAddress = receiverAddress;
            Command = command;
            DataBytes = new List<byte>(dataBytes);
        }

        /// <summary>
        /// Calculates the length of this packet.
        /// There's always three header bytes, plus one per data Byte.
        /// </summary>
        public byte CalculatedLength { get { return (byte)(3 + DataBytes.Count); } }

        /// <summary>
        /// Calculates the checksum for this packet. The value is such that the 8-bit checksum 
        /// of all the bytes in the packet, including the calculated checksum, equal zero.
        /// </summary>
        public byte CalculatedChecksum { get { return CalculateChecksum(ToBytesWithoutChecksum(), 1); } }

        /// <summary>
        /// Returns true if the received checksum equals what this packet calculates as the checksum
        /// </summary>
        public bool HasGoodChecksum { get { return CalculatedChecksum == ReceivedChecksum; } }

        public List<byte> ToBytesWithoutChecksum()
        {
            var outBytes = new List<byte>();
            outBytes.Add(SOM);
            outBytes.Add(CalculatedLength);
            outBytes.Add((byte)SourceAddress);
            outBytes.Add((byte)ReceiverAddress);
            outBytes.Add((byte)Command);
            outBytes.AddRange(DataBytes);
            return outBytes;
        }

        public List<byte> ToBytes(SolvavoProtocolMode packetFormat)
        {
            List<byte> outBytes;

            if (packetFormat == SolvavoProtocolMode.PCPort)
            {
                outBytes = ToBytesWithoutChecksum();
                outBytes.Add(CalculatedChecksum);                    
            }
            else if (packetFormat == SolvavoProtocolMode.HandControlPassthru)
            {
                // This format takes at most three data bytes and ignores both the source address
                // and the checksum.
                outBytes = ToBytesPassthru(3); // 3 is expected response length
            }
            else
            {
                throw new ArgumentException("Unsupported packetFormat: " + packetFormat);
            }
            return outBytes;

        }
        /// <summary>
        /// Encodes this packet to a List of raw bytes so they can be sent down the wire.
        /// </summary>
        /// <returns></returns>
        public List<byte> ToBytes()
        {
            return ToBytes(SolvavoProtocolMode.PCPort);
        }

        /// <summary>
        /// Packs this packet up for sending to the 13-byte reporting mode.
        /// Only valid for data with three or fewer bytes.
        /// </summary>
        /// <returns></returns>
        public List<byte> ToBytesPassthru(byte expectedResponseSize)
        {
            if (DataBytes.Count > 3)
            {
                throw new InvalidOperationException("Passthru packets can have at most 3 data bytes");
            }
            int numDataBytes = DataBytes.Count;

            var outBytes = new List<byte>();
            outBytes.Add(0x50);

            // N: Number of bytes sent.
            // total packet length is:
            //          (3)     -> 3 extra header bytes
            //        + (N-3)   -> the given data in the packet
            //        + (1)     -> the checksum byte
            // so your given data + 1
            outBytes.Add((byte)(numDataBytes + 1));

            outBytes.Add((byte)ReceiverAddress);
            outBytes.Add((byte)Command);
            if (numDataBytes >= 1)
            {
                outBytes.Add(DataBytes[0]);
            }
            else
            {
                outBytes.Add((byte)0x00); // No data byte 0
            }
            if (numDataBytes >= 2)
            {
                outBytes.Add(DataBytes[1]);
            }
            else
            {
                outBytes.Add((byte)0x00); // No data byte 1
            }
            if (numDataBytes >= 3)
            {
                outBytes.Add(DataBytes[2]);
            }
            else
            {
                outBytes.Add((byte)0x00); // No data byte 2
            }
            outBytes.Add(expectedResponseSize);
            return outBytes;
        }

        public override string ToString()
        {
            // If an enum member can't be parsed, Enum.ToString() will just print the hex value of the enum,
            // which isn't too user-friendly. Do something nicer.
            string src = SourceAddress.ToString();
            if (!Enum.IsDefined(typeof(SolvavoAddress), SourceAddress))
            {
                src = string.Format("0x{0:X2}", (uint)(byte)SourceAddress);
            }

            string dest = ReceiverAddress.ToString();
            if (!Enum.IsDefined(typeof(SolvavoAddress), ReceiverAddress))
            {
                dest = string.Format("0x{0:X2}", (uint)(byte)ReceiverAddress);
            }

            string cmd = Command.ToString();
            if (!Enum.IsDefined(typeof(SolvavoCommand), Command))
            {
                cmd = string.Format("0x{0:X2}", (uint)(byte)Command);
            }

            return string.Format("{0} -> {1}: {2}({3})", src, dest, cmd, StringUtil.ToHexString(DataBytes.ToArray()));
        }

        public int DataBytesToInt()
        {
            var val = 0;
            // Only the first four bytes are used, most significant first: 0x01,0x02 gives 0x0102.
            // A four-byte value with a high first byte comes out negative.
            for (int i = 0; i < DataBytes.Count && i < 4; i++)
            {
                val = (val << 8) | DataBytes[i];
            }
            return val;
        }


        public int DataBytesToBAM()
        {
            if (DataBytes.Count == 0)
            {
                return 0;
            }
            else if (DataBytes.Count == 1)
            {
                // Short payloads are left-aligned into the top three bytes: 0x40 becomes 0x400000
                // and 0x40,0x01 becomes 0x400100. Three or more bytes are read as a plain
                // big-endian integer.
                return DataBytes[0] << 16;
            }
            else if (DataBytes.Count == 2)
            {
                return (DataBytes[0] << 16) + (DataBytes[1] << 8);
            }
            else
            {
                return DataBytesToInt();
            }
        }
    }
}
