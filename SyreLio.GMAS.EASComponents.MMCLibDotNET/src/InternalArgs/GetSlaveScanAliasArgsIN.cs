using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// IN parameter for GetSlaveScanAlias service.
    /// </summary>
    class GetSlaveScanAliasArgsIN : SwapInParam
    {
        private byte dummy;

        /// <summary>
        /// Command ID of GetSlaveScanAlias service.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                return 0x1134; //4404 CMD_SERVICE13 
            }
        }

        /// <summary>
        /// Length of GetSlaveScanAlias service. The length is not negative value.
        /// </summary>
        public short Length
        {
            get
            {
                return (short)(LengthWithoutHeader + 8);
            }
        }

        /// <summary>
        /// LengthWithoutHeader of GetSlaveScanAlias service. The length is not negative value.
        /// </summary>
        public short LengthWithoutHeader
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// Get outputdata. Swap bytes if necessary.
        /// </summary>
        /// <returns>Output data byte[]</returns>
        public override byte[] DataOut()
        {
            // The request is a fixed 8-byte header (command ID at 0, length at 4, axis reference
            // at 6) followed by one payload byte, so the whole message is 9 bytes.
            ushort usCmdId = swap(CommandID);

            // The length field counts only the payload, 1 here, not the 8 header bytes.
            short Len = swap(LengthWithoutHeader);
            ushort axRef = swap(AxisReference);

            // The payload byte is always 1 on every call, whatever the field held before.
            dummy = 1;

            byte[] Data = new byte[Length];

            // Bytes 2 and 3 stay zero; the reply parsers read their size field from offset 2.
            BitConverter.GetBytes(usCmdId).CopyTo(Data, 0);
            BitConverter.GetBytes(Len).CopyTo(Data, 4);
            BitConverter.GetBytes(axRef).CopyTo(Data, 6);
            Data[8] = dummy;

            return Data;
        }

    }
}
