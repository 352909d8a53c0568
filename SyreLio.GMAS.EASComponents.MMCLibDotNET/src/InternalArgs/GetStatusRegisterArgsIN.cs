using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// IN parameter for GetStatusRegister service.
    /// </summary>
    class GetStatusRegisterArgsIN : SwapInParam
    {
        private byte dummy;

        /// <summary>
        /// Command ID of GetStatusRegister service.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return 0x20DC; //8412 CMD_SERVICE88 
            }
        }

        /// <summary>
        /// Length of GetStatusRegister service. The length is not negative value.
        /// </summary>
        public short Length
        {
            get
            {
                // The message is an 8-byte header plus one payload byte.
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
            // The payload byte is never assigned, so it is always sent as 0.
            Data[i] = dummy;

            return Data;
        }
    }
}
