/*
 * Computes three checksums over byte data: a 16-bit sum with its high byte inverted, an 8-bit sum
 * with every bit inverted, and a plain 16-bit sum, each wrapping on overflow.
 */
using System.Text;

namespace TalviRen.CymeRa
{
    public static class CymeRaChecksums
    {
        public static ushort TwoByteChecksum(byte[] bytes) {
            return TwoByteChecksum(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Sums count bytes starting at startIndex, wrapping modulo 65536, then flips the high
        /// byte. For example, bytes 0x01 and 0x02 sum to 0x0003 and return 0xFF03.
        /// </summary>
        public static ushort TwoByteChecksum(byte[] bytes, int startIndex, int count) {
            ushort checksum = 0;

            for (int i = 0; i < count; i++) {
                checksum += bytes[startIndex + i];
            }
            checksum ^= 0xFF00;
            return checksum;
        }

        public static byte AsciiChecksum(string data) {
            var dataBytes = Encoding.ASCII.GetBytes(data);
            return AsciiChecksum(dataBytes);
        }

        /// <summary>
        /// Sums into a byte, wrapping modulo 256, then inverts all bits. For example, 0x01 and 0x02
        /// give 0x03 and return 0xFC.
        /// </summary>
        public static byte AsciiChecksum(byte[] data) {
            byte checksum = 0;
            for (int i = 0; i < data.Length; i++) {
                checksum += data[i];
            }
            checksum = (byte)~checksum;
            return checksum;
        }
        
        public static ushort SendConfigChecksum(byte[] bytes) {
            return SimpleSumChecksum(bytes, bytes.Length);
        }

        public static ushort SimpleSumChecksum(byte[] bytes, int length) {
            ushort checksum = 0;
            for (int i = 0; i < length; i++) {
                checksum += bytes[i];
            }
            return checksum;
        }
    }
}
