namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Bulkread preset of 3 status values.
    /// </summary>
    public class NC_BULKREAD_CUSTOM_Status_PRESET
    {
        /// <summary> Axis status bitmap </summary>
        public uint ulAxisStatus;

        /// <summary> Current Operation mode </summary>
        public OPM402 eOpMode;

        /// <summary> The status register. Stand alone status register</summary>
        public uint uiStatusRegister;

        /// <summary> Get the size of the preset in user space bytes. </summary>
        public static int DataSize
        {
            // Matches the three fields of this class; it is a fixed literal and must be changed by
            // hand with them.
            get { return 3; }
        }
    }
}
