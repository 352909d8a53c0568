namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of Input arguments for MC_ReadParameter function.
    /// </summary>
    internal class ReadParametrArgsIN : SwapInParam
    {
        /// <summary>
        /// Holds the command ID. Do not confuse with the service ID.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                // Command code for the per-axis parameter read.
                return 0x202A;
            }
        }
        /// <summary>
        /// Returns the length of the whole command including the command head.
        /// </summary>
        public Int16 Length
        {
            get
            {
                // 4 + 4 + 1 pads to 12, so the request is 20 bytes; the trailing bytes stay zero.
                return (Int16)(Marshal.SizeOf(dataStruct) + 8);
            }
        }
        
        /// <summary>
        /// Returns the parameter number corresponding to the function MC_ReadParameter.
        /// </summary>
        public uint ParameterNumber
        {
            get { return dataStruct.ParameterNumber;}
            set { dataStruct.ParameterNumber = value; }
        }

        /// <summary>
        /// Returns the parameter index corresponding to the function MC_ReadParameter.
        /// </summary>
        public int ParameterArrIndex
        {
            get { return dataStruct.ParameterArrIndex; }
            set { dataStruct.ParameterArrIndex = value; }
        }

        /// <summary>
        /// Holds the input parameter Enable corresponding to the function MC_ReadParameter.
        /// </summary>
        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }

        /// <summary>
        /// Field order sets the request Length; DataOut writes the fields at fixed offsets, so both
        /// must stay in step.
        /// </summary>
        private ReadParametrArgs dataStruct = new ReadParametrArgs();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ReadParametrArgsIN()
            : base()
        {
            dataStruct = new ReadParametrArgs();
        }
        
        /// <summary>
        /// Prepare a byte array with the data to send to the MMC function.
        /// </summary>
        /// <returns>byte array containing the data.</returns>
        public override byte[] DataOut()
        {
            ushort comID = swap(CommandID);
            Int16 LengthWithoutHead = swap((Int16)(Length - 8));
            ushort usRef = swap(AxisReference);
            uint iParameterNumber = swap(ParameterNumber);
            int iParameterArrIndex = swap(ParameterArrIndex);
            // Bytes 2..3 of the head stay zero.
            byte[] buff = new byte[Length];
            BitConverter.GetBytes(comID).CopyTo(buff, 0);
            BitConverter.GetBytes(LengthWithoutHead).CopyTo(buff, 4);
            BitConverter.GetBytes(usRef).CopyTo(buff, 6);
            // Payload offsets: parameter number at 8, array index at 12, Enable at 16.
            BitConverter.GetBytes(iParameterNumber).CopyTo(buff, 8);
            BitConverter.GetBytes(iParameterArrIndex).CopyTo(buff, 12);
            buff[16] = Enable;
            return buff;
        }

        /// <summary>
        /// Only its size is used for the wire; DataOut writes at fixed offsets rather than from
        /// this layout.
        /// </summary>
        private struct ReadParametrArgs
        {
            public uint ParameterNumber;
            public int ParameterArrIndex;
            public byte Enable;
        }
    }
}
