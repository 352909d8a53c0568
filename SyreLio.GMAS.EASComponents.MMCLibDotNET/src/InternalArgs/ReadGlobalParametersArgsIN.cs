namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of Input arguments for MC_ReadGlobalParameter function.
    /// </summary>
    internal class ReadGlobalParametersArgsIN : SwapInParam
    {
        #region Fields
        /// <summary>
        /// Marshal.SizeOf of this struct sets the request Length, so field changes alter the wire
        /// size.
        /// </summary>
        private ReadGlobalParametersArgs dataStruct = new ReadGlobalParametersArgs();
        #endregion Fields

        #region Properties
        /// <summary>
        /// Returns the parameter number corresponding to the function MC_ReadGlobalParameter.
        /// </summary>
        public UInt32 ParameterNumber
        {
            get { return dataStruct.ParameterNumber; }
            set { dataStruct.ParameterNumber = value; }
        }

        /// <summary>
        /// Returns the parameter index corresponding to the function MC_ReadGlobalParameter.
        /// </summary>
        public Int32 ParameterArrIndex
        {
            get { return dataStruct.ParameterArrIndex; }
            set { dataStruct.ParameterArrIndex = value; }
        }

        /// <summary>
        /// Holds the input parameter Enable corresponding to the function MC_ReadGlobalParameter.
        /// </summary>
        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }

        /// <summary>
        /// Holds the input parameter Length corresponding to the function MC_ReadGlobalParameter.
        /// </summary>
        public Int16 Length
        {
            get
            {
                // Padded struct size plus the 8-byte head; 4 + 4 + 1 pads to 12, giving a 20-byte
                // request.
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
                // Command code for the numeric global parameter read.
                return 0x102A;
            }
            
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadGlobalParametersArgsIN()
            : base()
        {
            dataStruct = new ReadGlobalParametersArgs();
        }

        /// <summary>
        /// Prepare a byte array with the data to send to the MMC function.
        /// </summary>
        /// <returns>byte array containing the data.</returns>
        public override byte[] DataOut()
        {
            ushort comID = swap(CommandID);
            // Payload size written into the head excludes the head itself.
            Int16 LengthWithoutHead = swap((Int16)(Length - 8));

            // Multi-byte fields go out in controller byte order; Enable is copied as is.
            UInt32 iParameterNumber = swap(ParameterNumber);
            Int32 iParameterArrIndex = swap(ParameterArrIndex);

            // The axis reference slot at bytes 6..7 is left zero for this command.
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
        /// Field order sets both Length and the write order in DataOut.
        /// </summary>
        private struct ReadGlobalParametersArgs
        {
            public UInt32 ParameterNumber;
            public Int32 ParameterArrIndex;
            public byte Enable;
        }   
    }
}
