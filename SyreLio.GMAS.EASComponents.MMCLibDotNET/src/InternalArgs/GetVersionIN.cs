using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// IN parameter for GetVersion service.
    /// </summary>
    class GetVersionIN : SwapInParam
    {
        
        /// <summary>
        /// Command ID of GetVersion service.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return 0x100E; //CMD_GETVERSION
            }
        }

        /// <summary>
        /// Length of GetVersion service. The length is not negative value.
        /// </summary>
        public short Length
        {
            get
            {
                // The message is an 8-byte header plus one dummy byte.
                return 9;
            }
        }

        /// <summary>
        /// Fixed dummy data according to MMCLib specification.
        /// </summary>
        public byte dummy
        {
            get
            {
                return 0;
            }
        } 

        /// <summary>
        /// Get outputdata. Swap bytes if necessary.
        /// </summary>
        /// <returns>Output data byte[]</returns>
        public override byte[] DataOut()
        {
            ushort usCmdId = swap(CommandID);
            short Len = swap((short)(Length - 8));
            byte[] Data = new byte[Length];

            BitConverter.GetBytes(usCmdId).CopyTo(Data, 0);
            BitConverter.GetBytes(Len).CopyTo(Data, 4);

            int i = 8;
			// The axis reference is swapped like the command ID and length.
			BitConverter.GetBytes(swap(AxisReference)).CopyTo(Data, 6);
            Data[i] = dummy;

            return Data;
        }

    }
}
