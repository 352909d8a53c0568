/*
 * Decodes a reply whose 1400-byte data area is copied raw into ulOutBuff, followed by a status and
 * an error ID. Unlike the other decoders here, the data area does not go through swap; only status
 * and error ID do. The ref overload of DataIn reuses the two-argument one. Also defines
 * PI_BULKREAD_ENTRY, an entry serialized to 8 bytes.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class PerformPIBulkreadArgsOUT : SwapOutParam
    {
        private static readonly int NC_MAX_BULK_READ_READABLE_PACKET_SIZE = 350;

        /// <summary>
        /// Public and allocated once; DataIn overwrites it in place.
        /// </summary>
        public byte[] ulOutBuff = new byte[NC_MAX_BULK_READ_READABLE_PACKET_SIZE * 4];

        private UInt16 usStatus;
        private Int16 usErrorID;

        private static Int32 _sizeof;
        public override Int32 Sizeof
        {
            get
            {
                if (_sizeof == 0)
                {
                    // 350 * 4 = 1400 bytes of data plus 2 + 2 gives 1404, so SizeofWithHead is
                    // 1412.
                    _sizeof = NC_MAX_BULK_READ_READABLE_PACKET_SIZE*4; //ulOutBuf
                    _sizeof += 2;//usStatus
                    _sizeof += 2;//usErrorID
                }
                return _sizeof;
            }
        }

        public override UInt16 Status
        {
            get { return usStatus; }
            protected set { usStatus = value; }
        }

        public override Int16 ErrorID
        {
            get { return usErrorID; }
            protected set { usErrorID = value; }
        }

        public int SizeofWithHead
        {
            get
            {
                return Sizeof + 8;
            }
        }

        public override bool DataIn(int length, byte[] data)
        {
            // Checks the total length first, then the size in bytes 2–3; either mismatch returns
            // false with nothing changed.
            if (length != SizeofWithHead)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;

            Array.Copy(data, 8, ulOutBuff, 0, NC_MAX_BULK_READ_READABLE_PACKET_SIZE*4);
            
            // Status sits right after the data area at offset 1408, and the error ID at 1410.
            var index = NC_MAX_BULK_READ_READABLE_PACKET_SIZE * 4 + 8;
            usStatus = swap(BitConverter.ToUInt16(data, index));
            usErrorID = swap(BitConverter.ToInt16(data, index + 2));

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
            // Status and error ID reach the ref arguments only when decoding succeeded.
            if (!DataIn(length, data))
                return false;
            error = ErrorID;
            status = Status;
            return true;
        }
    }

    /// <summary>
    /// Pack = 1 makes the three fields occupy 5 contiguous bytes: index at 0–1, axis reference at
    /// 2–3, direction at 4.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), DebuggerDisplay("PI_BULKREAD_ENTRY  AxisRef={usAxisRef},Direction={eDirection},Index={usIndex}")]
    public struct PI_BULKREAD_ENTRY
    {
        public UInt16 usIndex;
        public UInt16 usAxisRef;
        public Byte eDirection; //See NC_BULKREAD_DIRECTION_ENUM

        public static int Size()
        {
            // Fixed at 8 rather than the 5 bytes the fields take; GetBytes pads the output to this
            // size.
            return 8;
        }

        public byte[] GetBytes()
        {
            // Copying a zeroed array into the unmanaged buffer first makes bytes 5–7 come back as
            // zero. The struct is then marshalled over it, and the 8 bytes are copied back in
            // native byte order with no swap.
            var size = Size();
            var arr = new Byte[size];
            var ptr = Marshal.AllocHGlobal(size);
            Marshal.Copy(arr, 0, ptr, size);
            Marshal.StructureToPtr(this, ptr, true);
            Marshal.Copy(ptr, arr, 0, size);
            Marshal.FreeHGlobal(ptr);
            return arr;
        }
    }
}
