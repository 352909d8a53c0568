/*
 * Parses a SCARA kinematic reference: five link and offset doubles, sixteen node records, the axis
 * count and a signed elbow byte packed into a final four-byte word, 688 bytes in all. FromBytes
 * advances the offset field by field and returns the position just past the record, which matches
 * Size().
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_KIN_REF_SCARA
    {
        public double dInnerLinkLength;
        public double dOuterLinkLength;
        public double dShoulderOffset;
        public double dWristOffset;
        public double dWristTheta2OffsetCoef;        
        public MC_KIN_NODE_DEF[] sNode;
        public int iNumAxes;
        /// <summary>
        /// Stored in the first byte of the last four-byte word; the padding fields make up the rest
        /// of that word.
        /// </summary>
        public sbyte cElbowSign;
        public byte cPadding1;
        public byte cPadding2;
        public byte cPadding3;

        public MC_KIN_REF_SCARA()
        {
            dInnerLinkLength = 0;
            dOuterLinkLength = 0;
            dShoulderOffset = 0;
            dWristOffset = 0;
            dWristTheta2OffsetCoef = 0;            
            sNode = new MC_KIN_NODE_DEF[MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP];
            {
                for (int i = 0; i < MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP; i++)
                {
                    sNode[i] = new MC_KIN_NODE_DEF();
                }
            }
            iNumAxes = 0;
            cElbowSign = 0;
        }

        public MC_KIN_REF_SCARA(byte[] data, int offset = 0, bool swap = false):this()
        {
            FromBytes(data, offset, swap);
        }

        public int FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            var member = System.BitConverter.ToDouble(data, offset);
            dInnerLinkLength = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dOuterLinkLength = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dShoulderOffset = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dWristOffset = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dWristTheta2OffsetCoef = swap ? member.Swap() : member;
            offset += 8;            
            // Nodes begin at byte 40, after the five doubles, and end at 40 + 640 = 680.
            for (int i = 0; i < MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP; i++)
            {
                offset = sNode[i].FromBytes(data, offset, swap);
            }
            var member1 = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            iNumAxes = swap ? member1.Swap() : member1;
            // The byte is reinterpreted as signed, so 0xFF gives -1 and 0x01 gives 1; a single
            // byte needs no swap.
            cElbowSign = (sbyte)data[offset];
            // Advances past the elbow byte and the three padding bytes, which are never read, so
            // cPadding1 to cPadding3 stay 0.
            offset += 4;
            return offset;// data offset + size of struct
        }

        private static uint size;

        /// <summary>
        /// Counts the elbow byte and the padding together as one int: 640 + 4 + 40 + 4 = 688.
        /// </summary>
        public static uint Size()
        {
            if(size!=0)
                return size;
            size = MC_KIN_NODE_DEF.Size()*MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP;
            size += sizeof (int);
            size += sizeof (double)*5;      
            size += sizeof(int);
            return size;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
