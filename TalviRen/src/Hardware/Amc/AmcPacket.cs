/*
 * Models one AMC frame. The frame is a start byte, the address, a control byte packing sequence
 * and command, two bytes that mean index and offset in requests or two status bytes in replies, a
 * word count, and a two-byte header CRC. An optional data section with its own CRC follows the
 * header. GetBytes serializes a packet for sending. TryParse rebuilds one from received bytes and
 * checks both CRCs, and FromBytes turns every outcome other than good checksums into an exception.
 * An address of 0xFF marks a drive-to-host reply, which changes how PacketType, ResponseCode and
 * ToString read the shared fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalviRen.Datastruct;
using TalviRen.Extensions;

namespace TalviRen.Hardware.Amc
{
    /// <summary>
    /// Represents a packet that can be sent or received from as motor controller.
    /// </summary>
    public class AmcPacket
    {
        /// <summary>
        /// Start-of-frame marker; TryParse rejects a buffer whose first byte differs.
        /// </summary>
        public const byte SOF = 0xA5;

        /// <summary>
        /// 0xFF marks a reply from the drive; any other value is treated as a request.
        /// </summary>
        public byte Address;

        private byte _sequenceNumber;

        public byte Command;

        /// <summary>
        /// Shared storage: Index and Offset read these bytes in requests, and Status1 and Status2
        /// read them in replies.
        /// </summary>
        public byte IndexOrStatus1;
        public byte OffsetOrStatus2;

        /// <summary>
        /// Count of 16-bit words, so the data section is twice this many bytes.
        /// </summary>
        public byte NumDataWords;

        private byte _receivedHeaderCrcHigh;
        private byte _receivedHeaderCrcLow;

        /// <summary>
        /// Starts empty, so packets without data serialize no data section and still get a usable
        /// DataParser.
        /// </summary>
        public byte[] DataBytes = new byte[0];

        /// <summary>
        /// Built on first access to DataParser and then reused, so later changes to DataBytes are
        /// not seen by it.
        /// </summary>
        private EndianStructParser _dataParser;

        public byte ReceivedDataCrcHigh;
        public byte ReceivedDataCrcLow;


        public byte SequenceNumber
        {
            get
            {
                return _sequenceNumber;
            }

            set
            {
                // Limited to 0–15 because ControlByte keeps only four bits for it.
                if (value < 0 || value > 15)
                {
                    throw new ArgumentOutOfRangeException(String.Format(
                        "{0} cannot be {1}; must be between 0 and 15", nameof(SequenceNumber), value));
                }

                _sequenceNumber = value;
            }
        }

        public string PacketType
        {
            get
            {
                // The same command value names different packet types: 2 is ACKDATA in a reply but
                // SET in a request.
                if (Address == 0xFF)
                {
                    // This is a drive-to-host "reply" packet

                    if (Command == 0)
                    {
                        return "ACK";
                    }
                    else if (Command == 2)
                    {
                        return "ACKDATA";
                    }
                    else
                    {
                        return "UNKNOWN_RESPONSE_" + Command.ToString();
                    }
                }
                else
                {
                    // this is a host-to-drive "request" packet

                    if (Command == 1)
                    {
                        return "GET";
                    }
                    else if (Command == 2)
                    {
                        return "SET";
                    }
                    else
                    {
                        return "UNKNOWN_REQUEST_" + Command.ToString();
                    }
                }
            }
        }

        public byte ControlByte
        {
            get
            {
                // The sequence goes in bits 2–5 and the command in bits 0–1; for example, sequence
                // 1 and command 1 give (1 << 2) | 1 = 0x05, and the setter splits 0x05 back into 1
                // and 1.
                return (byte)(((SequenceNumber << 2) & 0xFF) | (Command & 0b_0000_0011));
            }

            set
            {
                SequenceNumber = (byte) ((value >> 2) & 0b_0000_1111);
                Command = (byte) (value & 0b_0000_0011);
            }
        }

        public byte Index
        {
            get
            {
                return IndexOrStatus1;
            }
            set
            {
                IndexOrStatus1 = value;
            }
        }

        public byte Status1
        {
            get
            {
                return IndexOrStatus1;
            }

            set
            {
                IndexOrStatus1 = value;
            }
        }

        public AmcResponseCode ResponseCode
        {
            get
            {
                // Status values outside the enum map to UnrecognizedResponseCode instead of
                // producing an undefined enum value.
                if (Enum.IsDefined(typeof(AmcResponseCode), (int)Status1))
                {
                    return (AmcResponseCode)Status1;
                }
                else
                {
                    return AmcResponseCode.UnrecognizedResponseCode;
                }
            }
        }

        public byte Offset
        {
            get
            {
                return OffsetOrStatus2;
            }

            set
            {
                OffsetOrStatus2 = value;
            }
        }

        public byte Status2
        {
            get
            {
                return OffsetOrStatus2;
            }

            set
            {
                OffsetOrStatus2 = value;
            }
        }

        /// <summary>
        /// Set by either header CRC setter, which only TryParse calls here; ToString uses it to
        /// skip the header check for packets built locally.
        /// </summary>
        public bool HasReceivedHeaderCrc { get; private set; }

        public byte ReceivedHeaderCrcHigh
        {
            get
            {
                return _receivedHeaderCrcHigh;
            }

            set
            {
                HasReceivedHeaderCrc = true;
                _receivedHeaderCrcHigh = value;
            }
        }

        public byte ReceivedHeaderCrcLow
        {
            get
            {
                return _receivedHeaderCrcLow;
            }

            set
            {
                HasReceivedHeaderCrc = true;
                _receivedHeaderCrcLow = value;
            }
        }

        public ushort ReceivedHeaderCrc
        {
            get
            {
                // High byte first; for example, 0x12 and 0x34 give 0x1234.
                return (ushort)((ReceivedHeaderCrcHigh << 8) | (ReceivedHeaderCrcLow));
            }
        }

        public EndianStructParser DataParser
        {
            get
            {
                if (_dataParser == null)
                {
                    // Built from a copy of DataBytes, little-endian.
                    _dataParser = new EndianStructParser(DataBytes.ToArray(), Endianness.LittleEndian);
                }

                return _dataParser;
            }
        }

        public ushort ReceivedDataCrc
        {
            get
            {
                return (ushort)((ReceivedDataCrcHigh << 8) | (ReceivedDataCrcLow));
            }
        }

        /// <summary>
        /// Recomputed from the current fields on every read, so it matches a received CRC only
        /// while the header fields are unchanged since parsing.
        /// </summary>
        public ushort CalculatedHeaderCrc
        {
            get
            {
                var crc = new AmcCrc16();

                crc.AddBytes(GetHeaderBytesWithoutChecksum());

                return crc.Crc;
            }
        }

        public ushort CalculatedDataCrc
        {
            get
            {
                var crc = new AmcCrc16();
                crc.AddBytes(DataBytes);
                return crc.Crc;

            }
        }

        public bool IsHeaderCrcValid
        {
            get
            {
                return ReceivedHeaderCrc == CalculatedHeaderCrc;
            }
        }

        public bool IsDataCrcValid
        {
            get
            {
                return ReceivedDataCrc == CalculatedDataCrc;
            }
        }

        public bool IsCrcValid
        {
            get
            {
                return IsHeaderCrcValid && IsDataCrcValid;
            }
        }

        /// <summary>
        /// Parses one packet from the start of bytes. A packet is returned only when both checksums
        /// pass; bad checksums throw FormatException with the expected and received values.
        /// </summary>
        public static AmcPacket FromBytes(byte[] bytes)
        {
            AmcPacket packet;

            int bytesRead;
            AmcPacketParserResult parserResult =
                TryParse(bytes, out packet, out bytesRead);

            if (parserResult == AmcPacketParserResult.PacketWithGoodChecksums)
            {
                return packet;
            }
            else if (parserResult == AmcPacketParserResult.PacketWithBadHeaderChecksum)
            {
                throw new FormatException(String.Format(
                    "Bad header checksum: expected {0:X4}, got {1:X4}",
                    packet.CalculatedHeaderCrc,
                    packet.ReceivedHeaderCrc));
            }
            else if (parserResult == AmcPacketParserResult.PacketWithBadDataChecksum)
            {
                throw new FormatException(String.Format(
                    "Bad data checksum: expected {0:X4}, got {1:X4}",
                    packet.CalculatedDataCrc,
                    packet.ReceivedDataCrc));
            }
            else if (parserResult == AmcPacketParserResult.SofNotFound)
            {
                throw new FormatException("Start of Frame not found");
            }
            else if (parserResult == AmcPacketParserResult.NotEnoughBytes)
            {
                throw new FormatException("Not enough bytes to form a valid packet");
            }
            else
            {
                throw new NotSupportedException("Unhandled AmcPacketParserResult: " + parserResult.ToString());
            }
        }


        /// <summary>
        /// Returns the outcome of parsing, and sets outPacket and numBytesInPacket whenever a whole
        /// frame is present, even if a CRC is bad. This lets callers report the values and remove
        /// exactly that many bytes.
        /// </summary>
        internal static AmcPacketParserResult TryParse(IList<byte> bytes,
            out AmcPacket outPacket, out int numBytesInPacket)
        {
            outPacket = null;
            numBytesInPacket = 0;

            // First, just go ahead and assume that this is a packet without
            // a data section.
            if (bytes.Count < 8) return AmcPacketParserResult.NotEnoughBytes;

            if (bytes[0] != SOF) return AmcPacketParserResult.SofNotFound;

            AmcPacket packet = new AmcPacket();
            packet.Address = bytes[1];
            // The setter splits the byte into SequenceNumber and Command, which decides below
            // whether a data section follows.
            packet.ControlByte = bytes[2]; // sets SequenceNumber and Command
            packet.IndexOrStatus1 = bytes[3];
            packet.OffsetOrStatus2 = bytes[4];
            packet.NumDataWords = bytes[5];
            packet.ReceivedHeaderCrcHigh = bytes[6];
            packet.ReceivedHeaderCrcLow = bytes[7];

            // read the data packet too, if it was specified

            int minRequiredNumBytes = 8;
            int numDataBytes = 0;
            // A data section is expected only for command 2 with a nonzero word count; all other
            // frames are header-only.
            bool hasData = ((packet.Command == 2) && (packet.NumDataWords > 0));
            if (hasData)
            {
                // For example, 2 words give 4 data bytes and a frame of 8 + 4 + 2 = 14 bytes, with
                // the data CRC in bytes 12 and 13.
                numDataBytes = packet.NumDataWords * 2;
                minRequiredNumBytes += numDataBytes + 2; // add data's length + CRC length
            }

            if (bytes.Count < minRequiredNumBytes) return AmcPacketParserResult.NotEnoughBytes;

            if (hasData)
            {
                packet.DataBytes = new byte[numDataBytes];
                for (int i = 0; i < numDataBytes; i++)
                {
                    packet.DataBytes[i] = bytes[8 + i];
                }

                packet.ReceivedDataCrcHigh = bytes[minRequiredNumBytes - 2];
                packet.ReceivedDataCrcLow = bytes[minRequiredNumBytes - 1];
            }
            else
            {
                packet.DataBytes = new byte[0];
                packet.ReceivedDataCrcHigh = 0;
                packet.ReceivedDataCrcLow = 0;
            }

            // Assigned before the CRC checks, so failed checksums still come with the parsed
            // packet.
            outPacket = packet;
            numBytesInPacket = minRequiredNumBytes;

            if (!packet.IsHeaderCrcValid) return AmcPacketParserResult.PacketWithBadHeaderChecksum;
            // The data CRC is checked only when a data section was read.
            if (hasData && !packet.IsDataCrcValid) return AmcPacketParserResult.PacketWithBadDataChecksum;

            return AmcPacketParserResult.PacketWithGoodChecksums;
        }

        public List<byte> GetHeaderBytesWithoutChecksum()
        {
            List<byte> list = new List<byte>();

            // The order must match the byte positions TryParse reads, because the CRC covers these
            // six bytes as listed.
            list.Add(SOF);
            list.Add(Address);
            list.Add(ControlByte);
            list.Add(IndexOrStatus1);
            list.Add(OffsetOrStatus2);
            list.Add(NumDataWords);

            return list;
        }

        public List<byte> GetHeaderBytesWithChecksum()
        {
            List<byte> list = GetHeaderBytesWithoutChecksum();

            var crc = new AmcCrc16();
            crc.AddBytes(list);

            // High byte first, matching bytes 6 and 7 in TryParse.
            list.Add(crc.HighByte);
            list.Add(crc.LowByte);

            return list;
        }

        public List<byte> GetDataBytesWithChecksum()
        {
            var list = new List<byte>();

            // With no data bytes, neither data nor a data CRC is sent, leaving an eight-byte
            // frame.
            if (DataBytes.Length == 0)
            {
                return list;
            }

            list.AddRange(DataBytes);

            var crc = new AmcCrc16();
            crc.AddBytes(DataBytes);

            list.Add(crc.HighByte);
            list.Add(crc.LowByte);
            return list;

        }

        /// <summary>
        /// For example, a read request with NumDataWords 3 but empty DataBytes yields only the
        /// eight header bytes.
        /// </summary>
        public List<byte> GetBytes()
        {
            var list = new List<byte>();

            list.AddRange(GetHeaderBytesWithChecksum());
            list.AddRange(GetDataBytesWithChecksum());

            return list;
        }

        public override string ToString()
        {
            string crcString = "";
            // The header CRC is reported only for received packets, since a locally built packet
            // has no received CRC to compare.
            if (this.HasReceivedHeaderCrc && !this.IsHeaderCrcValid)
            {
                crcString = String.Format("BadHeaderCrc({0:X4} != {1:X4}) ",
                    this.ReceivedHeaderCrc, this.CalculatedHeaderCrc);
            }

            if (!this.IsDataCrcValid)
            {
                crcString += String.Format("BadDataCrc({0:X4} != {1:X4})",
                    this.ReceivedDataCrc, this.CalculatedDataCrc);
            }

            string prefix = String.Format("Addr={0:X2}, Seq={1:00}, {2}",
                Address, SequenceNumber, PacketType);

            string data = String.Format("Words={0}", NumDataWords);

            if (this.DataBytes.Length > 0)
            {
                data += ", Data=[" + DataBytes.ToHexString() + "]";
            }

            data += " " + crcString;

            // Replies show the decoded ResponseCode; requests show the object as index.offset in
            // hex.
            if (Address == 0xFF)
            {
                return String.Format("{0}, {1}, {2}",
                    prefix, ResponseCode, data);
            }
            else
            {
                return String.Format("{0} Obj={1:X2}.{2:X2}, {3}",
                    prefix, Index, Offset, data);
            }
        }
    }
}
