/*
 * Parses a three-link kinematic reference: six link and offset doubles, sixteen node records, the
 * axis count and a signed elbow byte in a final four-byte word, 696 bytes in all. The layout is
 * the SCARA one with an extra medium link length after the inner one, which moves every later
 * field by 8 bytes. FromBytes returns the offset just past the record, which equals Size().
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_KIN_REF_THREE_LINK
    {
        public double dInnerLinkLength;
        public double dMediumLinkLength;
        public double dOuterLinkLength;
        public double dShoulderOffset;
        public double dWristOffset;
        public double dWristTheta2OffsetCoef;        
        public MC_KIN_NODE_DEF[] sNode;
        public int iNumAxes;
        public sbyte cElbowSign;
        public byte cPadding1;
        public byte cPadding2;
        public byte cPadding3;

        public MC_KIN_REF_THREE_LINK()
        {
            dInnerLinkLength = 0;
            dMediumLinkLength = 0;
            dOuterLinkLength = 0;
            dShoulderOffset = 0;
            dWristOffset = 0;
            dWristTheta2OffsetCoef = 0;            
            // FromBytes needs all sixteen nodes allocated, because it fills each one in place.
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

        public MC_KIN_REF_THREE_LINK(byte[] data, int offset = 0, bool swap = false):this()
        {
            FromBytes(data, offset, swap);
        }

        public int FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            var member = System.BitConverter.ToDouble(data, offset);
            dInnerLinkLength = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dMediumLinkLength = swap ? member.Swap() : member;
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
            // Nodes span bytes 48 to 688 of the record.
            for (int i = 0; i < MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP; i++)
            {
                offset = sNode[i].FromBytes(data, offset, swap);
            }
            // The axis count is read but not checked against the sixteen node slots.
            var member1 = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            iNumAxes = swap ? member1.Swap() : member1;
            // Only the first byte of the word is used, read as signed, so 0xFE becomes -2.
            cElbowSign = (sbyte)data[offset];
            // Covers the elbow byte and the three padding bytes, leaving cPadding1 to cPadding3 at
            // 0: 692 + 4 = 696.
            offset += 4; //aligment
            return offset;
        }

        private static uint size;

        public static uint Size()
        {
            if (size != 0)
                return size;
            // Worked total: 640 + 4 + 6 * 8 + 4 = 696, where the second int stands for the elbow
            // byte and padding.
            size = MC_KIN_NODE_DEF.Size()* MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP;
            size += sizeof (int);
            size += sizeof (double)*6;
            size += sizeof(int);
            return size;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
