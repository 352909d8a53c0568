namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Bulkread preset of 6 values for all the params that uses
    /// the same user units.
    /// </summary>
    public class NC_BULKREAD_PRESET_1
    {
        /// <summary> Actual position register. </summary>
        public int aPos;

        /// <summary> Actual velocity register </summary>
        public int aVel;

        /// <summary> Internal Torque value </summary>
        public int aTorque;

        /// <summary> Axis status bitmap </summary>
        public uint ulAxisStatus;

        /// <summary> Signal Status register </summary>
        public uint uiInputs;

        /// <summary> Current Operation mode </summary>
        public OPM402 eOpMode;

        /// <summary> Get the size of the preset in user space bytes. </summary>
        public static int DataSize
        {
            // Six fields, one value each; the literal must be kept in step by hand if fields are
            // added or removed.
            get { return 6; }
        }
    }
}
