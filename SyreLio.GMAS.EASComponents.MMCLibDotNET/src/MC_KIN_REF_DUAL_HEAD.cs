/*
 * Parses the dual-head kinematic reference: four offset doubles, sixteen node records, the
 * rotation angle units, the axis count and an auto-offset flag. A spare area follows, which is
 * stepped over but not read. The spare fields cSpare1 to cSpare3 and lSpare are allocated but keep
 * their defaults after parsing. The returned offset and Size() both come to 1084, so further reads
 * can continue from the returned offset.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_KIN_REF_DUAL_HEAD
    {
        public double dOffsetX2;
        public double dOffsetY2;
        public double dOffsetZ2;
        public double dOffsetW;
        public MC_KIN_NODE_DEF[] sNode;        
        public PCS_ROTATION_ANGLE_UNITS_ENUM eRotAngleUnits;
        public int iNumAxes;
        public byte cAutoOffset;
        public byte cSpare1;
        public byte cSpare2;
        public byte cSpare3;
        public int[] lSpare;


        public MC_KIN_REF_DUAL_HEAD()
        {
            // All sixteen nodes are created here, because FromBytes calls FromBytes on each
            // existing slot instead of allocating new ones.
            sNode = new MC_KIN_NODE_DEF[MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP];
            {
                for (int i = 0; i < MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP; i++)
                {
                    sNode[i] = new MC_KIN_NODE_DEF();
                }
            }
            // Sized to the 100 spare ints the layout reserves; FromBytes skips their bytes without
            // copying them into this array.
            lSpare = new int[100];
        }

        public MC_KIN_REF_DUAL_HEAD(byte[] data, int offset = 0, bool swap = false):this()
        {
            FromBytes(data, offset, swap);
        }

        /// <summary>
        /// Reads 32 + 640 + 4 + 4 + 1 = 681 bytes, then steps over the spare bytes and spare ints
        /// without reading them, and returns the offset just past the whole struct.
        /// </summary>
        public int FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            var member = System.BitConverter.ToDouble(data, offset);
            dOffsetX2 = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dOffsetY2 = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dOffsetZ2 = swap ? member.Swap() : member;
            offset += 8;
            member = System.BitConverter.ToDouble(data, offset);
            dOffsetW = swap ? member.Swap() : member;
            offset += 8;
            for (int i = 0; i < MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP; i++)
            {
                offset = sNode[i].FromBytes(data, offset, swap);
            }
            // Read as unsigned, then cast through int to the enum, so the enum receives the same
            // 32-bit pattern either way.
            var member1 = System.BitConverter.ToUInt32(data, offset);
            eRotAngleUnits = (PCS_ROTATION_ANGLE_UNITS_ENUM)(int)(swap ? member1.Swap() : member1);
            offset += 4;
            var member2 = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            iNumAxes = swap ? member2.Swap() : member2;
            // A single byte has no byte order, so swap does not apply here.
            cAutoOffset = System.Convert.ToByte(data[offset]);
            offset += 1;
            // Skips the 3 spare bytes plus 400 bytes of spare ints: 681 + 3 + 400 = 1084.
            offset += sizeof(byte) * 3 + sizeof(int) * 100;
            return offset;// data offset + size of struct
        }

        private static uint size;

        /// <summary>
        /// Cached after the first call. Example: 640 + 4 + 32 + 4 + 4 + 4*100 = 1084. This counts the
        /// four byte fields and the spare area as 100 four-byte values, as FromBytes consumes.
        /// </summary>
        public static uint Size()
        {
            if (size > 0)
                return size;
            size = MC_KIN_NODE_DEF.Size()* MC_KIN_REF_CARTESIAN.NC_MAX_AXES_IN_KIN_GROUP;
            size += sizeof(uint);
            size += sizeof (double)*4;
            size += sizeof(int);
            size += sizeof(byte) * 4;
            size += sizeof(int) * 100;
            return size;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
