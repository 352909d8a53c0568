/*
 * Converts 16- and 32-bit integers to and from bytes in a chosen byte order, and builds or parses
 * packed structures field by field. EndianBitConverter always assembles and splits values
 * most-significant byte first, then reverses the bytes when set to LittleEndian.
 * EndianStructBuilder keeps each field as its own small array and joins them in the order added
 * when GetBytes is called. EndianStructParser keeps a read cursor that each Get call moves forward
 * by the field size, so fields must be read in the same order and with the same types they were
 * written. Each helper makes its own converter from the Endianness passed to its constructor.
 */
using System;
using System.Text;
using System.Collections.Generic;

namespace TalviRen.CymeRa {
    // Simple Endian conversion class
    public class EndianBitConverter {
        private Endianness m_endianness;
        public EndianBitConverter (Endianness endianness) {
            Endianness = endianness;
        }
        public Endianness Endianness {
            get { return m_endianness; }
            set { m_endianness = value; }
        }
        /// <summary>
        /// Returns a new reversed copy and leaves the input untouched, e.g. {1,2,3,4} gives
        /// {4,3,2,1}; an empty array gives an empty array.
        /// </summary>
        public static byte[] SwapEndianness (byte[] bytes) {
            var swappedBytes = new byte[bytes.Length];
            for (var i = 0; i < bytes.Length; i++) {
                swappedBytes[swappedBytes.Length-1-i] = bytes[i];
            }
            return swappedBytes;
        }
        /// <summary>
        /// Reverses the four bytes of an int, e.g. 0x11223344 gives 0x44332211. Masking each byte
        /// with 0xFF after shifting strips the sign bits that the arithmetic right shift copies in
        /// for negative values.
        /// </summary>
        public static int SwapEndianness (int intOfBytes) {
            int first = intOfBytes       & 0xFF;
            int second = (intOfBytes>>8) & 0xFF;
            int third = (intOfBytes>>16) & 0xFF;
            int fourth = (intOfBytes>>24)& 0xFF;
            int newInt = (first<<24) | (second<<16) | (third<<8) | fourth;
            return newInt;
        }

        /// <summary>
        /// ExtractAndSwapIfNeeded hands back a copy in most-significant-first order, so the loop is
        /// the same for both byte orders. Little-endian {0x78,0x56,0x34,0x12} is reversed to
        /// {0x12,0x34,0x56,0x78} and builds 0x12345678.
        /// </summary>
        public UInt32 BytesToUInt32 (byte[] bytes, int startIndex) {
            int length = 4;
            // Throws ArgumentException naming the type when fewer than startIndex+length bytes
            // exist.
            ErrorIfDataTooShort(bytes, startIndex, length, "UInt32");
            bytes = ExtractAndSwapIfNeeded(bytes, startIndex, length);
            UInt32 val = 0;
            for (var i = 0; i < length; i++) {
                val = (val << 8) | bytes[i];
            }
            return val;
        }
        public int BytesToInt32 (byte[] bytes, int startIndex) {
            var length = 4;
            ErrorIfDataTooShort(bytes, startIndex, length, "Int32");
            bytes = ExtractAndSwapIfNeeded(bytes, startIndex, length);
            var val = 0;
            for (var i = 0; i < length; i++) {
                // The last shift moves the top byte into the sign bit, so big-endian
                // {0xFF,0xFF,0xFF,0xFE} reads as -2.
                val = (val << 8) | bytes[i];
            }
            return val;
        }
        public UInt16 BytesToUInt16 (byte[] bytes, int startIndex) {
            var length = 2;
            ErrorIfDataTooShort(bytes, startIndex, length, "UInt16");
            bytes = ExtractAndSwapIfNeeded(bytes, startIndex, length);
            UInt16 val = 0;
            for (var i = 0; i < length; i++) {
                val = (UInt16)((val << 8) | bytes[i]);
            }
            return val;
        }
        public Int16 BytesToInt16 (byte[] bytes, int startIndex) {
            var length = 2;
            ErrorIfDataTooShort(bytes, startIndex, length, "Int16");
            bytes = ExtractAndSwapIfNeeded(bytes, startIndex, length);
            Int16 val = 0;
            for (var i = 0; i < length; i++) {
                // The shift is done as int and the cast keeps the low 16 bits: {0xFF,0xFE} goes
                // 255, then 65534, which casts to -2.
                val = (Int16)((val << 8) | bytes[i]);
            }
            return val;
        }

