namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Information about the PI variables returned by MMCPI_GetInfoByAliasingA
    /// </summary>
    public class NC_PI_INFO_BY_ALIAS
    {
        /// <summary>
        /// variable size in bits
        /// </summary>
        public uint uiBitSize;

        /// <summary>
        /// Offset in the aliased mapped variable
        /// </summary>
        public uint uiBitOffset;

        /// <summary>
        /// CanOpen index
        /// </summary>
        public ushort usCanOpenIndex;
        /// <summary>
        /// Offset of the variable inside _PI_VAR_STRUCT
        /// </summary>
        public ushort usPIVarOffset;

        /// <summary>
        /// CanOpen SubIndex
        /// </summary>
        public byte ucCanOpenSubIndex;

        /// <summary>
        /// API Var Type
        /// </summary>
        public byte ucVarType;

        /// <summary>
        /// 0 read, 1 write, 2 read/write
        /// </summary>
        public byte ucDirection;

        /// <summary>
        /// For alignment
        /// </summary>
        public byte ucPadding;

        /// <summary>
        /// Get the size of this structure in bytes. 
        /// </summary>
        public static int Size()
        {
            // Two uints (8 bytes), four byte fields (4) and two ushorts (4) give 16 bytes; the
            // shift by 1 doubles sizeof(uint).
            return (sizeof(uint) << 1) + 4 * sizeof(byte) + 2 * sizeof(ushort);
        }
    }
}
