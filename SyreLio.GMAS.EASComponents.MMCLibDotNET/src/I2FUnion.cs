/*
 * Reinterprets the same 32 bits as an Int32 or a Single by overlaying both fields at offset 0.
 * FloatToInt and IntToFloat go through a temporary union, with no numeric conversion.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    [StructLayout(LayoutKind.Explicit)]
    public struct I2FUnion
    {
        [FieldOffset(0)]
        public Int32 iVal;

        [FieldOffset(0)]
        public Single fVal;

        public I2FUnion(Int32 val)
        {
            fVal = 0.0f;
            iVal = val;
        }
        public I2FUnion(Single val)
        {
            iVal = 0;
            fVal = val;
        }

        /// <summary>
        /// Returns the bit pattern: 1.0f gives 0x3F800000, which is 1065353216, not 1.
        /// </summary>
        public static Int32 FloatToInt(Single fVal)
        {
            var union = new I2FUnion(fVal);
            return union.iVal;
        }
        public static Single IntToFloat(Int32 iVal)
        {
            var union = new I2FUnion(iVal);
            return union.fVal;
        }
    }
}
