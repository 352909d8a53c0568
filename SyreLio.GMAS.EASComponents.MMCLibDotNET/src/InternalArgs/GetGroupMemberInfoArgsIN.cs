/*
 * Builds a 9-byte request for command 0x20D2: command ID, payload length and AxisReference in the
 * header, followed by one fixed payload byte.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetGroupMemberInfoArgsIN : SwapInParam
    {
        #region Fields
        private byte _dummy;
        #endregion

        public override ushort CommandID
        {
            get { return 0x20D2; }
        }

        public short Length
        {
            get { return 9; }
        }

        public GetGroupMemberInfoArgsIN()
        {
            // The single payload byte is always sent as 1.
            _dummy = 1;
        }

        public override byte[] DataOut()
        {
            ushort tmpCommandID;
            short tmpCommandIDLegnth;
            ushort tmpAxisReference;

            tmpCommandID = swap(CommandID);
            tmpCommandIDLegnth = swap((short)(Length - ExecArgs.headerItemsLength));
            tmpAxisReference = swap(AxisReference);

            byte[] retVal = new byte[Length];

            // Offsets are command ID at 0, payload length at 4, axis reference at 6 and the fixed
            // byte at 8; bytes 2-3 stay zero.
            BitConverter.GetBytes(tmpCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(tmpCommandIDLegnth).CopyTo(retVal, 4);
            BitConverter.GetBytes(tmpAxisReference).CopyTo(retVal, 6);
            retVal[8] = _dummy;

            return retVal;
        }
    }
}
