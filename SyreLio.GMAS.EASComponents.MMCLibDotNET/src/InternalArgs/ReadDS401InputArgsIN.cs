namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    /// <summary>
    /// Implementation of Input arguments for MC_ReadDS401Input function.
    /// </summary>
    internal class ReadDS401InputArgsIN : SwapInParam
    {
        /// <summary>
        /// Holds the command ID. Do not confuse with the service ID.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                // Fixed command code placed in the first two bytes of the request.
                return 0x207B;
            }
        }

        /// <summary>
        /// Holds the input parameter Length corresponding to the function MC_ReadDS401Input.
        /// </summary>
        public Int16 Length
        {
            get
            {
                // Total request size: 8-byte head plus one payload byte, so the head announces a
                // payload of 9 - 8 = 1.
                return 9;
            }   
        }

        /// <summary>
        /// Only payload byte of the request; DataOut always sets it to 1 before sending.
        /// </summary>
        private byte dummy;

        #region Public Methods
        /// <summary>
        /// Prepare a byte array with the data to send to the MMC function.
        /// </summary>
        /// <returns>byte array containing the data.</returns>
        public override byte[] DataOut()
        {
            dummy = 1;
            ushort comID = swap(CommandID);
            // The head stores the payload size without the head itself, here 1.
            Int16 LengthWithoutHead = swap((Int16)(Length - 8));

            ushort usRef = swap(AxisReference);
            // Bytes 2..3 of the head are left zero; only the command code, payload size and axis
            // reference are filled.
            byte[] buff = new byte[Length];
            BitConverter.GetBytes(comID).CopyTo(buff, 0);
            BitConverter.GetBytes(LengthWithoutHead).CopyTo(buff, 4);
            BitConverter.GetBytes(usRef).CopyTo(buff, 6);
            // The single payload byte goes right after the 8-byte head.
            buff[8] = dummy;
            return buff;
        }
        #endregion Public Methods
    }
}
