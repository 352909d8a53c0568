using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Byte union for CANopen interaction
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct SdoCmdUnion
    {
        /// <summary>
        /// Signed char
        /// </summary>
        [FieldOffset(0)]
        public sbyte sbVal;

        /// <summary>
        /// Unsigned char
        /// </summary>
        [FieldOffset(0)]
        public byte bVal;

        /// <summary>
        /// Signed short
        /// </summary>
        [FieldOffset(0)]
        public short sVal;

        /// <summary>
        /// Unsigned short 
        /// </summary>
        [FieldOffset(0)]
        public ushort suVal;

        /// <summary>
        /// Signed int
        /// </summary>
        [FieldOffset(0)]
        public int iVal;

        /// <summary>
        /// Unsigned int
        /// </summary>
        [FieldOffset(0)]
        public uint iuVal;

        /// <summary>
        /// Signed long
        /// </summary>
        [FieldOffset(0)]
        public long lVal;

        /// <summary>
        /// Unsigned long
        /// </summary>
        [FieldOffset(0)]
        public ulong ulVal;

        /// <summary>
        /// Float
        /// </summary>
        [FieldOffset(0)]
        public float fVal;

        /// <summary>
        /// Double
        /// </summary>
        [FieldOffset(0)]
        public double dVal;

        /// <summary>
        /// Get byte array from union
        /// </summary>
        /// <returns>First 8 bytes from the union</returns>
        public byte[] GetBytes()
        {
            // All fields share offset 0, so the 8 bytes of ulVal carry whichever member was
            // written last, in host byte order.
            return System.BitConverter.GetBytes(ulVal);
        }
    }
}
