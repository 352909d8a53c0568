namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Bulkread preset of 10 values for all the params that uses
    /// the same user units.
    /// </summary>
    public class NC_BULKREAD_PRESET_4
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

        /// <summary> Signal Status register </summary>
        public uint uiInputs;

        /// <summary> Current Operation mode </summary>
        public OPM402 eOpMode;

        /// <summary> Status register value as int</summary>
        public uint uiStatusRegister;

        /// <summary> Limit of software, hardware limits and connection with error </summary>
        public uint uiMcsLimitRegister;

        /// <summary>Get the size of the preset in user space bytes.</summary>
        public static int DataSize
        {
            // Ten fields, one value each, from aPos through uiMcsLimitRegister. The literal does
            // not follow field changes, so adding or removing a field needs this updated too.
            get { return 10; }
        }
    }
}