        public void UInt32ToBytes (UInt32 val, byte[] destBytes, int startIndex) {
            var length = 4;
            var bytes = new byte[length];
            // Filling from the last index backwards gives big-endian order first, e.g. 0x12345678
            // becomes {0x12,0x34,0x56,0x78}; SwapIfNeeded then reverses it for LittleEndian.
            for (var i = length-1; i >= 0; i--) {
                bytes[i] = (byte)(val & 0xFF);
                val >>= 8;
            }
            bytes = SwapIfNeeded(bytes);
            // destBytes must hold startIndex+4 bytes, or Array.Copy throws.
            Array.Copy(bytes, 0, destBytes, startIndex, length);
        }
        public void Int32ToBytes (int val, byte[] destBytes, int startIndex) {
            var length = 4;
            var bytes = new byte[length];
            for (var i = length-1; i >= 0; i--) {
                bytes[i] = (byte)(val & 0xFF);
                // Only the low 8 bits are taken on each pass, so a negative value is written as
                // its two's complement: -2 becomes {0xFF,0xFF,0xFF,0xFE}.
                val >>= 8;
            }
            bytes = SwapIfNeeded(bytes);
            Array.Copy(bytes, 0, destBytes, startIndex, length);
        }
        public void UInt16ToBytes (UInt16 val, byte[] destBytes, int startIndex) {
            var length = 2;
            var bytes = new byte[length];
            for (var i = length-1; i >= 0; i--) {
                bytes[i] = (byte)(val & 0xFF);
                val >>= 8;
            }
            bytes = SwapIfNeeded(bytes);
            Array.Copy(bytes, 0, destBytes, startIndex, length);
        }
        public void Int16ToBytes (short val, byte[] destBytes, int startIndex) {
            var length = 2;
            var bytes = new byte[length];
            for (var i = length-1; i >= 0; i--) {
                bytes[i] = (byte)(val & 0xFF);
                val >>= 8;
            }
            bytes = SwapIfNeeded(bytes);
            Array.Copy(bytes, 0, destBytes, startIndex, length);
        }

        private byte[] ExtractAndSwapIfNeeded (byte[] bytes, int startIndex, int length) {
            if (bytes.Length < (startIndex+length)) {
                string message = String.Format("Unable to read {0}+{1} bytes from {2} length array", startIndex, length, bytes.Length);
                throw new System.ArgumentException(message); 
            }
            byte[] sourceBytes = new byte[length];
            Array.Copy(bytes, startIndex, sourceBytes, 0, length);
            return SwapIfNeeded(sourceBytes);
        }
        private byte[] SwapIfNeeded (byte[] bytes) {
            // Big-endian is the converter's working order, so only LittleEndian needs a reversal;
            // any other value is returned as is.
            if (Endianness == Endianness.LittleEndian) {
                return SwapEndianness(bytes);
            } else {
                return bytes;
            }
        }
        private void ErrorIfDataTooShort (byte[] bytes, int startIndex, int length, string typeName) {
            if (bytes.Length < (startIndex+length)) {
                string message = String.Format("Cannot convert data to type \"{0}\": unable to read {1} bytes (offset by {2}) in array of length {3}", typeName, length, startIndex, bytes.Length);
                throw new System.ArgumentException(message); 
            }
        }
    }
    // Helper class for building byte structures field by field
    public class EndianStructBuilder {
        /// <summary>
        /// One array per added field, kept in call order.
        /// </summary>
        List<byte[]> _byteFields;
        private EndianBitConverter _bitConverter;
        public EndianStructBuilder (Endianness endianness) {
            _byteFields = new List<byte[]>();
            _bitConverter = new EndianBitConverter(endianness);
        }

