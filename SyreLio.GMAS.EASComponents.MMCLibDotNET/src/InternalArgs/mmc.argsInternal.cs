/*
 * Declares fixed-layout value types whose FieldOffset attributes pin every field so they map
 * byte-for-byte onto native structures, plus a byte-order enum. GroupParametersArgs packs a
 * double, two ints and an axis reference into 24 bytes. BulkReadUnion overlays a preset selector
 * on the first of 32 consecutive 32-bit slots.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// dbValue fills bytes 0 to 7 and the two ints sit at 8 and 12. usAxisRef is at 16, and three
    /// padding ushorts fill 18 to 23, so the struct spans 24 bytes, a multiple of the double's
    /// 8-byte size; moving any offset changes what the native side reads.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct GroupParametersArgs
    {
        [FieldOffset(0)]
        public double dbValue;
        [FieldOffset(8)]
        public int iParameterNumber;
        [FieldOffset(12)]
        public int iParameterIndex;
        [FieldOffset(16)]
        public ushort usAxisRef;
        [FieldOffset(18)]
        public ushort usPadding1;
        [FieldOffset(20)]
        public ushort usPadding2;
        [FieldOffset(22)]
        public ushort usPadding3;
    }

    [StructLayout(LayoutKind.Explicit)]
	public struct BulkReadUnion
	{       
        /// <summary>
        /// Shares offset 0 with ulBulkReadParameters0, so writing the preset overwrites that slot
        /// and writing the slot overwrites the preset.
        /// </summary>
        [FieldOffset(0)]
        public NC_BULKREAD_PRESET_ENUM eBulkReadPreset;         /* BULK_READ_TYPE_PRESET */

		[FieldOffset(0)]
        public UInt32 ulBulkReadParameters0;                    /* Reserved, set to 0x00 */
		/* Values used by interpolation data reference for multiple axes            */
        /* List of variables to read during cycle. 1 Dword per variable	*/
		/* Variables are specified by their VAR_IDS value. Last value SHOULD be	*/
		/* 0xFFFFFFFF or 0x0000FFFF in order to specifiy end of list. End-BulkRead	*/
		/* CommandID may also be issued. All unused reading slots sent as		*/
		/* INVALID_VAR_ID (0xFFFF)									                */
        [FieldOffset(4)]
        public UInt32 ulBulkReadParameters1;
        [FieldOffset(8)]
        public UInt32 ulBulkReadParameters2;
        [FieldOffset(12)]
        public UInt32 ulBulkReadParameters3;
        [FieldOffset(16)]
        public UInt32 ulBulkReadParameters4;
        [FieldOffset(20)]
        public UInt32 ulBulkReadParameters5;
        [FieldOffset(24)]
        public UInt32 ulBulkReadParameters6;
        [FieldOffset(28)]
        public UInt32 ulBulkReadParameters7;
        [FieldOffset(32)]
        public UInt32 ulBulkReadParameters8;
        [FieldOffset(36)]
        public UInt32 ulBulkReadParameters9;
        [FieldOffset(40)]
        public UInt32 ulBulkReadParameters10;
        [FieldOffset(44)]
        public UInt32 ulBulkReadParameters11;
        [FieldOffset(48)]
        public UInt32 ulBulkReadParameters12;
        [FieldOffset(52)]
        public UInt32 ulBulkReadParameters13;
        [FieldOffset(56)]
        public UInt32 ulBulkReadParameters14;
        [FieldOffset(60)]
        public UInt32 ulBulkReadParameters15;
        [FieldOffset(64)]
        public UInt32 ulBulkReadParameters16;
        [FieldOffset(68)]
        public UInt32 ulBulkReadParameters17;
        [FieldOffset(72)]
        public UInt32 ulBulkReadParameters18;
        [FieldOffset(76)]
        public UInt32 ulBulkReadParameters19;
        [FieldOffset(80)]
        public UInt32 ulBulkReadParameters20;
        [FieldOffset(84)]
        public UInt32 ulBulkReadParameters21;
        [FieldOffset(88)]
        public UInt32 ulBulkReadParameters22;
        [FieldOffset(92)]
        public UInt32 ulBulkReadParameters23;
        [FieldOffset(96)]
        public UInt32 ulBulkReadParameters24;
        [FieldOffset(100)]
        public UInt32 ulBulkReadParameters25;
        [FieldOffset(104)]
        public UInt32 ulBulkReadParameters26;
        [FieldOffset(108)]
        public UInt32 ulBulkReadParameters27;
        [FieldOffset(112)]
        public UInt32 ulBulkReadParameters28;
        [FieldOffset(116)]
        public UInt32 ulBulkReadParameters29;
        [FieldOffset(120)]
        public UInt32 ulBulkReadParameters30;
        /// <summary>
        /// Slot n sits at n × 4, for example ulBulkReadParameters10 at 40, so this last slot at 124
        /// makes the union 128 bytes long.
        /// </summary>
        [FieldOffset(124)]
        public UInt32 ulBulkReadParameters31;
	} // BULK_READ_UNION;

    /// <summary>
    /// Implicitly LittleEndian 0, BigEndian 1 and Unknown 2, the value for neither byte order.
    /// </summary>
    public enum Endianness
    {
        LittleEndian,
        BigEndian,
        Unknown
    }

}
