using System;
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Class which implements 7 small variables under the same union
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_VAR_UNION
    {
        /// <summary>
        /// Holds the 4 raw bytes. The view fields below keep decoded copies and the setters refresh
        /// them, so reading a view never decodes _irawData.
        /// </summary>
        private readonly byte[] _irawData;
        private readonly PI_SBYTE_VAR is_byte;
        private readonly PI_BYTE_VAR _ibyte;
        private readonly PI_SHORT_VAR _iint16;
        private readonly PI_USHORT_VAR _iuint16;
        PI_INT_VAR _iint32;
        PI_UINT_VAR _iuint32;
        PI_FLOAT_VAR _isingle;

        /// <summary>
        /// Raw Union =):
        /// interface to manipulate 4 bytes as:
        ///     sbyte, byte, short, ushort, int, uint and float
        /// </summary>
        public byte[] _rawData
        {
            get { return _irawData; }
            set
            {

                // value must not be null and must be at most 4 bytes long. A shorter array
                // replaces only the leading bytes, and the views then decode the mix of new and
                // old bytes.
                value.CopyTo(_irawData, 0);
                // Every view reads from offset 0 in machine byte order. With bytes 78 56 34 12 on
                // a little-endian machine, _byte is 0x78, _int16 is 0x5678 and _int32 is
                // 0x12345678.
                _ibyte.ByteValue = _irawData[0];
                is_byte.SByteValue = (sbyte)_irawData[0];
                _iint16.Int16Value = (short)BitConverter.ToInt16(_irawData, 0);
                _iuint16.UInt16Value = (ushort)BitConverter.ToUInt16(_irawData, 0);
                _iint32.Int32Value = (int)BitConverter.ToInt32(_irawData, 0);
                _iuint32.UInt32Value = (uint)BitConverter.ToUInt32(_irawData, 0);
                _isingle.SingleValue = (float)BitConverter.ToSingle(_irawData, 0);
            }
        }//end of property

        /// <summary>
        /// SByte Union =):
        /// interface to manipulate 4 bytes as:
        ///     sbyte, byte, short, ushort, int and uint
        /// </summary>
        public sbyte s_byte
        {
            get
            {
                return is_byte.SByteValue;
            }
            set
            {
                is_byte.SByteValue = value;
                // Widened with sign extension: -1 gives _byte 0xFF, _uint16 0xFFFF and _uint32
                // 0xFFFFFFFF.
                _ibyte.ByteValue = (byte)value;
                _iint16.Int16Value = (short)value;
                _iuint16.UInt16Value = (ushort)value;
                _iint32.Int32Value = (int)value;
                _iuint32.UInt32Value = (uint)value;
            }
        }//end of property

        /// <summary>
        /// Byte Union =):
        /// interface to manipulate 4 bytes as:
        ///     sbyte, byte, short, ushort, int and uint
        /// </summary>
        public byte _byte
        {
            get
            {
                return _ibyte.ByteValue;
            }
            set
            {
                // Widened with zero extension: 0xFF gives s_byte -1, but _int16 and _int32 255.
                _ibyte.ByteValue = value;
                is_byte.SByteValue = (sbyte)value;
                _iint16.Int16Value = (short)value;
                _iuint16.UInt16Value = (ushort)value;
                _iint32.Int32Value = (int)value;
                _iuint32.UInt32Value = (uint)value;
            }
        }//end of property

        /// <summary>
        /// Short Union =):
        /// interface to manipulate 4 bytes as:
        ///     sbyte, byte, short, ushort, int, uint, float and raw data
        /// </summary>
        public short _int16
        {
            get
            {
                return _iint16.Int16Value;
            }
            set
            {
                // Only the two low raw bytes are replaced, and the upper two keep their earlier
                // contents. With raw bytes FF FF FF FF, setting 1 gives 01 00 FF FF on a
                // little-endian machine and _int32 -65535 (0xFFFF0001).
                _iint16.Int16Value = value;
                _iuint16.UInt16Value = (ushort)value;
                byte[] bytes = BitConverter.GetBytes(_iint16.Int16Value);
                bytes.CopyTo(_irawData, 0);
                _ibyte.ByteValue = bytes[0];
                is_byte.SByteValue = (sbyte)bytes[0];
                _iint32.Int32Value = (int)BitConverter.ToInt32(_irawData, 0);
                _iuint32.UInt32Value = (uint)BitConverter.ToUInt32(_irawData, 0);
                _isingle.SingleValue = (float)BitConverter.ToSingle(_irawData, 0);
            }
        }//end of property

        /// <summary>
        /// Unit16 Union =):
        /// interface to manipulate 4 bytes as:
        ///     sbyte, byte, short, ushort, int, uint, float and raw data
        /// </summary>
        public ushort _uint16
        {
            get
            {
                return _iuint16.UInt16Value;
            }
            set
            {
                // The same two-byte rule as _int16 applies; 0xFFFF gives _int16 -1.
                _iint16.Int16Value = (short)value;
                _iuint16.UInt16Value = value;
                byte[] bytes = BitConverter.GetBytes(_iuint16.UInt16Value);
                bytes.CopyTo(_irawData, 0);
                _ibyte.ByteValue = bytes[0];
                is_byte.SByteValue = (sbyte)bytes[0];
                _iint32.Int32Value = (int)BitConverter.ToInt32(_irawData, 0);
                _iuint32.UInt32Value = (uint)BitConverter.ToUInt32(_irawData, 0);
                _isingle.SingleValue = (float)BitConverter.ToSingle(_irawData, 0);
            }
        }//end of property

        /// <summary>
        /// Int Union =):
        /// interface to manipulate 4 bytes as:
        ///     sbyte, byte, short, ushort, int, uint, float and raw data
        /// </summary>
        public int _int32
        {
            get
            {
                return _iint32.Int32Value;
            }
            set
            {
                _iint32.Int32Value = value;
                _iuint32.UInt32Value = (uint)value;
                // All four bytes are rewritten, so every view reflects only this value.
                byte[] bytes = BitConverter.GetBytes(_iint32.Int32Value);
                _ibyte.ByteValue = bytes[0];
                is_byte.SByteValue = (sbyte)bytes[0];
                _iint16.Int16Value = (short)BitConverter.ToInt16(bytes, 0);
                _iuint16.UInt16Value = (ushort)BitConverter.ToUInt16(bytes, 0);
                _isingle.SingleValue = (float)BitConverter.ToSingle(bytes, 0);
                // The raw bytes are copied last; the views above are decoded from the local array,
                // not from _irawData.
                bytes.CopyTo(_irawData, 0);
            }
        }//end of property

        /// <summary>
        /// UInt32 Union =):
        /// interface to manipulate 4 bytes as:
        ///     sbyte, byte, short, ushort, int, uint, float and raw data
        /// </summary>
        public uint _uint32
        {
            get
            {
                return _iuint32.UInt32Value;
            }
            set
            {
                // The bit pattern carries over, so 0xFFFFFFFF gives _int32 -1 and _int16 -1.
                _iint32.Int32Value = (int)value;
                _iuint32.UInt32Value = value;
                byte[] bytes = BitConverter.GetBytes(_iuint32.UInt32Value);
                _ibyte.ByteValue = bytes[0];
                is_byte.SByteValue = (sbyte)bytes[0];
                _iint16.Int16Value = (short)BitConverter.ToInt16(bytes, 0);
                _iuint16.UInt16Value = (ushort)BitConverter.ToUInt16(bytes, 0);
                _isingle.SingleValue = (float)BitConverter.ToSingle(bytes, 0);
                bytes.CopyTo(_irawData, 0);
            }
        }//end of property

        /// <summary>
        /// Float Union =):
        /// interface to manipulate 4 bytes as:
        ///     sbyte, byte, short, ushort, int, uint, float and raw data
        /// </summary>
        public float _single
        {
            get
            {
                return _isingle.SingleValue;
            }
            set
            {
                _isingle.SingleValue = value;
                // The bit pattern is kept, not the numeric value: 1.0f gives _uint32 0x3F800000.
                byte[] bytes = BitConverter.GetBytes(_isingle.SingleValue);
                _ibyte.ByteValue = bytes[0];
                is_byte.SByteValue = (sbyte)bytes[0];
                _iint16.Int16Value = (short)BitConverter.ToInt16(bytes, 0);
                _iuint16.UInt16Value = (ushort)BitConverter.ToUInt16(bytes, 0);
                _iint32.Int32Value = (int)BitConverter.ToInt32(bytes, 0);
                _iuint32.UInt32Value = (uint)BitConverter.ToUInt32(bytes, 0);
                bytes.CopyTo(_irawData, 0);
            }
        }//end of property

        /// <summary>
        /// CTOR -  PI_VAR_UNION
        /// init the variables of PI_VAR_UNION
        /// </summary>
        public PI_VAR_UNION()
        {
            _ibyte = new PI_BYTE_VAR();
            is_byte = new PI_SBYTE_VAR();
            _iint16 = new PI_SHORT_VAR();
            _iuint16 = new PI_USHORT_VAR();
            _iint32 = new PI_INT_VAR();
            _iuint32 = new PI_UINT_VAR();
            _isingle = new PI_FLOAT_VAR();
            // sizeof(int) makes the raw buffer 4 bytes, the width of the widest small view.
            _irawData = new byte[sizeof(int)];
        }//end of function
    };
}
