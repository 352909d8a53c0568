/*
 * Overlays 8 bytes of storage with byte, 16-, 32- and 64-bit integer, float and double views, so a
 * value written through one field can be read back through another. Every field is placed with
 * FieldOffset inside the same 8 bytes. Whether Byte1 is the low or the high byte of Short1, Int1
 * and the wider fields depends on the byte order of the running machine. Besides direct field
 * access, the constructors and LoadFromBytes fill it.
 */
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // UNION: Union8Bytes
    // -----------------------------------------------------------------------
    [StructLayout(LayoutKind.Explicit)]
    public struct Union8Bytes
    {
        /// <summary>
        /// Byte1 to Byte8 cover offsets 0 to 7 and let each byte be set or read on its own.
        /// </summary>
        [FieldOffset(0)]
        public byte Byte1;
        [FieldOffset(1)]
        public byte Byte2;
        [FieldOffset(2)]
        public byte Byte3;
        [FieldOffset(3)]
        public byte Byte4;
        [FieldOffset(4)]
        public byte Byte5;
        [FieldOffset(5)]
        public byte Byte6;
        [FieldOffset(6)]

        public byte Byte7;
        [FieldOffset(7)]
        public byte Byte8;

        /// <summary>
        /// Four 16-bit views, each spanning two bytes: Short1 over bytes 0-1 up to Short4 over
        /// bytes 6-7.
        /// </summary>
        [FieldOffset(0)]
        public short Short1;
        [FieldOffset(2)]
        public short Short2;
        [FieldOffset(4)]
        public short Short3;
        [FieldOffset(6)]
        public short Short4;

        [FieldOffset(0)]
        public ushort UShort1;
        [FieldOffset(2)]
        public ushort UShort2;
        [FieldOffset(4)]
        public ushort UShort3;
        [FieldOffset(6)]
        public ushort UShort4;

        [FieldOffset(0)]
        public int Int1;
        [FieldOffset(4)]
        public int Int2;

        [FieldOffset(0)]
        public uint UInt1;
        [FieldOffset(4)]
        public uint UInt2;

        /// <summary>
        /// Long1, ULong1 and Double1 each cover all 8 bytes.
        /// </summary>
        [FieldOffset(0)]
        public long Long1;
        [FieldOffset(0)]
        public ulong ULong1;

        [FieldOffset(0)]
        public float Float1;
        [FieldOffset(4)]
        public float Float2;

        [FieldOffset(0)]
        public double Double1;

        /// <summary>
        /// Calling this() zeroes the whole struct first, so after Int1 is set bytes 4-7 read as
        /// zero; on a little-endian machine Union8Bytes(1) gives Byte1 = 1 and every other byte 0.
        /// </summary>
        public Union8Bytes(int intVal) : this()
        {
            Int1 = intVal;
        }
        /// <summary>
        /// Float1 sets bytes 0-3, and the zeroing by this() leaves bytes 4-7 at zero.
        /// </summary>
        public Union8Bytes(float floatVal) : this()
        {
            Float1 = floatVal;
        }
        public Union8Bytes(byte[] bytes) : this()
        {
            LoadFromBytes(bytes);
        }
        /// <summary>
        /// Copies bytes[0] into Byte1, bytes[1] into Byte2 and so on. A null array does nothing. A
        /// shorter array changes only its leading bytes: {1, 2, 3} sets Byte1 to Byte3 and leaves
        /// Byte4 to Byte8 as they were. Index 8 hits the default case and returns, so elements past
        /// the eighth are ignored.
        /// </summary>
        public void LoadFromBytes(byte[] bytes)
        {
            if (bytes == null)
            {
                return;
            }
            for (int i = 0; i < bytes.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        Byte1 = bytes[i];
                        break;
                    case 1:
                        Byte2 = bytes[i];
                        break;
                    case 2:
                        Byte3 = bytes[i];
                        break;
                    case 3:
                        Byte4 = bytes[i];
                        break;
                    case 4:
                        Byte5 = bytes[i];
                        break;
                    case 5:
                        Byte6 = bytes[i];
                        break;
                    case 6:
                        Byte7 = bytes[i];
                        break;
                    case 7:
                        Byte8 = bytes[i];
                        break;
                    default:
                        return;
                }
            }
        }
    }
}
