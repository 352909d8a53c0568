using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// IN parameter for GetTableInfo service.
    /// </summary>
    class GetTableInfoArgsIN : SwapInParam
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
        /// Command ID of GetTableInfo service.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return 0x1118; //CMD_GETTABLEINFO
            }
        }

        /// <summary>
        /// The static cache is filled lazily but always holds 12: an 8-byte header plus a 4-byte
        /// handle.
        /// </summary>
        private static short length = 0;
        /// <summary>
        /// Length of GetTableInfo service. The length is not negative value.
        /// </summary>
        public short Length
        {
            get
            {
                if (length == 0)
                {
                    length = 12;
                }
                return length;
            }
        }

        /// <summary>
        /// Get outputdata. Swap bytes if necessary.
        /// </summary>
        /// <returns>Output data byte[]</returns>
        public override byte[] DataOut()
        {
            ushort usCmdId = swap(CommandID);
            // The length field counts only the payload, 4 bytes.
            short Len = swap((short)(Length - 8));           
            byte[] Data = new byte[Length];

            BitConverter.GetBytes(usCmdId).CopyTo(Data, 0);
            // Bytes 6 and 7, the axis reference, are left zero for this service.
            BitConverter.GetBytes(Len).CopyTo(Data, 4);

            int i = 8; // 8 = size of header CommandID+len+axisRef+status and reserved to be used by the user, we dont use this
            // The memory handle that identifies the table is sent swapped at offset 8.
            BitConverter.GetBytes(swap(hMemHandle)).CopyTo(Data, i);

          
            return Data;
        }
    }
}
