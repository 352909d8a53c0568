using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// IN parameter for GetTableIndex service.
    /// </summary>
    class GetTableIndexArgsIN : SwapInParam
    {
        private UInt32 hMemHandle;

        /// <summary>
        /// Handle
        /// </summary>
        public uint MemHandle
        {
            get
            {
                return hMemHandle;
            }
            set
            {
                hMemHandle = value;
            }
        }

        /// <summary>
        /// Command ID of GetTableIndex service.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return 0x10DB; //CMD_GETTABLEINDEX
            }
        }

        /// <summary>
        /// Length of GetTableIndex service. The length is not negative value.
        /// </summary>
        public short Length
        {
            get
            {
                // The message is an 8-byte header plus a 4-byte memory handle.
                return 12;
            }
        }

        /// <summary>
        /// Get outputdata. Swap bytes if necessary.
        /// </summary>
        /// <returns>Output data byte[]</returns>
        public override byte[] DataOut()
        {
            ushort usCmdId = swap(CommandID);
            
            // The length field counts only the payload, 12 - 8 = 4.
            short Len = swap((short)(Length - 8));
            
            byte[] Data = new byte[Length];

            BitConverter.GetBytes(usCmdId).CopyTo(Data, 0);
            // No axis reference is written, so bytes 6 and 7 stay zero.
            BitConverter.GetBytes(Len).CopyTo(Data, 4);

            int i = 8; // 8 = size of header CommandID+len+axisRef+status and reserved to be used by the user, we dont use this
            // The handle is byte-swapped like the other multi-byte fields before being placed at
            // offset 8.
            BitConverter.GetBytes(swap(hMemHandle)).CopyTo(Data, i);


            return Data;
        }

    }
}
