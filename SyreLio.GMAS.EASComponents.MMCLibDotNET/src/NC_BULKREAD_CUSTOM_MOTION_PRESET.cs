namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Bulkread preset of 9 values for all the params that uses
    /// the same user units.
    /// </summary>
    public class NC_BULKREAD_CUSTOM_MOTION_PRESET
    {
        /// <summary> Actual position register. </summary>
        public double aPos;

        /// <summary> Actual velocity register </summary>
        public double aVel;

        /// <summary> Internal Torque value </summary>
        public int aTorque;

        /// <summary> Axis status bitmap </summary>
        public uint ulAxisStatus;

        /// <summary> Signal Status register. ForASCII bulk only</summary>
        public uint uiInputs;

        /// <summary> Current Operation mode </summary>
        public OPM402 eOpMode;

        /// <summary> The status register. Stand alone status register</summary>
        public uint uiStatusRegister;

        /// <summary> Last emergency error code </summary>
        public NC_BULKREAD_VARIABLE_UNION usLastEmcyErrorCode;

        /// <summary> Communication error </summary>
        public NC_BULKREAD_VARIABLE_UNION ucCommError;

        /// <summary> Get the size of the preset without User Units in user space bytes. </summary>
        public static int DataSizeWithoutUserUnits
        {
            // Equals the nine fields of this class. These sizes are fixed literals and do not
            // follow changes to the fields.
            get { return 9; }
        }

        /// <summary> Get the size of the preset with User Units in user space bytes. </summary>
        public static int DataSizeWithUserUnits
        {
            // Two more than the count without user units; it must match what the controller
            // returns for this preset.
            get { return 11; }
        }

        /// <summary> Get the size of the preset with User Units, motion values only. </summary>
        public static int DataSizeWithUserUnitsOnlyMotion
        {
            // Smaller than the nine-value count because it covers the motion values only.
            get { return 8; }
        }
    }
}