        // Get the raw byte array for this struct
        public byte[] GetBytes () {
            // The first pass sizes the result and the second copies each field at a running
            // offset. For example, AddUInt16 then AddByte gives 3 bytes, with the byte at index 2.
            int totalBytes = 0;
            foreach (byte[] fieldBytes in _byteFields) {
                totalBytes += fieldBytes.Length;
            }
            byte[] structBytes = new byte[totalBytes];
            int index = 0;
            foreach (byte[] fieldBytes in _byteFields) {
                Array.Copy(fieldBytes, 0, structBytes, index, fieldBytes.Length);
                index += fieldBytes.Length;
            }
            return structBytes;
        }

        // Add a field to the struct
        public void AddAsciiBytes (string str) {
            // just converts the string to bytes
            var bytes = Encoding.ASCII.GetBytes(str);
            // Encoding.ASCII turns non-ASCII characters into '?', and no length prefix or
            // terminator is added, so a reader must know the length.
            _byteFields.Add(bytes);
        }
        public void AddRawBytes (byte[] bytes) {
            // The caller's array reference is stored, not a copy, so changes made to it before
            // GetBytes show up in the output.
            _byteFields.Add(bytes);
        }
        public void AddUInt32(UInt32 value) {
            var bytes = new byte[4];
            _bitConverter.UInt32ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }
        public void AddInt32(Int32 value) {
            var bytes = new byte[4];
            _bitConverter.Int32ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }
        public void AddUInt16(UInt16 value) {
            var bytes = new byte[2];
            _bitConverter.UInt16ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }
        public void AddInt16(Int16 value) {
            var bytes = new byte[2];
            _bitConverter.Int16ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }
        public void AddByte(byte value) {
            _byteFields.Add(new byte[] { value });
        }
        public void AddSByte(sbyte value) {
            // The cast keeps the bit pattern, so -1 is stored as 0xFF.
            _byteFields.Add(new byte[] { (byte)value });
        }
    }

    // Helper class to parse byte structures
    // Build it from the struct byte array and pull out the values in order
    public class EndianStructParser {
        private byte[] _structBytes;
        /// <summary>
        /// Offset of the next unread byte in _structBytes.
        /// </summary>
        private int _structIndex = 0;
        private EndianBitConverter _bitConverter;
        public EndianStructParser (byte[] structBytes, Endianness endianness) {
            _structBytes = structBytes;
            _bitConverter = new EndianBitConverter(endianness);
        }

        // Get a value from the struct
        public UInt32 GetUInt32() {
            // The cursor moves only after the read succeeds, so a read that throws for lack of
            // data leaves the position unchanged.
            UInt32 value = _bitConverter.BytesToUInt32(_structBytes, _structIndex);
            _structIndex += 4;
            return value;
        }
        public Int32 GetInt32() {
            Int32 value = _bitConverter.BytesToInt32(_structBytes, _structIndex);
            _structIndex += 4;
            return value;
        }
        public UInt16 GetUInt16() {
            UInt16 value = _bitConverter.BytesToUInt16(_structBytes, _structIndex);
            _structIndex += 2;
            return value;
        }
        public Int16 GetInt16() {
            Int16 value = _bitConverter.BytesToInt16(_structBytes, _structIndex);
            _structIndex += 2;
            return value;
        }
        public byte GetByte() {
            // Single bytes skip the converter; reading past the end throws
            // IndexOutOfRangeException.
            byte value = _structBytes[_structIndex];
            _structIndex++;
            return value;
        }
        public sbyte GetSByte() {
            // 0xFF casts to -1 under the default unchecked context.
            sbyte value = (sbyte)(_structBytes[_structIndex]);
            _structIndex++;
            return value;
        }
    }

    /// <summary>
    /// LittleEndian makes the converter reverse its bytes; BigEndian matches its working order.
    /// </summary>
    public enum Endianness {
        LittleEndian,
        BigEndian
    }
}
