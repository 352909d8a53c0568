/*
 * Parses a 648-byte Cartesian kinematic reference: sixteen 40-byte node records, then the axis
 * count and four alignment bytes. All sixteen nodes are read whatever iNumAxes holds, and each
 * node's FromBytes returns the offset where the next one starts.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_KIN_REF_CARTESIAN
    {
        /// <summary>
        /// The other kinematic reference types also use this as their node array length and loop
        /// bound.
        /// </summary>
        public const int NC_MAX_AXES_IN_KIN_GROUP = 16;
        public MC_KIN_NODE_DEF[] sNode;
        public int iNumAxes;

        public MC_KIN_REF_CARTESIAN()
        {
            sNode = new MC_KIN_NODE_DEF[NC_MAX_AXES_IN_KIN_GROUP];
            {
                for (int i = 0; i < NC_MAX_AXES_IN_KIN_GROUP; i++)
                {
                    sNode[i] = new MC_KIN_NODE_DEF();
                }    
            }            
            iNumAxes = 0; 
        }

        public MC_KIN_REF_CARTESIAN(byte[] data, int offset = 0, bool swap = false) :this()
        {
            FromBytes(data,offset,swap);
        }

        public int FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            
            for (int i = 0; i < NC_MAX_AXES_IN_KIN_GROUP; i++)
            {
                offset = sNode[i].FromBytes(data,offset,swap);
            }
            var member = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            iNumAxes = swap ? member.Swap() : member;
            // Skipping these four bytes keeps the returned offset equal to Size(): 640 + 4 + 4 =
            // 648.
            offset += 4;//aligment
            return offset;
        }

        private static uint size;

        public static uint Size()
        {
            if(size!=0)
                return size;
            size += MC_KIN_NODE_DEF.Size()* NC_MAX_AXES_IN_KIN_GROUP;
            size += sizeof (int);
            size += sizeof(int);//aligment
            return size;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
