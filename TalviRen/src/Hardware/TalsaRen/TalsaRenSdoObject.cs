/*
 * Describes one SDO object by index, subindex, .NET data type and text, and decodes its raw value
 * bytes into that type. Parse always reads from offset 0 as little-endian through one shared
 * static converter, whatever endianness the surrounding packet uses.
 */
using TalviRen.Datastruct;
using System;
using System.Runtime.InteropServices;

namespace TalviRen.Hardware.TalsaRen
{
    public class TalsaRenSdoObject
    {
        public ushort Index;
        public byte Subindex;
        public Type DataType;
        public string Description;
        /// <summary>
        /// How many bytes to represent the type.
        /// </summary>
        public int Length => Marshal.SizeOf(DataType);
        public TalsaRenSdoObject(ushort index, byte subindex, Type type, string description)
        {
            Index = index;
            Subindex = subindex;
            DataType = type;
            Description = description;
        }

        /// <summary>
        /// Only int, uint, short, ushort, byte and float are decoded; any other type throws
        /// ArgumentException, even though Length works for it.
        /// </summary>
        public object Parse(byte[] littleEndianBytes)
        {
            if (DataType == typeof(int))
            {
                return converter.BytesToInt32(littleEndianBytes, 0);
            }
            else if (DataType == typeof(uint))
            {
                return converter.BytesToUInt32(littleEndianBytes, 0);
            }
            else if (DataType == typeof(short))
            {
                return converter.BytesToInt16(littleEndianBytes, 0);
            }
            else if (DataType == typeof(ushort))
            {
                return converter.BytesToUInt16(littleEndianBytes, 0);
            }
            else if (DataType == typeof(byte))
            {
                return littleEndianBytes[0];
            }
            else if (DataType == typeof(float))
            {
                return converter.BytesToFloat(littleEndianBytes, 0);
            }
            else
            {
                throw new ArgumentException($"Datatype {DataType} not supported for parsing");
            }
        }

        public override string ToString()
        {
            // Renders, for example, index 0x2001 with subindex 3 as 2001.3 followed by the
            // description.
            return string.Format("{0:X4}.{1} - {2}", Index, Subindex, Description);
        }
        static EndianBitConverter converter = new Datastruct.EndianBitConverter(Endianness.LittleEndian);
    }
}
