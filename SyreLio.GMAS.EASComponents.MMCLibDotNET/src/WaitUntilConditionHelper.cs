/*
 * Tests, through bit masks, which kinds of target a parameter supports: an integer of module flags
 * is checked for individual bits.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public static class WaitUntilConditionHelper
    {

        #region Conditional module(masks)

        /// <summary>
        /// Each member is a distinct bit, so a mask can combine several; for example, 0x6 means
        /// axis plus group.
        /// </summary>
        public enum MMC_PRM_MASK
        {
            MMC_PRM_NONE = 0,
            MMC_PRM_GLBL = 0x1,
            MMC_PRM_AXIS = 0x2,
            MMC_PRM_GROUP = 0x4,
            MMC_PRM_IO_EXT_BOARD = 0x8,
            MMC_PRM_SLAVE = 0x10
        }

        public static bool IsSupportedByAxis(int prm)
        {
            // True only when the axis bit is set, whatever other bits are present. For 0x6, both
            // this and IsSupportedByGroup return true, while IsSupportedByIOBoard returns false.
            return ((prm & (int)MMC_PRM_MASK.MMC_PRM_AXIS) == (int)MMC_PRM_MASK.MMC_PRM_AXIS);
        }

        public static bool IsSupportedByGroup(int prm)
        {
            return ((prm & (int)MMC_PRM_MASK.MMC_PRM_GROUP) == (int)MMC_PRM_MASK.MMC_PRM_GROUP);
        }

        public static bool IsSupportedByIOBoard(int prm)
        {
            return ((prm & (int)MMC_PRM_MASK.MMC_PRM_IO_EXT_BOARD) == (int)MMC_PRM_MASK.MMC_PRM_IO_EXT_BOARD);
        }

        public static bool IsSupportedBySlave(int prm)
        {
            // 0x10 is the highest flag, so a prm of 0x1F passes every one of these checks.
            return ((prm & (int)MMC_PRM_MASK.MMC_PRM_SLAVE) == (int)MMC_PRM_MASK.MMC_PRM_SLAVE);
        }

        #endregion
    }
}
