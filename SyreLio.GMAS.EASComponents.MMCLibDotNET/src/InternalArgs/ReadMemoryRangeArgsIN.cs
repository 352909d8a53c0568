namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;

    /// <summary>
    /// Implementation of Input arguments for MC_ReadMemoryRange function.
    /// </summary>
    internal class ReadMemoryRangeArgsIN : SwapInParam
    {
        /// <summary>
        /// Holds the input parameter RegAddr corresponding to the function MC_ReadMemoryRange.
        /// </summary>
        private ushort usRegAddr;
        /// <summary>
        /// Holds the input parameter Length corresponding to the function MC_ReadMemoryRange.
        /// </summary>
        private byte ucLength;

        /// <summary>
        /// Holds the input parameter RegAddr corresponding to the function MC_ReadMemoryRange.
        /// </summary>
        public ushort RegAddr
        {
            get
            {
                return usRegAddr;
            }
            set
            {
                usRegAddr = value;
            }
        }

        /// <summary>
        /// Holds the input parameter Length corresponding to the function MC_ReadMemoryRange.
        /// </summary>
        public byte MemoryLength
        {
            get
            {
                return ucLength;
            }
            set
            {
                ucLength = value;
            }
        }


        /// <summary>
        /// Holds the input parameter Length corresponding to the function MC_ReadMemoryRange.
        /// </summary>
        public Int16 Length
        {
            // 8-byte head + 2-byte address + 1 length byte = 11, rounded to 12; the last byte
            // stays zero.
            get
            {
                return 12;
            }
        }

        /// <summary>
        /// Holds the command ID. Do not confuse with the service ID.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                // Command code for reading a memory range.
                return 0x20EA;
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
            // Address goes out in controller byte order at offset 8; the length byte at 10 needs
            // no swap.
            BitConverter.GetBytes(swap(RegAddr)).CopyTo(buff, j);
            j += 2;
            // A single byte, so one request reads at most 255 bytes.
            buff[j] = MemoryLength;
            return buff;
        }
    }
}
