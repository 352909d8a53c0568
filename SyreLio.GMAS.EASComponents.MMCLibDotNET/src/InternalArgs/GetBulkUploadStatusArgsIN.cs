/*
 * Builds the 9-byte request for bulk-upload status (command 8404). The command ID goes at offset
 * 0, the length field at 4 and the axis reference at 6, each passed through swap, and one body
 * byte at 8.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetBulkUploadStatusArgsIN : SwapInParam
    {
        private byte dummy;  // 1B

        public override ushort CommandID
        {
            get { return 8404; }
        }
        public short Length
        {
            get { return 9; }
        }

        public override byte[] DataOut()
        {
            ushort ucCmyd = swap(CommandID);
            short sLength = swap((short)(Length - g_MIN_SIZE_COMMAND));//set Length field
            ushort ucAxis = swap(AxisReference);

            //total bytes sent
            byte[] bytes = new byte[(int)Length];
            //command
            BitConverter.GetBytes(ucCmyd).CopyTo(bytes, 0);
            //length
            BitConverter.GetBytes(sLength).CopyTo(bytes, 4);
            //axis
            BitConverter.GetBytes(ucAxis).CopyTo(bytes, 6);

            int offSet = 8;//notice! move pointer
            #region InternalArgs Members

            // dummy is never assigned in this class, so the body byte always goes out as zero.
            bytes[offSet] = dummy;

            #endregion
            return bytes;  // return data.
        }
    }
}
