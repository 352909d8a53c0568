/*
 * Parses the 16-byte reply to a sync-out tracking command: 8 header bytes, then a 4-byte handle, a
 * 2-byte status and a 2-byte error code. The two-argument DataIn validates the reply and fills the
 * fields; the four-argument overload calls it and hands error and status back through ref
 * parameters.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: TrackSyncOutArgsOUT
    // -----------------------------------------------------------------------
    internal class TrackSyncOutArgsOUT : DefaultOutputArgs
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
        /// Payload size cached in a static shared by every instance and set to 8 the first time
        /// Sizeof is read.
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
        /// Two checks precede parsing: length must be Sizeof + 8 = 16, and the swapped 16-bit value
        /// at bytes 2-3 must be 8. Either failure returns false without touching the fields.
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

            // Reading resumes at offset 8, skipping the rest of the header.
            offset = 8;
            this.Handle = swap(BitConverter.ToUInt32(data, offset));
            offset += 4;
            this.Status = swap(BitConverter.ToUInt16(data, offset));
            offset += 2;
            this.ErrorID = swap(BitConverter.ToInt16(data, offset));
            return true;

        }

        /// <summary>
        /// On a false return the ref arguments keep the caller's values.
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
