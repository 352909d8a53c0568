using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// IN parameter for GetVersionEx service.
    /// </summary>
    class GetVersionExIN : SwapInParam
    {
        
        /// <summary>
        /// Command ID of GetVersionEx service.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return 0x10E2; //4322
            }
        }

        /// <summary>
        /// Length of GetVersionEx service. The length is not negative value.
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

            // The length field counts only the payload, 1 byte.
            short Len = swap((short)(Length - 8));
            
            byte[] Data = new byte[Length];

            BitConverter.GetBytes(usCmdId).CopyTo(Data, 0);
            BitConverter.GetBytes(Len).CopyTo(Data, 4);

            int i = 8; // 8 = size of header CommandID+len+axisRef+status and reserved to be used by the user, we dont use this
			// Like the length and command ID, the axis reference is swapped.
			BitConverter.GetBytes(swap(AxisReference)).CopyTo(Data, 6);
            Data[i] = dummy;

            return Data;
        }

    }
}
