/*
 * Serializes a 12-byte request carrying only the eConfiguration enum, written as a 32-bit value at
 * bytes 8–11 after the header.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class PerformPIBulkreadArgsIN : SwapInParam
    {
        public NC_BULKREAD_CONFIG_PI_ENUM eConfiguration;
        public override UInt16 CommandID
        {
            get
            {
                return 4355;
            }
        }

        public Int16 Length
        {
            get
            {
                return 12;
            }
        }

        public override byte[] DataOut()
        {
            UInt16 CommandID = swap(this.CommandID);
            Int16 Length = swap((Int16)(this.Length - 8));

            Byte[] ret = new Byte[this.Length];
            BitConverter.GetBytes(CommandID).CopyTo(ret, 0);
            BitConverter.GetBytes(Length).CopyTo(ret, 4);
            // No axis reference is written, so bytes 2–3 and 6–7 remain zero; the header length
            // field carries 4.
            BitConverter.GetBytes(swap((Int32)eConfiguration)).CopyTo(ret, 8);
            return ret;
        }


    }
}
