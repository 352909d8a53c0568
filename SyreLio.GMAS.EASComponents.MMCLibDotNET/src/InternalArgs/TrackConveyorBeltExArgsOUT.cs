/*
 * Parses the fixed 16-byte reply to a conveyor-belt tracking command: an 8-byte message header,
 * then a 4-byte handle, a 2-byte status and a 2-byte error code. The two-argument DataIn checks
 * the total length and the size field in the header, then fills Handle, Status and ErrorID. The
 * four-argument overload runs that parse and copies error and status out to the caller.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: TrackConveyorBeltExArgsOUT
    // -----------------------------------------------------------------------
    internal class TrackConveyorBeltExArgsOUT : DefaultOutputArgs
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
        /// Static payload size shared by every instance and set on the first read of Sizeof: 4 for
        /// the handle plus 2 for status plus 2 for the error code gives 8.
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
        /// Rejects any reply whose length is not 16, or whose 16-bit size field at bytes 2-3 does
        /// not come out as 8 after swap; on rejection the earlier field values stay in place. The
        /// length argument is taken as the count of valid bytes, so data must hold at least 16.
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

            // The payload starts right after the 8-byte header: handle at bytes 8-11, status at
            // 12-13, error code at 14-15.
            offset = 8;
            this.Handle = swap(BitConverter.ToUInt32(data, offset));
            offset += 4;
            this.Status = swap(BitConverter.ToUInt16(data, offset));
            offset += 2;
            this.ErrorID = swap(BitConverter.ToInt16(data, offset));
            return true;

        }

        /// <summary>
        /// error and status are written only when parsing succeeds; on a false return the caller's
        /// variables are left untouched.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (!DataIn(length, data))
            {
                return false;
            }

            error = this.errorID;
            status = this.statusID;
            return true;
        }
    }
}
