namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;

    /// <summary>
    /// Implementation of Input arguments for MC_ReadKinTransformEx function.
    /// </summary>
    internal class ReadKinTransformExArgsIN : SwapInParam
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
                // Command code for the extended kinematic read; the request layout is the same as
                // the plain variant.
                return 0x2129;
            }
        }
        /// <summary>
        /// Returns the length of the whole command including the command head.
        /// </summary>
        public Int16 Length
        {
            get
            {
                // Total request size: head plus one payload byte, so 9 bytes.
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
        public ReadKinTransformExArgsIN()
            : base()
        {
            // Enable defaults to 1.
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
            // Bytes 2..3 of the head stay zero.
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
