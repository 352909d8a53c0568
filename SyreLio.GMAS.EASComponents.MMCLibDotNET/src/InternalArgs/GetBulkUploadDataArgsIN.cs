using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetBulkUploadDataArgsIN : SwapInParam
    {
        /// <summary>
        /// starting index to write from.
        /// </summary>
        private uint ulStatrtIndex;
        /// <summary>
        /// last index to write to.
        /// </summary>
        private uint ulEndIndex;
        
        /// <summary>
        /// starting index to write from.
        /// </summary>
        public uint StartIndex
        {
            get { return ulStatrtIndex; }
            set { ulStatrtIndex = value; }
        }
        /// <summary>
        /// last index to write to.
        /// </summary>
        public uint EndIndex
        {
            get { return ulEndIndex; }
            set { ulEndIndex = value; }
        }
        public override ushort CommandID
        {
            get { return 8405; }
        }
        public short Length
        {
            get { return 16; }
        }

        /// <summary>
        /// Layout: command at 0, length at 4, axis at 6, then start and end index as 4-byte swapped
        /// values at 8 and 12, for 16 bytes in total.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort usCmyd = swap(CommandID);
            // The length field carries only the part after the command header, not the whole 16
            // bytes.
            short sLength = swap((short)(Length - g_MIN_SIZE_COMMAND));//set Length field
            ushort usAxis = swap(AxisReference);

            //total bytes sent
            byte[] bytes = new byte[(int)Length];
            //command
            BitConverter.GetBytes(usCmyd).CopyTo(bytes, 0);
            //length
            BitConverter.GetBytes(sLength).CopyTo(bytes, 4);
            //axis
            BitConverter.GetBytes(usAxis).CopyTo(bytes, 6);

            // The parameters begin after the 8-byte header.
            int offSet = 8;//notice! move pointer
            #region InternalArgs Members

            BitConverter.GetBytes(swap(ulStatrtIndex)).CopyTo(bytes, offSet);
            offSet += 4;
            // The end index ends at byte 16, which fills the buffer exactly; a new field would
            // need Length raised.
            BitConverter.GetBytes(swap(ulEndIndex)).CopyTo(bytes, offSet);

            #endregion
            return bytes;  // return data.
        }
    }
}
