/*
 * Builds a 9-byte request for command 0x10DD with one payload byte and no axis reference.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Represents the input arguments for command : GetShmSize
    /// </summary>
    internal class GetShmSizeArgsIN : SwapInParam
    {
        public GetShmSizeArgsIN()
        {
        }

        public override ushort CommandID
        {
            get { return 0x10DD; }
        }

        public short Length
        {
            get { return 9; }
        }

        public override byte[] DataOut()
        {
            ushort tmpCommandID =  swap(CommandID);
            // The length field carries 9 minus headerItemsLength.
            short tmpCommandIDLegnth = swap((short)(Length - ExecArgs.headerItemsLength));

            byte[] retVal = new byte[Length];
            int ind = 0;

            BitConverter.GetBytes(tmpCommandID).CopyTo(retVal, ind);

            // Bytes 2-3 and 6-7 stay zero; the command ID sits at 0 and the payload length at 4.
            ind = 4;
            BitConverter.GetBytes(tmpCommandIDLegnth).CopyTo(retVal, ind);

            ind = ExecArgs.headerItemsLength;
            retVal[ind] = dummy;

            return retVal;
        }

        /// <summary>
        /// Never assigned, so the payload byte is always zero.
        /// </summary>
        byte dummy;
    }
}
