/*
 * Builds the 16-byte request that asks for the description of an error code (command 4288),
 * carrying SCode and CType after the usual header.
 */
using System;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{

	class GetErrorCodeDescriptionByIDArgsIN:SwapInParam
	{
        #region InternalArgs Members

		int _scode;
		byte _cType;

		public int SCode
		{
			get{return _scode;}
			set{_scode = value;}
		}
		public byte CType
		{
			get{return _cType;}
			set{_cType = value;}
		}
        #endregion

        #region SwapInParam Members
		
        public override ushort CommandID
        {
	        get { return 4288; }
        }
        public short Length
	    {
		    get { return 16; }
	    }

        #endregion

        #region SwapInParam Members

        public override byte[] DataOut()
        {
            ushort ucCmyd = swap(CommandID);
            // The length field carries Length minus g_MIN_SIZE_COMMAND rather than the full 16.
            short sLength = swap((short)(Length - g_MIN_SIZE_COMMAND));//set Length field

            int scode = swap(SCode);

            byte[] bytes = new byte[(int)Length];
            BitConverter.GetBytes(ucCmyd).CopyTo(bytes, 0);
            BitConverter.GetBytes(sLength).CopyTo(bytes, 4);
            // The axis reference is swapped like in the other requests.
            BitConverter.GetBytes(swap(AxisReference)).CopyTo(bytes, 6);
            // SCode, already swapped, fills bytes 8-11 and CType the single byte 12; bytes 13-15
            // are left zero to make up the 16.
            BitConverter.GetBytes(scode).CopyTo(bytes, 8);
            bytes[12] = CType;

            return bytes;  // return data.
        }
        #endregion
	}
}
