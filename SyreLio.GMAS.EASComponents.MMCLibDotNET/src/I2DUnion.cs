/*
 * Reinterprets the same 64 bits as a signed integer, an unsigned integer or a double, with no
 * numeric conversion, by overlaying all three fields at offset 0. Each static helper builds a
 * union from one view and reads another.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    [StructLayout(LayoutKind.Explicit)]
    public struct I2DUnion
    {
        [FieldOffset(0)]
        public Int64 iVal;

        [FieldOffset(0)]
        public UInt64 uVal;

        [FieldOffset(0)]
        public Double dVal;

        /// <summary>
        /// The other fields are assigned first only to satisfy definite assignment. The last
        /// assignment wins because all three share the same bytes.
        /// </summary>
        public I2DUnion(Int64 val)
        {
            dVal = 0;
            uVal = 0UL;
            iVal = val;
        }

        public I2DUnion(UInt64 val)
        {
            dVal = 0;
            iVal = 0L;
            uVal = val;
        }
        public I2DUnion(Double val)
        {
            iVal = 0L;
            uVal = 0UL;
            dVal = val;
        }


        /// <summary>
        /// Returns the IEEE 754 bit pattern, not a rounded value: 1.0 gives 0x3FF0000000000000,
        /// which is 4607182418800017408.
        /// </summary>
        public static Int64 DoubleToLong(Double dVal)
        {
            var union = new I2DUnion(dVal);
            return union.iVal;
        }
        public static UInt64 DoubleToULong(Double dVal)
        {
            var union = new I2DUnion(dVal);
            return union.uVal;
        }
        /// <summary>
        /// Keeps the bits and changes only their reading: -1 gives 18446744073709551615, with all
        /// bits set.
        /// </summary>
        public static UInt64 LongToULong(Int64 iVal)
        {
            var union = new I2DUnion(iVal);
            return union.uVal;
        }
        public static Double LongToDouble(Int64 iVal)
        {
            var union = new I2DUnion(iVal);
            return union.dVal;
        }
        public static Double ULongToDouble(UInt64 uVal)
        {
            var union = new I2DUnion(uVal);
            return union.dVal;
        }
        public static Int64 ULongToLong(UInt64 uVal)
        {
            var union = new I2DUnion(uVal);
            return union.iVal;
        }
    }
}
