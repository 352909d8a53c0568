/*
 * Assembles a binary record by appending fields in call order, with each field stored as its own
 * byte array. GetBytes joins them into a single buffer. Multi-byte numbers are converted by
 * EndianBitConverter, using the endianness in effect when each Add is called. Changing Endianness
 * later leaves fields that were already added unchanged, because they are stored as bytes. Clear
 * empties the builder so it can be reused.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace TalviRen.Datastruct
{
    public class EndianStructBuilder
    {
        /// <summary>
        /// Holds one entry per added field, kept in insertion order.
        /// </summary>
        List<byte[]> _byteFields;
        EndianBitConverter _bitConverter;

        public EndianStructBuilder(Endianness endianness)
        {
            _byteFields = new List<byte[]>();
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
        /// Makes two passes: first it sums the field lengths, then it copies each field in at a
        /// running offset. Example: AddUInt16 then AddByte gives 3 bytes. An empty builder returns
        /// a zero-length array.
        /// </summary>
        public byte[] GetBytes()
        {
            int totalLength = 0;
            foreach (byte[] field in _byteFields)
                totalLength += field.Length;

            byte[] result = new byte[totalLength];
            int offset = 0;
            foreach (byte[] field in _byteFields)
            {
                Array.Copy(field, 0, result, offset, field.Length);
                offset += field.Length;
            }

            return result;
        }

        public void AddAsciiBytes(string str)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(str);
            _byteFields.Add(bytes);
        }

        /// <summary>
        /// Stores the caller's array reference without copying it, so later changes to that array
        /// appear in GetBytes.
        /// </summary>
        public void AddRawBytes(byte[] bytes)
        {
            _byteFields.Add(bytes);
        }

        /// <summary>
        /// Copies only the slice. It throws IndexOutOfRangeException if startIndex + length runs
        /// past the source array.
        /// </summary>
        public void AddRawBytes(byte[] bytes, int startIndex, int length)
        {
            byte[] copy = new byte[length];
            for (int i = 0; i < length; i++)
                copy[i] = bytes[startIndex + i];

            _byteFields.Add(copy);
        }

        public void Clear()
        {
            _byteFields.Clear();
        }

        public void AddUInt64(UInt64 value)
        {
            byte[] bytes = new byte[8];
            _bitConverter.UInt64ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }

        public void AddDouble(double value)
        {
            byte[] bytes = new byte[8];
            _bitConverter.DoubleToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }

        public void AddInt64(Int64 value)
        {
            byte[] bytes = new byte[8];
            _bitConverter.Int64ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }

        public void AddUInt32(UInt32 value)
        {
            byte[] bytes = new byte[4];
            _bitConverter.UInt32ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }

        public void AddInt32(Int32 value)
        {
            byte[] bytes = new byte[4];
            _bitConverter.Int32ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }

        public void AddUInt16(UInt16 value)
        {
            byte[] bytes = new byte[2];
            _bitConverter.UInt16ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }

        public void AddInt16(Int16 value)
        {
            byte[] bytes = new byte[2];
            _bitConverter.Int16ToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }

        public void AddByte(byte value)
        {
            _byteFields.Add(new byte[] { value });
        }

        /// <summary>
        /// The cast keeps the two's-complement bit pattern, so −1 is stored as 0xFF.
        /// </summary>
        public void AddSByte(sbyte value)
        {
            _byteFields.Add(new byte[] { (byte)value });
        }

        public void AddFloat(float value)
        {
            byte[] bytes = new byte[4];
            _bitConverter.FloatToBytes(value, bytes, 0);
            _byteFields.Add(bytes);
        }

        /// <summary>
        /// Adds each field in order and returns the total number of bytes added.
        /// </summary>
        public int AddFields(params object[] fields)
        {
            // The first pass validates every field and totals its size before anything is
            // appended. An unsupported type therefore throws and leaves the builder unchanged.
            // Example: (byte)1, (UInt16)2 and a 3-byte array total 6. A bare integer literal is
            // Int32 and takes 4 bytes. A null field throws NullReferenceException at GetType.
            int totalLength = 0;
            // The table lists the only scalar types this method accepts. Anything else, such as
            // sbyte, long or float, throws.
            Dictionary<Type, int> typeSizes = new Dictionary<Type, int>();
            typeSizes.Add(typeof(byte), 1);
            typeSizes.Add(typeof(Int16), 2);
            typeSizes.Add(typeof(UInt16), 2);
            typeSizes.Add(typeof(Int32), 4);
            typeSizes.Add(typeof(UInt32), 4);

            //check all types and sizes before adding anything
            foreach (object field in fields)
            {
                byte[] rawBytes = field as byte[];
                if (rawBytes != null)
                {
                    totalLength += rawBytes.Length;
                    continue;
                }

                Type fieldType = field.GetType();
                if (!typeSizes.ContainsKey(fieldType))
                    throw new ArgumentOutOfRangeException(string.Format("AddFields doesn't support datatype {0}", fieldType));

                totalLength += typeSizes[fieldType];
            }

            // The second pass dispatches on each field's runtime type and appends it through the
            // matching Add method.
            foreach (object field in fields)
            {
                if (field is byte)
                    AddByte((byte)field);
                else if (field is Int16)
                    AddInt16((Int16)field);
                else if (field is UInt16)
                    AddUInt16((UInt16)field);
                else if (field is Int32)
                    AddInt32((Int32)field);
                else if (field is UInt32)
                    AddUInt32((UInt32)field);
                else if (field is byte[])
                    AddRawBytes((byte[])field);
                else
                    throw new ArgumentOutOfRangeException(string.Format("EndianStructBuilder.BuildFields doesn't support type: {0}", field.GetType()));
            }

            // The total comes from the first pass and equals the number of bytes appended by this
            // call.
            return totalLength;
        }
    }
}
