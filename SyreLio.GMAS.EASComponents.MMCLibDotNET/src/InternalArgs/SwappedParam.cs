/*
 * Converts primitive values between the host's order and the target device's byte order. The
 * instance swap and GetBytes overloads leave values unchanged for a little-endian target and
 * reverse their bytes otherwise; big-endian is the default. Request classes call swap before
 * BitConverter.GetBytes, and response classes call it after BitConverter.To* methods. The static
 * Swap overloads always reverse, whatever any instance is set to. All reversal is relative to the
 * byte order BitConverter uses on the host.
 */
using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public partial class SwappedParam
    {
        /// <summary>
        /// Can be [Little|Big]Endian
        /// </summary>
        private Endianness targetEndianness;

        /// <summary>
        /// Can be [Little|Big]Endian
        /// </summary>
        public Endianness TargetEndianness
        {
            get { return targetEndianness; }
            set { targetEndianness = value; }
        }

        /// <summary>
        /// True if TargetEndianness is LittleEndian; otherwise, false. This property is read-only. 
        /// </summary>
        public bool IsLittleEndian
        {
            get { return TargetEndianness == Endianness.LittleEndian; }
        }

        /// <summary>
        /// True if TargetEndianness is BigEndian; otherwise, false. This property is read-only.
        /// </summary>
        public bool IsBigEndian
        {
            get { return TargetEndianness == Endianness.BigEndian; }
        }

        /// <summary>
        /// Endianness can be set per instance; every swap, GetBytes and SwapIn call then reads it
        /// at call time.
        /// </summary>
        public SwappedParam(Endianness endianness)
        {
            TargetEndianness = endianness;
        }

        /// <summary>
        /// The parameterless constructor, which the request subclasses here rely on, fixes the
        /// target order to big-endian.
        /// </summary>
        public SwappedParam() : this(Endianness.BigEndian)
        {
        }

        /// <summary>
        /// //Each method:
        /// if Little Endian, returns passed parameter;
        /// if Big Endian, returns the passed parameter with changed endianness.
        /// </summary>
        #region Non-Object
        public short swap(short value)
        {
            // For a little-endian target the host-order value is already in wire order, so it is
            // returned unchanged.
            if (IsLittleEndian)
            {
                return value;
            }

            // Two-byte reversal through BitConverter: 0x1234 becomes 0x3412.
            byte[] destinationArray = new byte[2];
            byte[] sourceArray = BitConverter.GetBytes(value);
            destinationArray[0] = sourceArray[1];
            destinationArray[1] = sourceArray[0];
            return BitConverter.ToInt16(destinationArray, 0);
        }

        public ushort swap(ushort value)
        {
            if (IsLittleEndian)
            {
                return value;
            }

            // Same two-byte reversal as the short overload, without sign concerns.
            byte[] destinationArray = new byte[2];
            byte[] sourceArray = BitConverter.GetBytes(value);
            destinationArray[0] = sourceArray[1];
            destinationArray[1] = sourceArray[0];
            return BitConverter.ToUInt16(destinationArray, 0);
        }

        public int swap(int value)
        {
            if (IsLittleEndian)
            {
                return value;
            }

            // The value is cast to uint so right shifts bring in zeros rather than copies of the
            // sign bit. The four masked terms move byte 3 to 0, 2 to 1, 1 to 2 and 0 to 3.
            return (int)(((((uint)value) >> 24) | ((((uint)value) << 8) & 0xFF0000)) | ((((uint)value) >> 8) & 0xFF00) | (((uint)value) << 24));
        }
        public uint swap(uint value)
        {
            if (IsLittleEndian)
            {
                return value;
            }

            // Example: for 0x11223344, value >> 24 = 0x11, (value << 8) & 0x00FF0000 = 0x00330000,
            // (value >> 8) & 0x0000FF00 = 0x2200 and value << 24 = 0x44000000; ORed together they
            // give 0x44332211.
            return ((value) >> 24) |
                   ((value << 8) & 0x00FF0000) |
                   ((value >> 8) & 0x0000FF00) |
                   ((value << 24));
        }
        /// <summary>
        /// Returns the float's bits as a uint, reordered only for a big-endian target. The caller
        /// can write it with BitConverter.GetBytes(uint) and never turns the reordered bits back
        /// into a float.
        /// </summary>
        public void swap(float value, out uint res)
        {
            uint x = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            if (IsBigEndian)
            {
                x = ((x) >> 24) |
                    ((x << 8) & 0x00FF0000) |
                    ((x >> 8) & 0x0000FF00) |
                    ((x << 24));
            }
            res = x;
        }

        public float swap(float value)
        {
            if (IsLittleEndian)
            {
                return value;
            }

            // Reads the float's bits as a uint, reverses them and reads them back as a float. The
            // result has meaning only as bytes to be written out, not as a number.
            uint x = BitConverter.ToUInt32(BitConverter.GetBytes(value), 0);
            x = ((x) >> 24) |
                ((x << 8) & 0x00FF0000) |
                ((x >> 8) & 0x0000FF00) |
                ((x << 24));
            return BitConverter.ToSingle(BitConverter.GetBytes(x), 0);
        }
        public long swap(long value)
        {
            if (IsLittleEndian)
            {
                return value;
            }

            // Same scheme over eight bytes, through ulong so shifts are logical. Example:
            // 0x0102030405060708 becomes 0x0807060504030201.
            return (long)(
             ((((ulong)value) >> 56)) |
            ((((ulong)value) << 40) & (ulong)0x00FF000000000000) |
            ((((ulong)value) << 24) & (ulong)0x0000FF0000000000) |
            ((((ulong)value) << 8) & (ulong)0x000000FF00000000) |
            ((((ulong)value) >> 8) & (ulong)0x00000000FF000000) |
            ((((ulong)value) >> 24) & (ulong)0x0000000000FF0000) |
            ((((ulong)value) >> 40) & (ulong)0x000000000000FF00) |
            ((((ulong)value) << 56)));
        }

        public ulong swap(ulong value)
        {
            if (IsLittleEndian)
            {
                return value;
            }

            return
             ((value) >> 56) |
            ((value << 40) & 0x00FF000000000000) |
            ((value << 24) & 0x0000FF0000000000) |
            ((value << 8) & 0x000000FF00000000) |
            ((value >> 8) & 0x00000000FF000000) |
            ((value >> 24) & 0x0000000000FF0000) |
            ((value >> 40) & 0x000000000000FF00) |
            ((value << 56));
        }

        /// <summary>
        /// Eight-byte version of the float overload: the raw double bits, reversed only for a
        /// big-endian target.
        /// </summary>
        public void swap(double value, out ulong res)
        {
            ulong x = BitConverter.ToUInt64(BitConverter.GetBytes(value), 0);
            if (IsBigEndian)
            {
                x = ((x) >> 56) |
                    ((x << 40) & 0x00FF000000000000) |
                    ((x << 24) & 0x0000FF0000000000) |
                    ((x << 8) & 0x000000FF00000000) |
                    ((x >> 8) & 0x00000000FF000000) |
                    ((x >> 24) & 0x0000000000FF0000) |
                    ((x >> 40) & 0x000000000000FF00) |
                    ((x << 56));
            }
            res = x;
        }

        public double swap(double value)
        {
            if (IsLittleEndian)
            {
                return value;
            }

            // The double's bits are reversed as a ulong and read back as a double; as with the
            // float overload, only its bytes are meaningful.
            ulong x = BitConverter.ToUInt64(BitConverter.GetBytes(value), 0);
            x =
                ((x) >> 56) |
                ((x << 40) & 0x00FF000000000000) |
                ((x << 24) & 0x0000FF0000000000) |
                ((x << 8) & 0x000000FF00000000) |
                ((x >> 8) & 0x00000000FF000000) |
                ((x >> 24) & 0x0000000000FF0000) |
                ((x >> 40) & 0x000000000000FF00) |
                ((x << 56));

            return BitConverter.ToDouble(BitConverter.GetBytes(x), 0);
        }
        #endregion

        #region Object
        /// <summary>
        /// Returns bytes already in target order: BitConverter's host-order bytes, reversed with
        /// Array.Reverse for a big-endian target. The result equals writing swap(value) with
        /// BitConverter; the other GetBytes overloads follow the same pattern.
        /// </summary>
        public byte[] GetBytes(short value)
        {
            byte[] tmp = BitConverter.GetBytes(value);
            if (IsBigEndian)
            {
                Array.Reverse(tmp);
            }
            return tmp;
        }

        public byte[] GetBytes(ushort value)
        {
            byte[] tmp = BitConverter.GetBytes(value);
            if (IsBigEndian)
            {
                Array.Reverse(tmp);
            }
            return tmp;
        }

        public byte[] GetBytes(int value)
        {
            byte[] tmp = BitConverter.GetBytes(value);
            if (IsBigEndian)
            {
                Array.Reverse(tmp);
            }
            return tmp;
        }

        public byte[] GetBytes(uint value)
        {
            byte[] tmp = BitConverter.GetBytes(value);
            if (IsBigEndian)
            {
                Array.Reverse(tmp);
            }
            return tmp;
        }

        public byte[] GetBytes(long value)
        {
            byte[] tmp = BitConverter.GetBytes(value);
            if (IsBigEndian)
            {
                Array.Reverse(tmp);
            }
            return tmp;
        }

        public byte[] GetBytes(ulong value)
        {
            byte[] tmp = BitConverter.GetBytes(value);
            if (IsBigEndian)
            {
                Array.Reverse(tmp);
            }
            return tmp;
        }

        public byte[] GetBytes(float value)
        {
            byte[] tmp = BitConverter.GetBytes(value);
            if (IsBigEndian)
            {
                Array.Reverse(tmp);
            }
            return tmp;
        }

        public byte[] GetBytes(double value)
        {
            byte[] tmp = BitConverter.GetBytes(value);
            if (IsBigEndian)
            {
                Array.Reverse(tmp);
            }
            return tmp;
        }

        /// <summary>
        /// Reads four bytes at index as a uint, reorders them for the target, then reads the bits
        /// as a float. BitConverter throws if fewer than four bytes remain from index.
        /// </summary>
        public void SwapIn(byte[] arr, int index, out float val)
        {
            uint u4Float = swap(BitConverter.ToUInt32(arr, index));
            val = BitConverter.ToSingle(BitConverter.GetBytes(u4Float), 0);
        }

        /// <summary>
        /// Reads eight bytes at index the same way into a double.
        /// </summary>
        public void SwapIn(byte[] arr, int index, out double val)
        {
            ulong u4Double = swap(BitConverter.ToUInt64(arr, index));
            val = BitConverter.ToDouble(BitConverter.GetBytes(u4Double), 0);
        }

        /// <summary>
        /// Reads eight bytes at index and reorders them for the target into a ulong.
        /// </summary>
        public void SwapIn(byte[] arr, int index, out ulong val)
        {
            ulong tmp = swap(BitConverter.ToUInt64(arr, index));
            val = BitConverter.ToUInt64(BitConverter.GetBytes(tmp), 0);
        }

        #endregion

        // Conversions; byte order is different on CPU and on the reciver.
        public static short Swap(short value)
        {
            // The static variants ignore TargetEndianness and always reverse, so they work without
            // an instance.
            byte[] destinationArray = new byte[2];
            byte[] sourceArray = BitConverter.GetBytes(value);
            destinationArray[0] = sourceArray[1];
            destinationArray[1] = sourceArray[0];
            return BitConverter.ToInt16(destinationArray, 0);
        }

        public static ushort Swap(ushort value)
        {
            byte[] destinationArray = new byte[2];
            byte[] sourceArray = BitConverter.GetBytes(value);
            destinationArray[0] = sourceArray[1];
            destinationArray[1] = sourceArray[0];
            return BitConverter.ToUInt16(destinationArray, 0);
        }

        public static int Swap(int value)
        {
            // Same masked-shift reversal as the instance int overload, but unconditional.
            return (int)(((((uint)value) >> 24) | ((((uint)value) << 8) & 0xFF0000)) | ((((uint)value) >> 8) & 0xFF00) | (((uint)value) << 24));
        }

        public static uint Swap(uint value)
        {
            return ((value) >> 24) |
                   ((value << 8) & 0x00FF0000) |
                   ((value >> 8) & 0x0000FF00) |
                   ((value << 24));
        }

        public static double Swap(double value)
        {
            // Unconditional eight-byte reversal of the double's bit pattern.
            ulong x = BitConverter.ToUInt64(BitConverter.GetBytes(value), 0);
            x =
                ((x) >> 56) |
                ((x << 40) & 0x00FF000000000000) |
                ((x << 24) & 0x0000FF0000000000) |
                ((x << 8) & 0x000000FF00000000) |
                ((x >> 8) & 0x00000000FF000000) |
                ((x >> 24) & 0x0000000000FF0000) |
                ((x >> 40) & 0x000000000000FF00) |
                ((x << 56));

            return BitConverter.ToDouble(BitConverter.GetBytes(x), 0);
        }
    }
}
