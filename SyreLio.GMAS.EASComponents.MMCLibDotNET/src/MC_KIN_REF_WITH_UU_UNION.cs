/*
 * Union of the kinematic reference types with all fields at offset 0, whose size is fixed at 1288
 * bytes rather than taken from MC_KIN_REF.UnionMaxSize.
 */
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    [StructLayout(LayoutKind.Explicit)]
    public class MC_KIN_REF_WITH_UU_UNION
    {       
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

        public MC_KIN_REF_WITH_UU_UNION()
        {
            // The buffer length equals Size(), 1288 bytes; Size() returns the constant each time,
            // with no caching.
            ucMaxSize = new byte[MC_KIN_REF_WITH_UU_UNION.Size()];
        }

        public static uint Size()
        {
            return 1288;
        }

        public uint SizeOf()
        {
            return Size();
        }
    }
}
