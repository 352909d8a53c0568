/*
 * Parses a delta robot kinematic reference: four doubles, sixteen node records, the axis count and
 * four alignment bytes, 680 bytes in all. The data constructor first runs the parameterless one,
 * so the sixteen node objects exist before FromBytes fills them in place. FromBytes returns the
 * offset just past the record.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_KIN_REF_DELTA
    {
        public double dbArm;
        public double dbForeArm;
        public double dbBaseRadius;
        public double dbEndEffectorRadius;
        public MC_KIN_NODE_DEF[] sNode;
        public int iNumAxes;


        /// <summary>
        /// The node array must hold NC_MAX_AXES_IN_KIN_GROUP allocated nodes, because FromBytes
        /// dereferences every slot.
        /// </summary>
        public MC_KIN_REF_DELTA()
        {
            dbArm=0;
            dbForeArm=0;
            dbBaseRadius=0;
            dbEndEffectorRadius=0;
            sNode = new MC_KIN_NODE_DEF[MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP];
            {
                for (int i = 0; i < MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP; i++)
                {
                    sNode[i] = new MC_KIN_NODE_DEF();
                }
            }           
            iNumAxes = 0; 
        }

        public MC_KIN_REF_DELTA(byte[] data, int offset = 0, bool swap = false) :this()
        {
            FromBytes(data, offset, swap);
        }

        public int FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            var member = System.BitConverter.ToDouble(data, offset);
            dbArm = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dbForeArm = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dbBaseRadius = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dbEndEffectorRadius = swap ? member.Swap() : member;
            offset += 8;
            // Nodes start 32 bytes into the record, after the four doubles, and end at 32 + 16 *
            // 40 = 672.
            for (int i = 0; i < MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP; i++)
            {
                offset = sNode[i].FromBytes(data, offset, swap);
            }
            var member1 = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            iNumAxes = swap ? member1.Swap() : member1;
            offset += 4; //aligment
            return offset;
        }

        private static uint size;

        /// <summary>
        /// Adds the parts in a different order from FromBytes but reaches the same total: 640 + 4 +
        /// 32 + 4 = 680, where the last int stands for the alignment bytes FromBytes skips.
        /// </summary>
        public static uint Size()
        {
            if(size!=0)
                return size;
            size += MC_KIN_NODE_DEF.Size() * MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP;
            size += sizeof(int);
            size += sizeof (double)*4;
            size += sizeof(int);
            return size;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
