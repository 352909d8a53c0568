/*
 * Defines a 1304-byte union slot for kinematic references. Every member overlaps at offset 0, so
 * only the one last assigned holds a meaningful reference.
 */
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    [StructLayout(LayoutKind.Explicit)]
    public class MC_KIN_REF_UNION
    {
        private static uint size;
        [FieldOffset(0)]
        public MC_KIN_REF_DELTA stDelta;
        [FieldOffset(0)]
        public MC_KIN_REF_CARTESIAN stCart;
        [FieldOffset(0)]
        public MC_KIN_REF_SCARA stScara;
        [FieldOffset(0)]
        public MC_KIN_REF_THREE_LINK stThreeLink;
        [FieldOffset(0)]
        public MC_KIN_REF_DUAL_HEAD stDualHead;
        [FieldOffset(0)]
        public MC_KIN_REF_HXPD stHexapod;
        [FieldOffset(0)]
        public byte[] ucMaxSize;

        public MC_KIN_REF_UNION()
        {
            // 1304 - 4 gives a 1300-byte array, four bytes less than Size() reports.
            ucMaxSize = new byte[MC_KIN_REF.UnionMaxSize - 4]; //ucMaxSize - VC#4BYTES
        }

        
        public static uint Size()
        {
            // Computed once; later calls return the cached 1304.
            if( size!=0 )
                return size;
            size = MC_KIN_REF.UnionMaxSize;
            return size;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
