namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of Input arguments for MC_ReadGlobalBoolParameter function.
    /// </summary>
    internal class ReadGlobalBoolParametersArgsIN : SwapInParam
    {
        #region Fields
        /// <summary>
        /// Marshal.SizeOf of this struct drives Length, so the request size follows the field list.
        /// </summary>
        private ReadGlobalBoolParametersArgs dataStruct = new ReadGlobalBoolParametersArgs();
        #endregion Fields

        #region Properties
        /// <summary>
        /// Returns the parameter number corresponding to the function MC_ReadGlobalBoolParameter.
        /// </summary>
        public UInt32 ParameterNumber
        {
            get { return dataStruct.ParameterNumber; }
            set { dataStruct.ParameterNumber = value; }
        }

        /// <summary>
        /// Returns the parameter index corresponding to the function MC_ReadGlobalBoolParameter.
        /// </summary>
        public Int32 ParameterArrIndex
        {
            get { return dataStruct.ParameterArrIndex; }
            set { dataStruct.ParameterArrIndex = value; }
        }

        /// <summary>
        /// Holds the input parameter Enable corresponding to the function MC_ReadGlobalBoolParameter.
        /// </summary>
        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }

        /// <summary>
        /// Holds the input parameter Length corresponding to the function MC_ReadGlobalBoolParameter.
        /// </summary>
        public Int16 Length
        {
            get 
            {
                // Layout gives 4 + 4 + 1 = 9 bytes rounded by alignment to 12, so the request is
                // 20 bytes; the trailing bytes stay zero.
                return (Int16)(Marshal.SizeOf(dataStruct) + 8);
            }
        }

        /// <summary>
        /// Holds the command ID. Do not confuse with the service ID.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                // Command code for the boolean variant; it differs from the numeric global
                // parameter read only by this value.
                return 0x102B;
            }
            
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadGlobalBoolParametersArgsIN()
        {
            dataStruct = new ReadGlobalBoolParametersArgs();
        }

        /// <summary>
        /// Prepare a byte array with the data to send to the MMC function.
        /// </summary>
        /// <returns>byte array containing the data.</returns>
        public override byte[] DataOut()
        {
            ushort comID = swap(CommandID);
            // The head announces the payload size excluding its own 8 bytes.
            Int16 LengthWithoutHead = swap((Int16)(Length - 8));

            // Multi-byte fields are swapped to controller byte order before copying; Enable is a
            // single byte and needs no swap.
            UInt32 iParameterNumber = swap(ParameterNumber);
            Int32 iParameterArrIndex = swap(ParameterArrIndex);

            // No axis reference is written here; bytes 6..7 of the head stay zero.
            byte[] buff = new byte[Length];
            BitConverter.GetBytes(comID).CopyTo(buff, 0);
            BitConverter.GetBytes(LengthWithoutHead).CopyTo(buff, 4);
            // Payload offsets: parameter number at 8, array index at 12, Enable at 16.
            int j = 8;
            BitConverter.GetBytes(iParameterNumber).CopyTo(buff, j);
            j += 4;
            BitConverter.GetBytes(iParameterArrIndex).CopyTo(buff, j);
            j += 4;
            buff[j] = Enable;
            return buff;
        }
        #endregion

        /// <summary>
        /// Field order sets both the request length and the write order in DataOut.
        /// </summary>
        private struct ReadGlobalBoolParametersArgs
        {
            public UInt32 ParameterNumber;
            public Int32 ParameterArrIndex;
            public byte Enable;
        }   
    }
}
