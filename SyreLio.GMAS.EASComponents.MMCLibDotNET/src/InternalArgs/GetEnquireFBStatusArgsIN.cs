/*
 * Builds the 9-byte enquire-FB-status request (command 4303): command ID at 0 and length field at
 * 4, both through swap, then one body byte at 8.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class GetEnquireFBStatusArgsIN : SwapInParam
	{
        #region SwapInParam Members
        private byte dummy;  // 1B
		
        public override ushort CommandID
        {
            get { return 4303; }
        }
        public short Length
	    {
		    get { return 9; }
	    }
        
        #endregion

        #region SwapInParam Members
        public override byte[] DataOut()
        {
            ushort ucCmyd = swap(CommandID);
            short sLength = swap((short)(Length - g_MIN_SIZE_COMMAND));//set Length field
            // No axis reference is written, so bytes 2-3 and 6-7 stay zero; dummy is never
            // assigned here, so byte 8 is zero too.
            byte[] bytes = new byte[(int)Length];
            BitConverter.GetBytes(ucCmyd).CopyTo(bytes, 0);
            BitConverter.GetBytes(sLength).CopyTo(bytes, 4);
            int offSet = 8;//notice! move pointer
            bytes[offSet] = dummy;

            return bytes;  // return data.
        }
        #endregion
    }
}
