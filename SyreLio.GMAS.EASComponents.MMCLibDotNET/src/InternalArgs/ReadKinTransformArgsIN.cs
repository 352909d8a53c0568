namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;

    /// <summary>
    /// Implementation of Input arguments for MC_ReadKinTransform function.
    /// </summary>
    internal class ReadKinTransformArgsIN : SwapInParam
    {
        /// <summary>
        /// holds the enable/disable
        /// </summary>
        private byte btEnable;
        /// <summary>
        /// Holds the command ID. Do not confuse with the service ID.
        /// </summary>
        public override ushort CommandID
        {
            get
            {
                // Command code for the kinematic transform read.
                return 0x2113;
            }
        }
        /// <summary>
        /// Returns the length of the whole command including the command head.
        /// </summary>
        public Int16 Length
        {
            get
            {
                // Total request size: head plus a one-byte payload, so 9 bytes.
                return (Int16)(8 + LengthWithoutHead);
            }
        }
        /// <summary>
        /// Input arguments without the default commandHead.
        /// </summary>
        public Int16 LengthWithoutHead
        {
            get
            {
                return (Int16)1;
            }
        }

        /// <summary>
        /// enable/disable
        /// </summary>
        public byte Enable
        {
            get
            {
                return btEnable;
            }
            set
            {
                btEnable = value;
            }
        }    
  

        /// <summary>
        /// Default constructor.
        /// </summary>
        public ReadKinTransformArgsIN()
            : base()
        {
            // Enable defaults to 1, so a fresh instance sends an enabled request.
            Enable = 1;
        }
        
        /// <summary>
        /// Prepare a byte array with the data to send to the MMC function.
        /// </summary>
        /// <returns>byte array containing the data.</returns>
        public override byte[] DataOut()
        {
            ushort comID = swap(CommandID);
            Int16 LengthWOHead = swap(LengthWithoutHead);
            ushort usRef = swap(AxisReference);
            // Bytes 2..3 of the head stay zero; only the code, payload size and axis reference are
            // filled.
            byte[] buff = new byte[Length];
            BitConverter.GetBytes(comID).CopyTo(buff, 0);
            BitConverter.GetBytes(LengthWOHead).CopyTo(buff, 4);
            BitConverter.GetBytes(usRef).CopyTo(buff, 6);
            // The single payload byte follows the 8-byte head.
            buff[8] = Enable;
            return buff;
        }
    }
}
