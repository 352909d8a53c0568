/*
 * Builds the frame for command 0x1102 from the public pVarsArray entries and eConfiguration. The
 * buffer is always sized for 175 entries, however many are supplied. Each entry is written as
 * eight bytes, and the configuration goes in the last four bytes.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ConfigPIBulkreadArgsIN : SwapInParam
    {
        static readonly int NC_MAX_PI_BULK_READ_VARIABLES = 175;
        public PI_BULKREAD_ENTRY[] pVarsArray;
        public NC_BULKREAD_CONFIG_PI_ENUM eConfiguration;

        public override ushort CommandID => 0x1102;

        /// <summary>
        /// The frame is an 8-byte header, plus 175 slots of PI_BULKREAD_ENTRY.Size() bytes, plus a
        /// 4-byte configuration.
        /// </summary>
        public Int16 Length => (short)(8 + PI_BULKREAD_ENTRY.Size() * NC_MAX_PI_BULK_READ_VARIABLES + 4);

        public override byte[] DataOut()
        {
            ushort swapedCommnadId = (ushort)(swap(this.CommandID));
            Int16 length = (Int16)(swap((Int16)(this.Length - 8)));
            byte[] outData = new byte[this.Length];
            BitConverter.GetBytes(swapedCommnadId).CopyTo(outData, 0);
            BitConverter.GetBytes(length).CopyTo(outData, 4);
            int buffAddress = 8;
            // pVarsArray must not be null. Entries are packed eight bytes apart from offset 8, and
            // any bytes not reached before the configuration stay zero.
            foreach (PI_BULKREAD_ENTRY var in pVarsArray)
            {
                BitConverter.GetBytes(swap(var.usIndex)).CopyTo(outData, buffAddress);
                buffAddress += 2;
                BitConverter.GetBytes(swap(var.usAxisRef)).CopyTo(outData, buffAddress);
                buffAddress += 2;
                // eDirection is written unswapped as a two-byte short but advances the offset by
                // only one byte. Its second byte falls into the three padding bytes.
                BitConverter.GetBytes((short)(var.eDirection)).CopyTo(outData, buffAddress);
                buffAddress += 1;
                buffAddress += 3;                                                           // padding
            }

            // Placed at Length − 4 rather than at the running offset, so its position does not
            // depend on the entry count.
            BitConverter.GetBytes(swap((int)eConfiguration)).CopyTo(outData, this.Length - 4);

            return outData;
        }
    }
}
