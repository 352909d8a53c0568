/*
 * Frames and parses TalsaRen packets: a 0xEC start byte, a 16-bit payload length, a tag byte, a
 * 16-bit command, the payload and a one-byte checksum, for 7 bytes of overhead. Multi-byte header
 * fields follow the packet's Endianness, which is set at construction. A reader can take the first
 * three bytes, get the full length from GetTotalLengthFromHeader, collect that many bytes, and
 * then call FromBytes and check HasValidChecksum, because FromBytes does not verify the checksum
 * itself.
 */
using TalviRen.Datastruct;
using System;
using System.Linq;
using System.Text;

namespace TalviRen.Hardware.TalsaRen
{
    public class TalsaRenPacket
    {
        public const byte SOM = 0xEC;
        public const int LengthWithoutPayload = 7;
        public const int MaxPayloadLength = 65535;
        /// <summary>
        /// 65535 payload bytes plus the 7-byte overhead.
        /// </summary>
        public const int MaxPacketLength = 65542;
        public Endianness Endianness { get;  set; } = Endianness.LittleEndian;
        public TalsaRenPacket(Endianness endianness = Endianness.LittleEndian)
        {
            Endianness = endianness;
        }

        public TalsaRenPacket(byte tag, ushort command, byte[] payload, Endianness endianness = Endianness.LittleEndian)
            : this(endianness)
        {
            // The length is taken from the array and cast to ushort, so a payload of 65536 bytes
            // would be recorded as 0.
            PayloadLength = (ushort)payload.Length;
            Tag = tag;
            Command = command;
            Payload = payload;
        }

        public ushort PayloadLength { get; set; }
        public byte Tag { get; set; }
        public ushort Command { get; set; }
        public byte[] Payload { get; set; }
        public byte ReceivedChecksum { get; set; }

        public int TotalLength => LengthWithoutPayload + PayloadLength;

        public bool HasValidChecksum => ReceivedChecksum == CalculatedChecksum();

        public byte CalculatedChecksum()
        {
            // Both bytes of each 16-bit field are added separately, so the checksum does not
            // depend on endianness.
            int sum = SOM + (PayloadLength & 0xFF) + (PayloadLength >> 8) + Tag + (Command & 0xFF) + (Command >> 8);
            // Loops over PayloadLength, not Payload.Length, so the two must agree.
            for (int i = 0; i < PayloadLength; i++)
            {
                sum = sum + Payload[i];
            }

            // Two's-complement negation makes all bytes plus the checksum sum to 0 mod 256. For
            // example, SOM 236 + tag 1 + command 2 with an empty payload sums to 239, giving 17,
            // and 239 + 17 = 256.
            return (byte)((-sum) & 0xFF);
        }
        
        public EndianStructParser GetPayloadParser()
        {
            return new EndianStructParser(Payload, Endianness);
        }

        public static ushort GetPayloadLengthFromHeader(byte[] bytes, Endianness endianness)
        {
            if (bytes.Length < 3)
            {
                throw new ArgumentException($"Need at least 3 bytes to determine TalsaRen packet length, but only got {bytes.Length}");
            }
            
            // Byte 0 is the start byte; little-endian puts the low length byte at index 1, so the
            // bytes EC 10 00 give a length of 16.
            if (endianness == Endianness.LittleEndian)
            {
                return (ushort)((bytes[2] << 8) | bytes[1]);
            }
            else
            {
                return (ushort)((bytes[1] << 8) | bytes[2]);
            }
        }

        public static int GetTotalLengthFromHeader(byte[] bytes, Endianness endianness)
        {
            return LengthWithoutPayload + GetPayloadLengthFromHeader(bytes, endianness);
        }

        public static int GetTotalLength(int payloadLength)
        {
            return LengthWithoutPayload + payloadLength;
        }

        public static TalsaRenPacket FromBytes(byte[] bytes, Endianness endianness)
        {
            var p = new TalsaRenPacket(endianness: endianness);
            
            if (bytes.Length < LengthWithoutPayload)
            {
                throw new ArgumentException($"Cannot create TalsaRenPacket from {bytes.Length}-byte message: requires at least {LengthWithoutPayload} bytes");
            }

            var parser = new EndianStructParser(bytes, endianness);
            var som = parser.GetByte();
            // The start byte is checked before the length is read, so a misaligned buffer fails at
            // once.
            if (som != SOM)
            {
                throw new ArgumentException($"Cannot create TalsaRenPacket: expected first byte to be 0x{SOM:X2}, but got 0x{som:X2}");
            }
            p.PayloadLength = parser.GetUInt16();
            // Bytes beyond TotalLength are ignored, so the buffer may hold trailing data.
            if (bytes.Length < p.TotalLength)
            {
                throw new ArgumentException($"Cannot create TalsaRenPacket with payload length {p.PayloadLength}: message length {bytes.Length} is too small");
            }

            p.Tag = parser.GetByte();
            p.Command = parser.GetUInt16();
            p.Payload = parser.GetBytes((int)p.PayloadLength);
            // Stored as received; HasValidChecksum compares it against CalculatedChecksum.
            p.ReceivedChecksum = parser.GetByte();
            return p;
        }

        public byte[] ToBytes()
        {
            var builder = new EndianStructBuilder(Endianness);
            builder.AddByte(SOM);
            builder.AddUInt16((ushort)PayloadLength);
            builder.AddByte(Tag);
            builder.AddUInt16(Command);
            builder.AddRawBytes(Payload);
            // The checksum is recomputed from the current fields and never taken from
            // ReceivedChecksum.
            builder.AddByte(CalculatedChecksum());
            return builder.GetBytes();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();

            sb.AppendLine("PayloadLength: " + PayloadLength.ToString());
            sb.AppendLine("Tag: " + Tag.ToString());
            sb.AppendLine("Command: " + Command.ToString());
            sb.AppendLine("Payload: " + StringUtil.ToHexString(Payload));
            sb.AppendLine("Received Checksum: " + ReceivedChecksum.ToString());
            // Showing both checksums together reveals a mismatch when a received packet is logged.
            sb.AppendLine("Expected Checksum: " + CalculatedChecksum().ToString());
            return sb.ToString();
        }
    }
}
