namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;

    /// <summary>
    /// Contains the input arguments for MC_ReadGroupParameters.
    /// </summary>
    public class ReadGroupParametersArgs
    {
        /// <summary>
        /// 4 bytes, Parameter number
        /// </summary>
        public uint uiParameterNumber;

        /// <summary>
        /// 4 bytes, One dimension index for array parameters
        /// </summary>
        public int iParameterIndex;

        /// <summary>
        /// 2 bytes
        /// </summary>
        public ushort usAxisRef;

        /// <summary>
        /// 2 bytes
        /// </summary>
        public ushort usPadding;
    }

    /// <summary>
    /// Implementation of Input arguments for the function MC_ReadGroupParameters
    /// </summary>
    internal class ReadGroupParametersArgsIN : SwapInParam
    {
        /// <summary>
        /// Always five entries; DataOut writes all five whatever NumberOfParameters says.
        /// </summary>
        private ReadGroupParametersArgs[] sParameters;
        /// <summary>
        /// Count of entries the controller should use, sent as the last payload byte.
        /// </summary>
        private byte ucNumberOfParameters;

        /// <summary>
        /// Holds the command ID. Do not confuse with the service ID.
        /// </summary>
        public override ushort CommandID
        {
            get
            {

                return 0x10e3;
            }
        }

        /// <summary>
        /// Returns the length of the Input arguments struct.
        /// </summary>
        public Int16 Length
        {
            get
            {
                // 8-byte head + 5 entries of 12 bytes + 1 count byte = 69, rounded to 72; the last
                // 3 bytes stay zero.
                return 72;
            }
        }

        /// <summary>
        /// Returns the Input arguments with the length of the arguments struct.
        /// </summary>
        public ReadGroupParametersArgs[] Parameters
        {
            get
            {
                return sParameters;
            }
            set
            {
                sParameters = value;
            }
        }

        /// <summary>
        /// Returns the Input arguments number of parameters.
        /// </summary>
        public byte NumberOfParameters
        {
            get
            {
                return ucNumberOfParameters;
            }
            set
            {
                ucNumberOfParameters = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ReadGroupParametersArgsIN()
            : base()
        {
            // All five slots are filled so DataOut can serialize every entry without null checks.
            sParameters = new ReadGroupParametersArgs[5];
            for (int i = 0; i < 5; i++)
                sParameters[i] = new ReadGroupParametersArgs();
        }

        /// <summary>
        /// Prepare a byte array with the data to send to the MMC function.
        /// </summary>
        /// <returns>byte array containing the data.</returns>
        public override byte[] DataOut()
        {
            ushort comID = swap(CommandID);
            // The head announces a payload of 72 - 8 = 64 bytes.
            Int16 LengthWithoutHead = swap((Int16)(Length - 8));

            // Bytes 2..3 and 6..7 of the head are left zero for this command.
            byte[] buff = new byte[Length];
            BitConverter.GetBytes(comID).CopyTo(buff, 0);
            BitConverter.GetBytes(LengthWithoutHead).CopyTo(buff, 4);

            int idx = 8;
            // Each entry takes 12 bytes in controller byte order: number, index, axis reference,
            // padding.
            for (int i = 0; i < 5; i++)
            {
                uint param = sParameters[i].uiParameterNumber;
                BitConverter.GetBytes(swap(param)).CopyTo(buff, idx);
                idx += 4;
                BitConverter.GetBytes(swap(sParameters[i].iParameterIndex)).CopyTo(buff, idx);
                idx += 4;
                BitConverter.GetBytes(swap(sParameters[i].usAxisRef)).CopyTo(buff, idx);
                idx += 2;
                BitConverter.GetBytes(swap(sParameters[i].usPadding)).CopyTo(buff, idx);
                idx += 2;
            }
            // After five entries idx is 8 + 60 = 68, where the count byte goes.
            buff[idx] = ucNumberOfParameters;
            return buff;
        }
    }
}
