using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class MC_DUAL_HEAD_SET
    {
        public double dOffsetX2;
        public double dOffsetY2;
        public double dOffsetZ2;
        public double dOffsetW;
        /// <summary>
        /// This initializer is replaced in the constructor, which fills all 16 nodes.
        /// </summary>
        public MC_KIN_NODE_DUAL_HEAD_DEF[] sNode = new MC_KIN_NODE_DUAL_HEAD_DEF[16];
        public PCS_ROTATION_ANGLE_UNITS_ENUM eRotAngleUnits;
        public int[] lSpare = new int[100];
        public int iNumAxes;
        public byte cAutoOffset;
        public byte cSpare1;
        public byte cSpare2;
        public byte cSpare3;

        public MC_DUAL_HEAD_SET()
        {
            sNode = new MC_KIN_NODE_DUAL_HEAD_DEF[16];
            for (int i = 0; i < 16; ++i)
            {
                sNode[i] = new MC_KIN_NODE_DUAL_HEAD_DEF();
            }
        }

        public MC_DUAL_HEAD_SET(byte[] data, int offset = 0, bool swap = false)
            : this()
        {
            FromBytes(data, offset, swap);
        }
        /// <summary>
        /// Reads fields in wire order, steps over the three spare bytes and the spare ints without
        /// reading them, and returns the offset just past the whole struct. When swap is set, each
        /// value's byte order is reversed.
        /// </summary>
        public int FromBytes(byte[] data, int offset = 0, bool swap = false)
        {
            double dVal;
            Int32 iVal;
            uint uiVal;

            dVal = BitConverter.ToDouble(data, offset);
            dOffsetX2 = swap ? InternalArgs.SwappedParam.Swap(dVal) : dVal;
            offset += sizeof(double);

            dVal = BitConverter.ToDouble(data, offset);
            dOffsetY2 = swap ? InternalArgs.SwappedParam.Swap(dVal) : dVal;
            offset += sizeof(double);

            dVal = BitConverter.ToDouble(data, offset);
            dOffsetZ2 = swap ? InternalArgs.SwappedParam.Swap(dVal) : dVal;
            offset += sizeof(double);

            dVal = BitConverter.ToDouble(data, offset);
            dOffsetW = swap ? InternalArgs.SwappedParam.Swap(dVal) : dVal;
            offset += sizeof(double);

            for (int i = 0; i < 16; ++i)
            {
                offset = sNode[i].FromBytes(data, offset, swap);
            }

            uiVal = BitConverter.ToUInt32(data, offset);
            eRotAngleUnits = (PCS_ROTATION_ANGLE_UNITS_ENUM)(swap ? InternalArgs.SwappedParam.Swap(uiVal) : uiVal);
            offset += sizeof(uint);

            iVal = BitConverter.ToInt32(data, offset);
            offset += sizeof(Int32);

            // iNumAxes follows the rotation units even though it is declared later in the class.
            iNumAxes = swap ? InternalArgs.SwappedParam.Swap(iVal) : iVal;

            cAutoOffset = Convert.ToByte(data[offset]);
            offset++;
            offset += sizeof(byte) * 3 + sizeof(int) * 100;

            return offset;
        }

        static private uint size = 0;
        public static uint Size()
        {
            if (size == 0)
            {
                // Cached on first call: 16 nodes, plus 4 + 32 + 4 + 4 + 400, as FromBytes consumes.
                size = MC_KIN_NODE_DUAL_HEAD_DEF.Size() * 16 + //sNode[16];
                4 + //PCS_ROTATION_ANGLE_UNITS_ENUM eRotAngleUnits;
                32 + //double dOffsetX2, dOffsetY2, dOffsetZ2, dOffsetW; 
                sizeof(int) + //int iNumAxes;
                4 + //byte cAutoOffset, cSpare1, cSpare2, cSpare3;
                400; //int[100] lSpare;
            }
            return size;
        }

        public uint SizeOf() { return Size(); }
    }
}
