/*
 * Converts between byte arrays and integer or floating-point values in a byte order chosen per
 * instance, which Endianness can change. Every typed reader funnels into Read, which builds up to
 * eight bytes into a ulong. Every writer funnels into Write, which spreads a ulong over the array.
 * The typed methods only cast, or pass floats and doubles through their bit patterns. BytesToType
 * picks a reader by runtime type for a value at offset 0.
 */
using System;

namespace TalviRen.Datastruct
{
    /// <summary>
    /// Reads and writes multi-byte values in either byte order, whatever the machine's own.
    /// </summary>
    public class EndianBitConverter
    {
        public EndianBitConverter(Endianness endianness)
        {
            Endianness = endianness;
        }

        public Endianness Endianness { get; set; }

        /// <summary>The numBytes bytes at startIndex as an unsigned value in this byte order.</summary>
        private ulong Read(byte[] bytes, int startIndex, int numBytes)
        {
            ulong v = 0;
            for (int i = 0; i < numBytes; i++)
            {
                // Read always takes the most significant byte first, so big-endian walks the bytes
                // forward and little-endian walks them backward; e.g. bytes 01 02 read as 0x0102
                // big-endian and 0x0201 little-endian.
                int k = Endianness == Endianness.BigEndian ? i : numBytes - 1 - i;
                v = (v << 8) | bytes[startIndex + k];
            }
            return v;
        }

        private void Write(ulong v, byte[] destBytes, int startIndex, int numBytes)
        {
            for (int i = 0; i < numBytes; i++)
            {
                // Write emits the low byte first (v >> 0), so little-endian stores it at index i
                // and big-endian at the mirrored index; e.g. 0x0102 in two bytes becomes 02 01
                // little-endian and 01 02 big-endian.
                int k = Endianness == Endianness.LittleEndian ? i : numBytes - 1 - i;
                destBytes[startIndex + k] = (byte)(v >> (8 * i));
            }
        }

        public UInt32 BytesToUInt32(byte[] bytes, int startIndex) => (UInt32)Read(bytes, startIndex, 4);
        public Int32 BytesToInt32(byte[] bytes, int startIndex) => (Int32)Read(bytes, startIndex, 4);
        public UInt16 BytesToUInt16(byte[] bytes, int startIndex) => (UInt16)Read(bytes, startIndex, 2);
        public Int16 BytesToInt16(byte[] bytes, int startIndex) => (Int16)Read(bytes, startIndex, 2);
        public UInt64 BytesToUInt64(byte[] bytes, int startIndex) => Read(bytes, startIndex, 8);
        /// <summary>
        /// The float's bit pattern is read as an Int32 in this byte order, then reinterpreted
        /// through GetBytes and ToSingle, which both use machine order and so cancel out on either
        /// kind of machine.
        /// </summary>
        public float BytesToFloat(byte[] bytes, int startIndex) => BitConverter.ToSingle(BitConverter.GetBytes(BytesToInt32(bytes, startIndex)), 0);
        public double BytesToDouble(byte[] bytes, int startIndex) => BitConverter.Int64BitsToDouble((long)Read(bytes, startIndex, 8));

        /// <summary>
        /// A signed value of numBytes bytes (up to 8), sign-extended; 6 bytes read an Int48.
        /// </summary>
        public Int64 BytesToInt64(byte[] bytes, int startIndex, int numBytes)
        {
            // Shifting the value up until its top byte reaches bit 63, then arithmetic-shifting it
            // back, copies its sign bit down; e.g. big-endian FF FE with 2 bytes reads 0xFFFE,
            // shift 48, giving -2.
            int shift = 64 - 8 * numBytes;
            return ((long)Read(bytes, startIndex, numBytes) << shift) >> shift;
        }

        public void UInt32ToBytes(UInt32 val, byte[] destBytes, int startIndex) => Write(val, destBytes, startIndex, 4);
        public void Int32ToBytes(Int32 val, byte[] destBytes, int startIndex) => Write((UInt32)val, destBytes, startIndex, 4);
        public void UInt16ToBytes(UInt16 val, byte[] destBytes, int startIndex) => Write(val, destBytes, startIndex, 2);
        public void Int16ToBytes(Int16 val, byte[] destBytes, int startIndex) => Write((UInt16)val, destBytes, startIndex, 2);
        public void Int64ToBytes(Int64 val, byte[] destBytes, int startIndex) => Write((ulong)val, destBytes, startIndex, 8);
        public void UInt64ToBytes(UInt64 val, byte[] destBytes, int startIndex) => Write(val, destBytes, startIndex, 8);
        public void FloatToBytes(float val, byte[] destBytes, int startIndex) => Int32ToBytes(BitConverter.ToInt32(BitConverter.GetBytes(val), 0), destBytes, startIndex);
        public void DoubleToBytes(double val, byte[] destBytes, int startIndex) => Write((ulong)BitConverter.DoubleToInt64Bits(val), destBytes, startIndex, 8);

        /// <summary>
        /// The value of the given primitive type at the start of bytes, boxed.
        /// </summary>
        public object BytesToType(byte[] bytes, Type type)
        {
            // A single byte has no byte order; every other type is read from index 0 of bytes.
            if (type == typeof(byte)) return bytes[0];
            if (type == typeof(sbyte)) return (sbyte)bytes[0];
            if (type == typeof(UInt16)) return BytesToUInt16(bytes, 0);
            if (type == typeof(Int16)) return BytesToInt16(bytes, 0);
            if (type == typeof(UInt32)) return BytesToUInt32(bytes, 0);
            if (type == typeof(Int32)) return BytesToInt32(bytes, 0);
            if (type == typeof(UInt64)) return BytesToUInt64(bytes, 0);
            if (type == typeof(Int64)) return BytesToInt64(bytes, 0, 8);
            if (type == typeof(float)) return BytesToFloat(bytes, 0);
            if (type == typeof(double)) return BytesToDouble(bytes, 0);
            throw new ArgumentException($"Type {type} not supported");
        }
    }
}
