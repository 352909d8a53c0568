using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetCyclesCounterArgsIN : SwapInParam
    {
        /// <summary>
        /// Always zero; it only pads the request to a one-byte body.
        /// </summary>
        private byte dummy;  // 1B

        public override ushort CommandID
        {
            get { return 4318; }
        }
        public short Length
        {
            get { return 9; }
        }

        /// <summary>
        /// Only command and length are written; bytes 2-3 and 6-7 stay zero, so no axis reference
        /// is sent.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort ucCmyd = swap(CommandID);
            short sLength = swap((short)(Length - g_MIN_SIZE_COMMAND));//set Length field
            //total bytes sent
            byte[] bytes = new byte[(int)Length];
            //command
            BitConverter.GetBytes(ucCmyd).CopyTo(bytes, 0);
            //length
            BitConverter.GetBytes(sLength).CopyTo(bytes, 4);

            int offSet = 8;//notice! move pointer

            bytes[offSet] = dummy;

            return bytes;  // return data.
        }
    }
}
