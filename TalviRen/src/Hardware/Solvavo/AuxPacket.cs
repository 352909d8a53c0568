using System;
using System.Collections.Generic;
using System.Linq;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// See "AUX Communication Protocol.pdf".
    /// This class abstracts an AUX packet with a single method
    /// ToBytes() that gives the client a list of ordered bytes to send to
    /// a device implementing the AUX comm protocol.
    /// </summary>
    public class AuxPacket
    {
        /// <summary>
        /// Start-of-message marker. Every PC-port frame built by ToBytesWithoutChecksum begins with
        /// it, and ScanForPacket rejects a buffer whose first byte differs.
        /// </summary>
        public const byte SOM = 0x3B;

        /// <summary>
        /// Examines the bytes passed in and attempts to find a complete packet.
        /// If found, the packet is returned and numbytesInPacket tells the client
        /// how many bytes at the start of the passed in bytes array can be discarded
        /// as they comprise the packet.
        /// </summary>
        /// <param name="bytes">The byte array to scan</param>
        /// <param name="maxDataSize">The maximum number of data bytes in the packet</param>
        /// <param name="packet">[OUT] The packet found</param>
        /// <param name="numBytesInPacket">[OUT] How many bytes are in this packet</param>
        public static AuxPacketScannerResult ScanForPacket(byte[] bytes, int maxDataSize, out AuxPacket packet, out int numBytesInPacket)
        {
            // SOM, length, two addresses, command and checksum make six bytes, so a packet with no
            // data is still six bytes long.
            const int MIN_SOLVAVO_PACKET_BYTES = 6;

            packet = null;
            numBytesInPacket = 0;
            if (bytes.Length < MIN_SOLVAVO_PACKET_BYTES)
                return AuxPacketScannerResult.NotEnoughBytes;

            if (bytes[0] != SOM)
                return AuxPacketScannerResult.SomNotFound;

            // The length byte counts source, destination, command and data, but not SOM, itself or
            // the checksum. So the whole frame is length + 3 bytes and the data is length - 3
            // bytes. For example, length 5 gives an 8-byte frame with 2 data bytes.
            byte length = bytes[1];
            int packetLength = length + 3;
            int dataLength = length - 3; // 3 = source(1) + dest(1) + command(1)

            // A length below 3 would make dataLength negative. It is checked after the
            // subtraction, but before either value is used to index.
            if (length < 3)
                return AuxPacketScannerResult.InvalidLength;

            if (dataLength > maxDataSize)
            {
                // This could mean we're out of sync, and that what we think
                // is the length is actually the address fields.
                // At any rate, the caller needs to discard byte[0]
                // so we can get in sync.
                return AuxPacketScannerResult.TooLong;
            }

            // A SOM byte in an address slot suggests the current byte 0 began a truncated frame.
            // The caller is expected to discard it and resync on the later SOM.
            if (bytes[2] == SOM || bytes[3] == SOM)
            {
                return AuxPacketScannerResult.SawNextSom;
            }

            // Byte 2 is stored as the first constructor argument (SourceAddress) and byte 3 as
            // ReceiverAddress. This matches the order ToBytesWithoutChecksum writes, so a packet
            // survives a round trip.
            AuxAddress recv = (AuxAddress)bytes[2];
            AuxAddress send = (AuxAddress)bytes[3];
            SolvavoCommand command = (SolvavoCommand)bytes[4];

            // This check comes after the fixed header reads, which are safe because at least six
            // bytes are present. The data and checksum loop still needs the full frame.
            if (bytes.Length < packetLength)
            {
                return AuxPacketScannerResult.NotEnoughBytes;
            }

            int i = 5;
            // ^ 3 fixed length bytes in packet + 2 length/SOM bytes = 5
            List<byte> packetBytes = new List<byte>();
            for (int z = 0; z < dataLength; z++)
                packetBytes.Add(bytes[i + z]);
            packet = new AuxPacket(recv, send, command, packetBytes.ToArray());
            // The checksum is the last byte of the frame at packetLength - 1. It is kept as
            // received so that HasGoodChecksum can compare it with the recalculated value.
            packet.ReceivedChecksum = bytes[packetLength - 1];
            // This is set for both good and bad checksums, so the caller can drop a corrupt frame
            // whole instead of byte by byte.
            numBytesInPacket = packetLength;
            if (packet.HasGoodChecksum)
                return AuxPacketScannerResult.PacketWithGoodChecksum;
            return AuxPacketScannerResult.PacketWithBadChecksum;
        }

        /// <summary>
        /// Parses exactly one frame. byte.MaxValue as the data limit accepts any length byte can
        /// express. A bad checksum is not rejected here: the packet is returned with
        /// HasGoodChecksum false.
        /// </summary>
        public static AuxPacket FromBytes(byte[] bytes)
        {
            // aborts if anything is wrong
            AuxPacket packet;
            int numBytesInPacket;
            AuxPacketScannerResult result = ScanForPacket(bytes, byte.MaxValue, out packet, out numBytesInPacket);
            if (result == AuxPacketScannerResult.NotEnoughBytes)
                throw new FormatException("Packet too short");

            if (result == AuxPacketScannerResult.SomNotFound)
                throw new FormatException("SOM byte (0x3B) not found at start of packet");

            if (result == AuxPacketScannerResult.TooLong)
                throw new FormatException("Packet length field is larger than allowed");

            // Trailing bytes after a complete frame are an error here, unlike ScanForPacket, which
            // leaves them for the next scan.
            if (bytes.Length != numBytesInPacket)
                throw new FormatException($"Too many bytes in packet (given {bytes.Length} but only needed {numBytesInPacket})");

            return packet;
        }


        public static AuxPacket FromBytes(List<byte> bytes)
        {
            return FromBytes(bytes.ToArray());
        }


        public AuxPacket(AuxAddress sourceAddress, AuxAddress receiverAddress,
            GenericAuxCommand command, params byte[] dataBytes)
        {
            SourceAddress = sourceAddress;
            ReceiverAddress = receiverAddress;
            Command = (SolvavoCommand)command.Byte;
            // The data is copied into a new list, so later changes to the caller's array do not
            // alter the packet.
            DataBytes = new List<byte>(dataBytes);
        }

        /// <summary>
        /// Each address is represented by a single byte per the SOLVAVO docs,
        /// http://www.paramountmyt.com/support/software/
        /// See "AUX Communication Protocol.pdf", page 3.
        /// </summary>
        public AuxAddress SourceAddress { get; set; }

        /// <summary>
        /// Each address is represented by a single byte per the SOLVAVO docs,
        /// http://www.paramountmyt.com/support/software/
        /// See "AUX Communication Protocol.pdf", page 3.
        /// </summary>
        public AuxAddress ReceiverAddress { get; set; }

        public SolvavoCommand Command { get; set; }
        public List<byte> DataBytes { get; private set; }
        /// <summary>
        /// For received bytes only, this is the checksum as read from the received
        /// bytes. To calculate if the checksum is good, compare
        /// CalculatedChecksum with this.
        /// </summary>
        public byte ReceivedChecksum { get; set; }

        /// <summary>
        /// The length of the packet = 3 + number of data bytes
        /// </summary>
        public byte CalculatedLength
        {
            get
            {
                // Wraps through the byte cast once there are more than 252 data bytes. Callers
                // rely on MaxAllowedDataLength to stay below that.
                return (byte)(3 + DataBytes.Count);
            }
        }

        /// <summary>
        /// According to the SOLVAVO packet spec:
        /// The checksum is calculated as:
        ///  -1 * (Length + Source + Dest + Command + Data1 + ... + DataN) & $FF
        /// (note the $FF at the end which is the equivalent of MOD 256)
        /// </summary>
        public byte CalculatedChecksum
        {
            get
            {
                // Offset 1 skips SOM, so the sum covers length, both addresses, command and data.
                // For example, bytes 0x3B 03 20 12 01 sum to 0x36, giving a checksum of 0xCA.
                return CalculateChecksum(ToBytesWithoutChecksum(), 1);
            }
        }

        /// <summary>
        /// True if the received checksum matches the checksum calculated
        /// from the packet contents.
        /// </summary>
        public bool HasGoodChecksum
        {
            get
            {
                return this.CalculatedChecksum == this.ReceivedChecksum;
            }
        }

        public List<byte> ToBytesWithoutChecksum()
        {
            List<byte> list = new List<byte>();
            list.Add(SOM);
            list.Add(CalculatedLength);
            list.Add((byte)SourceAddress);
            list.Add((byte)ReceiverAddress);
            list.Add((byte)Command);
            list.AddRange(DataBytes);
            return list;
        }

        public List<byte> ToBytes(SolvavoProtocolMode packetFormat)
        {
            List<byte> packetBytes;
            if (packetFormat == SolvavoProtocolMode.PCPort)
            {
                packetBytes = ToBytesWithoutChecksum();
                packetBytes.Add(CalculatedChecksum);
            }
            else if (packetFormat == SolvavoProtocolMode.HandControlPassthru)
            {
                // Passthru frames have no SOM or checksum. 3 is passed as the expected response
                // size.
                packetBytes = ToBytesPassthru(3);
            }
            else
            {
                throw new ArgumentException("Unsupported packetFormat: " + packetFormat.ToString());
            }
            return packetBytes;
        }

        public List<byte> ToBytes()
        {
            return ToBytes(SolvavoProtocolMode.PCPort);
        }

        /// <summary>
        /// Fixed 8-byte layout: 0x50, the count plus one, receiver, command, three data slots
        /// zero-padded, and the expected response size. For example, one data byte 0x05 gives 50 02
        /// rr cc 05 00 00 sz. The source address is not sent.
        /// </summary>
        public List<byte> ToBytesPassthru(byte expectedResponseSize)
        {
            // per comm protocol doc, page 9
            if (DataBytes.Count > 3)
                throw new InvalidOperationException("Passthru packets can have at most 3 data bytes");

            int numDataBytesInDataSection = DataBytes.Count;

            List<byte> list = new List<byte>();

            // header:
            list.Add(0x50);
            // The +1 includes the command byte in the count. A packet with no data therefore sends
            // 1.
            list.Add((byte)(numDataBytesInDataSection + 1));
            list.Add((byte)ReceiverAddress);
            list.Add((byte)Command);

            if (numDataBytesInDataSection >= 1)
                list.Add(DataBytes[0]);
            else
                list.Add(0x00);
            if (numDataBytesInDataSection >= 2)
                list.Add(DataBytes[1]);
            else
                list.Add(0x00);
            if (numDataBytesInDataSection >= 3)
                list.Add(DataBytes[2]);
            else
                list.Add(0x00);
            list.Add(expectedResponseSize);

            return list;
        }

        public string ReceiverAddressName
        {
            get
            {
                // Addresses the enum does not name are shown in hex, so unknown devices still log
                // readably.
                if (!Enum.IsDefined(typeof(AuxAddress), ReceiverAddress))
                    return string.Format("0x{0:X2}", (byte)ReceiverAddress);
                return ReceiverAddress.ToString();
            }
        }
        public string SourceAddressName
        {
            get
            {
                if (!Enum.IsDefined(typeof(AuxAddress), SourceAddress))
                    return string.Format("0x{0:X2}", (byte)SourceAddress);
                return SourceAddress.ToString();
            }
        }
        public string CommandName
        {
            get
            {
                if (!Enum.IsDefined(typeof(SolvavoCommand), Command))
                    return string.Format("0x{0:X2}", (byte)Command);
                return Command.ToString();
            }
        }
        public override string ToString()
        {
            return string.Format("{0} -> {1}: {2}({3})",
                SourceAddressName, ReceiverAddressName,
                CommandName, StringUtil.ToHexString(DataBytes.ToArray()));
        }

        /// <summary>
        /// Big-endian: each earlier byte moves 8 bits higher. Only the first four bytes are used,
        /// because a fifth would shift out of an int. Four bytes with a top bit set give a negative
        /// result.
        /// </summary>
        public int DataBytesToInt()
        {
            int result = 0;
            for(int i=0; i<DataBytes.Count && i < 4; i++)
            {
                result = result << 8;
                result |= DataBytes[i];
            }
            return result;
        }

        /// <summary>
        /// Returns the data bytes interpreted as a BAM value, most significant byte first.
        /// </summary>
        public int DataBytesToBAM()
        {
            // One or two bytes are placed in the top of a 24-bit field. For example, a single 0x80
            // gives 0x800000, and 0x80 0x40 gives 0x804000. A 3-byte value keeps its own scale
            // through DataBytesToInt.
            if (DataBytes.Count == 0)
                return 0;

            if (DataBytes.Count == 1)
                return DataBytes[0] << (8*2);

            if (DataBytes.Count == 2)
                return (DataBytes[0] << (8 * 2)) + (DataBytes[1] << 8);

            // If we get 3 or 4 bytes, assume it's not a BAM packet, and
            // and actually a uint32
            return DataBytesToInt();
        }

        public static byte CalculateChecksum(List<byte> bytes, int offset)
        {
            int sum = 0;
            for (int i = offset; i < bytes.Count; i++)
                sum += bytes[i];
            // Two's-complement negation masked to 8 bits, so the covered bytes plus the checksum
            // sum to 0 mod 256. For example, a sum of 0x136 gives (-0x136) & 0xFF = 0xCA.
            return Convert.ToByte((-1 * sum) & 0xFF);
        }

        public static byte CalculateChecksum(List<byte> bytes)
        {
            return CalculateChecksum(bytes, 0);
        }
    }
}
