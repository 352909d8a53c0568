namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Bulkread preset of 14 commonly used values.
    /// </summary>
    public class NC_BULKREAD_PRESET_5
    {
        /// <summary> Actual position register. </summary>
        public int aPos;
        /// <summary> Actual position register. </summary>
        public int aHWPos;
        /// <summary> Actual position following error register. </summary>
        public int iPosFollowingErr;

        /// <summary> Actual velocity register.</summary>
        public int aVel;

        /// <summary> Internal Torque value </summary>
        public int aTorque;

        /// <summary> Axis status bitmap </summary>
        public uint ulAxisStatus;

        /// <summary> Signal Status register</summary>
        public uint uiInputs;

        /// <summary> Current Operation mode </summary>
        public OPM402 eOpMode;

        /// <summary> Status register value as int</summary>
        public uint uiStatusRegister;

        /// <summary> Limit of SW, HW limits and connection with error</summary>
        public uint uiMcsLimitRegister;

        /// <summary> Last emergency error code </summary>
        public NC_BULKREAD_VARIABLE_UNION usLastEmcyErrorCode;

        /// <summary> Control word </summary>
        public NC_BULKREAD_VARIABLE_UNION usControlWord;

        /// <summary> Status word </summary>
        public NC_BULKREAD_VARIABLE_UNION usStatusWord;

        /// <summary> Communication error </summary>
        public NC_BULKREAD_VARIABLE_UNION ucCommError;
        /// <summary>Get the size of the preset in user space bytes.</summary>
        public static int DataSize
        {
            // Fourteen fields, one value each: the same ten as NC_BULKREAD_PRESET_4, aPos through
            // uiMcsLimitRegister, plus four union values. The literal is fixed and must be kept in
            // step with the fields by hand.
            get { return 14; }
        }
    }
}
