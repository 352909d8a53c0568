/*
 * Parses the fixed 16-byte reply to a rotary-table tracking command into a handle, a status and an
 * error code. DataIn validates the reply before reading any field, and the values it fills are
 * then read back through the overridden Status and ErrorID properties.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: TrackRotaryTableExArgsOUT
    // -----------------------------------------------------------------------
    internal class TrackRotaryTableExArgsOUT : DefaultOutputArgs
    {
        uint handle;
        ushort statusID;
        short errorID;

        public uint Handle
        {
            get { return this.handle; }
            protected set { this.handle = value; }
        }
        public override ushort Status
        {
            get { return this.statusID; }
            protected set { this.statusID = value; }
        }

        public override short ErrorID
        {
            get { return this.errorID; }
            protected set { this.errorID = value; }
        }

        /// <summary>
        /// Static payload size shared by all instances, set to 8 on first use: 4-byte handle,
        /// 2-byte status, 2-byte error code.
        /// </summary>
        static int theSize;

        public override int Sizeof
        {
            get
            {
                if (theSize == 0)
                {
                    theSize = 8;
                }
                return theSize;
            }
        }
        public int SizeofWithHead
        {
            get { return this.Sizeof + 8; }
        }
        /// <summary>
        /// Accepts only a 16-byte reply whose size field at bytes 2-3, after swap, equals 8; a
        /// false return leaves the earlier values in place.
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            if (length != this.SizeofWithHead)
            {
                return false;
            }
            int offset = 2;
            if (swap(BitConverter.ToUInt16(data, offset)) != this.Sizeof)
            {
                return false;
            }

            // Fields follow the 8-byte header at offsets 8, 12 and 14.
            offset = 8;
            this.Handle = swap(BitConverter.ToUInt32(data, offset));
            offset += 4;
            this.Status = swap(BitConverter.ToUInt16(data, offset));
            offset += 2;
            this.ErrorID = swap(BitConverter.ToInt16(data, offset));
            return true;

        }
    }
}
