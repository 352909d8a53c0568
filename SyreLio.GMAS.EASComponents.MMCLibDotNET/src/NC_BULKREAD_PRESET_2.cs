namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Bulkread preset of 9 values for all the params that uses
    /// the same user units.
    /// </summary>
    public class NC_BULKREAD_PRESET_2
    {
        /// <summary> axis parameters </summary>
        public NC_BULKREAD_PRESET_1 stAxisParams;

        /// <summary> no. of loaded large FBs </summary>
        public int iFreeLargeFbsNumber;

        /// <summary> no. of loaded medium FBs </summary>
        public int iFreeMediumFbsNumber;

        /// <summary> no. of loaded small FBs </summary>
        public int iFreeSmallFbsNumber;

        /// <summary>Get the size of the preset in user space bytes.</summary>
        public static int DataSize
        {
            // The six values of stAxisParams plus the three FB counters give 9.
            get { return 9; }
        }

        /// <summary> ctor </summary>
        public NC_BULKREAD_PRESET_2()
        {
            // Created here so stAxisParams is never null on a new instance.
            stAxisParams = new NC_BULKREAD_PRESET_1();
        }
    }
}
