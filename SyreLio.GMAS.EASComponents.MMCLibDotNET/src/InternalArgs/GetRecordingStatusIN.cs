/*
 * Builds a 9-byte request for command 0x1037 with one payload byte.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Internal Input Parameters for command 'GetRecordingStatus'
    /// </summary>
    internal class GetRecordingStatusIN : SwapInParam
    {
        #region Constructor
        public GetRecordingStatusIN()
        {
        }
        #endregion                
        
        #region Fields
        /// <summary>
        /// Never assigned, so it stays zero and byte 8 of the request is zero.
        /// </summary>
        byte dummy;
        #endregion

        #region SwapInParam
        public override byte[] DataOut()
        {
            ushort tmpCommandID;
            short tmpCommandIDLegnth;

            tmpCommandID = swap(CommandID);
            // The length field carries 9 minus headerItemsLength.
            tmpCommandIDLegnth = swap((short)(Length - ExecArgs.headerItemsLength));

	        byte[] retVal = new byte[(int)Length];

            // Command ID goes to offset 0 and payload length to 4; bytes 2-3 and 6-7 stay zero.
            BitConverter.GetBytes(tmpCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(tmpCommandIDLegnth).CopyTo(retVal, 4);
            retVal[8] = dummy;

	        return retVal;
        }

        public override ushort CommandID
        {
            get { return 0x1037; }
        }

        public short Length
        {
            get { return 9; }
        }

        #endregion
    }
}
