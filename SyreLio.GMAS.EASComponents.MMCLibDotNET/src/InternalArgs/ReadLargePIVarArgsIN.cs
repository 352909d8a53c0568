namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;

    /// <summary>
    /// Implementation of Input arguments for MC_ReadLargePIVar function.
    /// </summary>
    internal class ReadLargePIVarArgsIN : SwapInParam
    {
        /// <summary>
        /// parameter index
        /// </summary>
        private ushort usIndex;
        /// <summary>
        /// PI direction
        /// </summary>
        private PIVarDirection ucDirection;

        /// <summary>
        /// Holds the input parameter index corresponding to the function MC_ReadLargePIVar.
        /// </summary>
        public ushort Index
        {
            get
            {
                return usIndex;
            }
            set
            {
                usIndex = value;
            }
        }

        /// <summary>
        /// Holds the input parameter direction corresponding to the function MC_ReadLargePIVar.
        /// </summary>
        public PIVarDirection Direction
        {
            get
            {
                return ucDirection;
            }
            set
            {
                ucDirection = value;
            }
        }


        /// <summary>
        /// Holds the command ID. Do not confuse with the service ID.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                // Command code for reading a large process-image variable.
                return 0x20ED;
            }
        }
        /// <summary>
        /// Returns the length of the whole command including the command head.
        /// </summary>
        public Int16 Length
        {
            get
            {
                // 8-byte head + 2-byte index + 1 direction byte = 11, rounded to 12; the last byte
                // stays zero.
                return 12;
            }
        }

        /// <summary>
        /// Prepare a byte array with the data to send to the MMC function.
        /// </summary>
        /// <returns>byte array containing the data.</returns>
        public override byte[] DataOut()
        {
            ushort comID = swap(CommandID);
            // The head announces a payload of 12 - 8 = 4 bytes.
            Int16 LengthWithoutHead = swap((Int16)(Length - 8));
            ushort usRef = swap(AxisReference);
            byte[] buff = new byte[Length];
            BitConverter.GetBytes(comID).CopyTo(buff, 0);
            BitConverter.GetBytes(LengthWithoutHead).CopyTo(buff, 4);
            BitConverter.GetBytes(usRef).CopyTo(buff, 6);
            int j = 8;
            // Index goes out in controller byte order at offset 8.
            BitConverter.GetBytes(swap(usIndex)).CopyTo(buff, j);
            j += 2;
            // Direction is sent as a single byte at offset 10, so its values must fit in a byte.
            buff[j] = (byte)Direction;
            return buff;
        }
    }
}
