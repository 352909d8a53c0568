/*
 * Parses a 24-byte node record made of two doubles followed by two 32-bit values. It advances the
 * offset by each field's width and returns the position just past the record, and Size() reports
 * the same 24 bytes. For every field, the swap flag decides whether the value BitConverter read in
 * host byte order is passed through Swap.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_KIN_NODE_DUAL_HEAD_DEF
    {
        public double dTrCoef;
        public double dTrOffset;
        public NC_TR_FUNC_ID_ENUM iMcsToAcsFuncID;
        public uint hNode;
        
        public MC_KIN_NODE_DUAL_HEAD_DEF()
        {
        }

        /// <summary>
        /// Unlike MC_KIN_NODE_DEF, this constructor does not chain to the parameterless one;
        /// nothing needs allocating because every field is a value.
        /// </summary>
        public MC_KIN_NODE_DUAL_HEAD_DEF(byte[] data, int offset = 0, bool swap = false)
        {
            FromBytes(data, offset, swap);
        }

        public int FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            var member = System.BitConverter.ToDouble(data, offset);
            dTrCoef = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dTrOffset = swap ? member.Swap() : member;
            offset += 8;
            var member1 = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            iMcsToAcsFuncID = (NC_TR_FUNC_ID_ENUM)(swap ? member1.Swap() : member1);
            var member2 = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            hNode = (uint)(swap ? member2.Swap() : member2);
            return offset; // data offset + size of struct 
        }

        private static uint size;

        public static uint Size()
        {
            if (size != 0)
                return size;
            size += sizeof (double)*2;
            size += sizeof (int);
            size += sizeof (uint);
            return size;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
