/*
 * Reads fields in sequence from a byte array. A cursor starts at 0, and each getter reads at the
 * cursor and then moves it past the bytes it consumed. Calls must therefore follow the record's
 * field order exactly. Multi-byte values are decoded by EndianBitConverter with the current
 * Endianness, which can be changed between reads. The getters do no length check of their own, so
 * reading past the end fails in the underlying array access or converter.
 */
using System;
using System.Text;

namespace TalviRen.Datastruct
{
    public class EndianStructParser
    {
        byte[] _structBytes;
        int _structIndex = 0;
        EndianBitConverter _bitConverter;

        public EndianStructParser(byte[] structBytes, Endianness endianness)
        {
            _structBytes = structBytes;
            _bitConverter = new EndianBitConverter(endianness);
        }
        
        public Endianness Endianness
        {
            get 
            {
                return _bitConverter.Endianness;
            }
            set
            {
                _bitConverter.Endianness = value;
            }
        }

        /// <summary>
        /// Zero means the whole array has been consumed.
        /// </summary>
        public int NumRemainingBytes
        {
            get
            {
                return _structBytes.Length - _structIndex;
            }
        }
        

        /// <summary>
        /// The explicit byte count of 8 is the same converter call that GetInt48 uses with 6.
        /// </summary>
        public Int64 GetInt64()
        {
            int numBytes = 8;
            Int64 val = _bitConverter.BytesToInt64(_structBytes, _structIndex, numBytes);
            _structIndex += numBytes;
            return val;
        }

        public UInt64 GetUInt64()
        {
            UInt64 val = _bitConverter.BytesToUInt64(_structBytes, _structIndex);
            _structIndex += 8;
            return val;
        }

        /// <summary>
        /// Reads values of the given primitive type until fewer bytes than one value remain.
        /// </summary>
        public object[] GetValues(Type type)
        {
            // Marshal.SizeOf gives the unmanaged size, for example 4 for int and 8 for double. The
            // loop stops once fewer than one value's bytes remain, and those bytes stay unread.
            // Example: 10 bytes left with Int32 gives 2 values and leaves 2 bytes.
            int size = System.Runtime.InteropServices.Marshal.SizeOf(type);
            var values = new System.Collections.Generic.List<object>();
            while (NumRemainingBytes >= size)
            {
                byte[] field = new byte[size];
                Array.Copy(_structBytes, _structIndex, field, 0, size);
                values.Add(_bitConverter.BytesToType(field, type));
                _structIndex += size;
            }
            return values.ToArray();
        }

        /// <summary>
        /// Reads a 6-byte field into an Int64 and advances the cursor by 6.
        /// </summary>
        public Int64 GetInt48()
        {
            int numBytes = 6;
            Int64 val = _bitConverter.BytesToInt64(_structBytes, _structIndex, numBytes);
            _structIndex += numBytes;
            return val;
        }

        public UInt32 GetUInt32()
        {
            UInt32 val = _bitConverter.BytesToUInt32(_structBytes, _structIndex);
            _structIndex += 4;
            return val;
        }


        public Int32 GetInt32()
        {
            Int32 val = _bitConverter.BytesToInt32(_structBytes, _structIndex);
            _structIndex += 4;
            return val;
        }

        public UInt16 GetUInt16()
        {
            UInt16 val = _bitConverter.BytesToUInt16(_structBytes, _structIndex);
            _structIndex += 2;
            return val;
        }

        public Int16 GetInt16()
        {
            Int16 val = _bitConverter.BytesToInt16(_structBytes, _structIndex);
            _structIndex += 2;
            return val;
        }

        public byte GetByte()
        {
            byte val = _structBytes[_structIndex];
            _structIndex += 1;
            return val;
        }


        /// <summary>
        /// Reinterprets the byte's bits, so 0xFF becomes −1.
        /// </summary>
        public sbyte GetSByte()
        {
            sbyte val = (sbyte)_structBytes[_structIndex];
            _structIndex += 1;
            return val;
        }



        public float GetFloat()
        {
            float val = _bitConverter.BytesToFloat(_structBytes, _structIndex);
            _structIndex += 4;
            return val;
        }

        public double GetDouble()
        {
            double val = _bitConverter.BytesToDouble(_structBytes, _structIndex);
            _structIndex += 8;
            return val;
        }


        public string GetAscii(int lengthBytes)
        {
            // With .NET's ASCII encoding, bytes above 0x7F decode as '?'.
            string str = Encoding.ASCII.GetString(_structBytes, _structIndex, lengthBytes);
            _structIndex += lengthBytes;
            return str;
        }

        /// <summary>
        /// Copies the bytes and, like the other getters, advances the cursor past them.
        /// </summary>
        public byte[] GetBytes(int lengthBytes)
        {
            // Returns a copy, so the caller may change it without affecting the parser's buffer.
            byte[] bytes = new byte[lengthBytes];
            for (int i = 0; i < lengthBytes; i++)
                bytes[i] = _structBytes[_structIndex + i];
            _structIndex += lengthBytes;

            return bytes;
        }
    }
}
