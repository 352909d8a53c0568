/*
 * Builds the 12-byte request for command 4305 that carries a 32-bit AxisHandle after the header.
 */
using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetFBDeptArgsIN : SwapInParam
    {
	    private uint uiHndl;

        public override ushort CommandID
        {
            get { return 4305; }
        }


        public uint AxisHandle
        {
            get{return uiHndl;}
            set{uiHndl = value;}			
        }

        public short Length
	    {
		    get { return (8 + 4); }
	    }

        public override byte[] DataOut()
        {
            ushort ucCmyd = swap(CommandID);
            short sLength = swap((short)(Length - g_MIN_SIZE_COMMAND));//set Length field

            // This local shadows the field with its swapped copy; the field itself is not changed.
            uint uiHndl = swap(this.uiHndl);

            byte[] bytes = new byte[Length];
            // Only the command ID (offset 0) and length (offset 4) go into the header, and bytes
            // 2-3 and 6-7 stay zero. The handle fills bytes 8-11.
            BitConverter.GetBytes(ucCmyd).CopyTo(bytes, 0);
            BitConverter.GetBytes(sLength).CopyTo(bytes, 4);

            // axis handle
            int offSet = 8;
            BitConverter.GetBytes(uiHndl).CopyTo(bytes, offSet);
            offSet += sizeof(uint);

            return bytes;  // return data.
        }
    }
}
