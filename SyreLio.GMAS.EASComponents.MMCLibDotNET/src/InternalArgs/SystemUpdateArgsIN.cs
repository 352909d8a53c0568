namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// A request for a system update, the simplest case (for universal purpose)
    /// </summary>
    internal class SystemUpdateArgsIN : SwapInParam
    {
        #region Constants
        private ushort _burnOptions;

        /// <summary>
        /// 0x1137 = MC_SYSTEM_UPDATE_CMD_ID
        /// </summary>
        public override ushort CommandID
        {
            get { return 0x1137; }
        }

        /// <summary>
        /// Length counted from the message type (byte 4)
        /// </summary>
        public short LengthWithoutHeader
        {
            get { return 2; } //2 bytes for the burn options
        }

        /// <summary>
        /// Length counted from the message start (byte 0)
        /// </summary>
        public short Length
        {
            get { return (short)(LengthWithoutHeader + 8); }
        }

        /// <summary>
        /// Burn options to run when executing command (required for backwards compatibility with older versions of the data base).
        /// </summary>
        public ushort BurnOptions
        {
            get { return _burnOptions; }
            set { _burnOptions = value; }
        }

        #endregion Constants

        #region Initialization

        public SystemUpdateArgsIN(ushort burnOptions)
        {
            BurnOptions = burnOptions;
        }

        #endregion

        #region Serialization/Deserialization
        /// 
        /// This function prepares the packet to send
        /// 
        public override byte[] DataOut()
        {
            ushort w = swap(CommandID);
            short l = swap(LengthWithoutHeader);
            ushort q = swap(BurnOptions);

            byte[] data = new byte[Length];
            System.BitConverter.GetBytes(w).CopyTo(data, 0);
            System.BitConverter.GetBytes(l).CopyTo(data, 4);
            int ind = 8;
            System.BitConverter.GetBytes(q).CopyTo(data, ind);
            
            return data;
        }
        #endregion
    }
}
