/*
 * Parses one fixed 40-byte kinematic node record from a byte buffer: three doubles, three 32-bit
 * values and four trailing alignment bytes. Composite records call FromBytes on sixteen of these
 * in a row and use the returned offset to chain them. Size() reports the same 40 bytes.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_KIN_NODE_DEF
    {
        public double[] ulTrCoef;
        public NC_TR_FUNC_ID_ENUM iMcsToAcsFuncID;
        public uint hNode;
        public NC_AXIS_IN_GROUP_TYPE_ENUM_EX eType;

        public MC_KIN_NODE_DEF()
        {
            // FromBytes fills this array in place, so it must hold exactly three entries to match
            // the 24 bytes it reads.
            ulTrCoef = new double[3];
        }
        
        public MC_KIN_NODE_DEF(byte[] data, int offset = 0, bool swap = false):this()
        {
            FromBytes(data,offset,swap);
        }

        public int FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            for (int i = 0; i < ulTrCoef.Length;i++ )
            {
                // BitConverter reads in host byte order and throws if fewer than 8 bytes remain at
                // offset.
                var member = System.BitConverter.ToDouble(data, offset);
                ulTrCoef[i] = swap ? member.Swap(): member;
                offset += 8;
            }
            var member1 = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            iMcsToAcsFuncID = (NC_TR_FUNC_ID_ENUM)(swap ? member1.Swap() : member1);
            var member2 = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            // The cast from int to uint is unchecked, so the bit pattern is kept: a stored -1
            // becomes 4294967295.
            hNode = (uint)(swap ? member2.Swap() : member2);
            var member3 = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            eType = (NC_AXIS_IN_GROUP_TYPE_ENUM_EX)(swap ? member3.Swap() : member3);
            offset += 4; //alignment
            return offset;// data offset + struct size
        }

        private static uint size;

        public static uint Size()
        {
            if(size!=0)
                return size;
            size += sizeof (double)*3;
            size += sizeof (int);
            size += sizeof (uint);
            size += sizeof (int);
            size += sizeof (int); //alignment
            return size;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
