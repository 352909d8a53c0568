/*
 * Holds one parsed kinematic reference, chosen by kinType. FromBytes switches on that type and
 * builds only the matching MC_KIN_REF_* object from the buffer, leaving the other properties as
 * they were. It returns a success flag rather than an offset, so the number of bytes consumed has
 * to come from the chosen type's Size().
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_KIN_REF
    {
        /// <summary>
        /// Byte size of the union area used by MC_KIN_REF_UNION; it is larger than the biggest
        /// member here, MC_KIN_REF_DUAL_HEAD at 1084 bytes.
        /// </summary>
        public const int UnionMaxSize = 1304;

        public MC_KIN_REF_DELTA stDelta { get; set; }
        public MC_KIN_REF_CARTESIAN stCart { get; set; }
        public MC_KIN_REF_SCARA stScara { get; set; }
        public MC_KIN_REF_THREE_LINK stThreeLink { get; set; }
        public MC_KIN_REF_DUAL_HEAD stDualHead { get; set; }
        public MC_KIN_REF_HXPD stHexapod { get; set; }
        public NC_KIN_TYPE kinType { get; set; }

        public MC_KIN_REF(NC_KIN_TYPE type)
        {
            kinType = type;
        }

        /// <summary>
        /// NC_LAST_KIN_TYPE has no case of its own in FromBytes, so set kinType or use the overload
        /// that takes a type before parsing.
        /// </summary>
        public MC_KIN_REF()
            : this(NC_KIN_TYPE.NC_LAST_KIN_TYPE)
        {

        }
        
        public bool FromBytes(NC_KIN_TYPE type, byte[] data, int offset = 0, bool swap = false)
        {
            kinType = type;
            return FromBytes(data,offset,swap);
        }

        public bool FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            switch (kinType)
            {
                case NC_KIN_TYPE.NC_CARTESIAN_TYPE:
                    stCart = new MC_KIN_REF_CARTESIAN(data, offset, swap);
                    break;
                case NC_KIN_TYPE.NC_DELTA_ROBOT_TYPE:
                    stDelta = new MC_KIN_REF_DELTA(data, offset, swap);
                    break;
                case NC_KIN_TYPE.NC_SCARA_ROBOT_TYPE:
                    stScara = new MC_KIN_REF_SCARA(data, offset, swap);
                    break;
                case NC_KIN_TYPE.NC_THREE_LINK_ROBOT_TYPE:
                    stThreeLink = new MC_KIN_REF_THREE_LINK(data, offset, swap);
                    break;
                case NC_KIN_TYPE.NC_DUAL_HEAD_ROBOT_TYPE:
                    stDualHead = new MC_KIN_REF_DUAL_HEAD(data, offset, swap);
                    break;
                case NC_KIN_TYPE.NC_HXPD_ROBOT_TYPE:
                    stHexapod = new MC_KIN_REF_HXPD(data, offset, swap);
                    break;
                // No kinematics: nothing is read and true is returned.
                case NC_KIN_TYPE.NC_NONE_TYPE:
                    break;
                default:
                    return false;
            }


            return true;
        }

    }
}
