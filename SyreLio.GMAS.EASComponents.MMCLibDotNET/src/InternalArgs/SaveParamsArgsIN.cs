/*
 * Builds the EVC_SAVE_PARAMS request: a header with the command ID and payload length, followed by
 * one filler byte.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class SaveParamsArgsIN : SwapInParam
    {
		#region Private Fields 
		private byte dummy;
		#endregion

        #region SwapInParam Overrides 
        public override UInt16 CommandID
        {
            get
            {
                return ((ushort)certainIDs.EVC_SAVE_PARAMS);
            }
        }

        public Int16 Length
        {
            get
            {
                return (Int16)(ConstSizeForHeadersAndPaddings + 1);
            }
        }

        #endregion
        
        #region SwapInParam Methods 
        public override byte[] DataOut()
		{
            UInt16 cmdID = swap(CommandID);
            Int16 datalength = swap((short)(Length-ConstSizeForHeadersAndPaddings));
	
			byte[] data = new byte[Length];
			BitConverter.GetBytes(cmdID).CopyTo(data,0);
			BitConverter.GetBytes(datalength).CopyTo(data,4);
            // dummy is never assigned, so the single payload byte is always zero. The axis
            // reference bytes 6-7 are not written either.
            data[ConstSizeForHeadersAndPaddings] = this.dummy;

			return data;
		}
		#endregion
    }
}
