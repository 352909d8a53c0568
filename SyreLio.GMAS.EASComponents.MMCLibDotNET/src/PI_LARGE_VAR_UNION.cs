using System;
using System.Diagnostics.CodeAnalysis;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Class which implements 4 large variables under the same union
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1313:ParameterNamesMustBeginWithLowerCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    [SuppressMessage("StyleCop.CSharp.NamingRules", "SA1307:AccessibleFieldsMustBeginWithUpperCaseLetter", Justification = "Reviewed. Suppression is OK here.")]
    public class PI_LARGE_VAR_UNION
    {
        /// <summary>
        /// member private static int size;
        /// </summary>
        private static int size;
        /// <summary>
        /// These views hold decoded copies of bytes 0 to 7 of _b_rawData, and each setter rewrites
        /// all of them, so reading a view never decodes the raw bytes.
        /// </summary>
        PI_DOUBLE_VAR _idouble;
        PI_INT64_VAR _iint64;
        PI_UINT64_VAR _iuint64;

        /// <summary>
        /// Double Union =):
        /// interface to manipulate 1400 bytes as:
        ///     double, int64, uint64, and raw data
        /// </summary>
        public double _double
        {
            get
            {
                return _idouble.DoubleValue;
            }
            set
            {
                _idouble.DoubleValue = value;
                byte[] bytes = BitConverter.GetBytes(_idouble.DoubleValue);
                // Only the first 8 of the 1400 raw bytes change; the rest keep their contents.
                bytes.CopyTo(_b_rawData, 0);
                // The same 8 bytes are read again as integers, so setting 1.0 gives _int64 and
                // _uint64 0x3FF0000000000000.
                _iint64.Int64Value = BitConverter.ToInt64(bytes, 0);
                _iuint64.UInt64Value = BitConverter.ToUInt64(bytes, 0);
            }
        }//end of property

        /// <summary>
        /// Long Union =):
        /// interface to manipulate 1400 bytes as:
        ///     double, int64, uint64, and raw data
        /// </summary>
        public long _int64
        {
            get
            {
                return _iint64.Int64Value;
            }
            set
            {
                _iint64.Int64Value = value;
                byte[] bytes = BitConverter.GetBytes(_iint64.Int64Value);
                bytes.CopyTo(_b_rawData, 0);
                // The bit pattern carries over, so -1 gives _uint64 0xFFFFFFFFFFFFFFFF and a NaN
                // double.
                _idouble.DoubleValue = BitConverter.ToDouble(bytes, 0);
                _iuint64.UInt64Value = BitConverter.ToUInt64(bytes, 0);
            }
        }//end of property

        /// <summary>
        /// Unsigned Long Union =):
        /// interface to manipulate 1400 bytes as:
        ///     double, int64, uint64, and raw data
        /// </summary>
        public ulong _uint64
        {
            get
            {
                return _iuint64.UInt64Value;
            }
            set
            {
                _iuint64.UInt64Value = value;
                byte[] bytes = BitConverter.GetBytes(_iuint64.UInt64Value);
                bytes.CopyTo(_b_rawData, 0);
                _idouble.DoubleValue = BitConverter.ToDouble(bytes, 0);
                _iint64.Int64Value = BitConverter.ToInt64(bytes, 0);
            }
        }//end of property

        /// <summary>
        /// Byte Array Union =):
        /// interface to manipulate specific byte from 1400 bytes
        /// </summary>
        public byte[] _rawData
        {
            get { return _b_rawData; }
            set
            {
                // value must not be null and must be at most 1400 bytes, or CopyTo throws. A
                // shorter array replaces only the leading bytes, and the views then read bytes 0
                // to 7.
                value.CopyTo(_b_rawData, 0);
                _idouble.DoubleValue = BitConverter.ToDouble(_b_rawData, 0);
                _iuint64.UInt64Value = BitConverter.ToUInt64(_b_rawData, 0);
                _iint64.Int64Value = BitConverter.ToInt64(_b_rawData, 0);
            }
        }//end of property

        private byte[] _b_rawData;

        /// <summary> CTOR
        /// init the variables of PI_LargVarUnion
        /// </summary>
        public PI_LARGE_VAR_UNION()
        {
            // Sized to match Size(); the numeric setters need at least the first 8 bytes.
            _b_rawData = new byte[1400]; //element [1400]
            _idouble = new PI_DOUBLE_VAR();
            _iint64 = new PI_INT64_VAR();
            _iuint64 = new PI_UINT64_VAR();
        }//end of function

        /// <summary>
        /// Get the size of this structure in bytes
        /// </summary>
        public static int Size()
        {
            if (size == 0)
            {
                // Set on first call to 1400, the length of _b_rawData.
                size = 1400;
            }
            return size;
        }//end of function
    };
}
