using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	/// <summary>
    /// IN parameter for GroupEnable service.
    /// </summary>
    class GroupEnableArgsIN : SwapInParam
    {
        /// <summary>
        /// The Execute byte is the whole 1-byte payload.
        /// </summary>
        public byte Execute;

        public override ushort CommandID
        {
            get
            {
                return 0x2047; //8263 CMD_SERVICE21 
            }
        }

        /// <summary>
        /// Length of GroupEnable service. The length is not negative value.
        /// </summary>
        public short Length
        {
            get
            {
                return 9;
            }
        }

        /// <summary>
        /// Get outputdata. Swap bytes if necessary.
        /// </summary>
        /// <returns>Output data byte[]</returns>
        public override byte[] DataOut()
        {
            ushort usCmdId = swap(CommandID);
            // The length field counts only the payload, 9 - 8 = 1.
            short Len = swap((short)(Length - 8));
            
            ushort axRef = swap(AxisReference);

            byte[] Data = new byte[Length];

            BitConverter.GetBytes(usCmdId).CopyTo(Data, 0);
            BitConverter.GetBytes(Len).CopyTo(Data, 4);
            BitConverter.GetBytes(axRef).CopyTo(Data, 6);

            int i = 8;
            Data[i] = Execute;

            return Data;
        }
    }
}
