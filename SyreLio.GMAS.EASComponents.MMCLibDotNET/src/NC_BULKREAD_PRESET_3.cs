namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Bulkread preset of 10 values for all the params that uses
    /// the same user units.
    /// </summary>
    public class NC_BULKREAD_PRESET_3
    {
        /// <summary> Actual position register. </summary>
        public int aPos;

        /// <summary> Actual velocity register. </summary>
        public int aVel;

        /// <summary> Internal Torque value </summary>
        public int aTorque;

        /// <summary> Axis status bitmap </summary>
        public uint ulAxisStatus;

        /// <summary> Signal Status register </summary>
        public uint uiInputs;

        /// <summary> Current Operation mode </summary>
        public OPM402 eOpMode;

        /// <summary> Communication error </summary>
        public NC_BULKREAD_VARIABLE_UNION ucCommError;

        /// <summary> Last emergency error code </summary>
        public NC_BULKREAD_VARIABLE_UNION usLastEmcyErrorCode;

        /// <summary> Control word </summary>
        public NC_BULKREAD_VARIABLE_UNION usControlWord;

        /// <summary> Status word </summary>
        public NC_BULKREAD_VARIABLE_UNION usStatusWord;
        /// <summary>Get the size of the preset in user space bytes.</summary>
        public static int DataSize
        {
            // Ten fields, one value each: six registers and four union values. The literal is
            // fixed and must be changed by hand along with the fields.
            get { return 10; }
        }
    }
}
