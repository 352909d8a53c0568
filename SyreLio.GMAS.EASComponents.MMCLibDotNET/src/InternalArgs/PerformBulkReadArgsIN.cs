/*
 * Serializes a 12-byte bulk-read request whose only payload is the configuration enum, written as
 * a 32-bit value at bytes 8–11 after the header.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class PerformBulkReadArgsIN : SwapInParam
    {
        private NC_BULKREAD_CONFIG_ENUM eConfiguration;
        public override UInt16 CommandID
        {
            get
            {
                return 4298;
            }
        }

        public Int16 Length
        {
            get
            {
                // 8-byte header plus 4 bytes of configuration; the length field carries 4.
                return 12;
            }
        }

        /// <summary>
        /// Bulk read Configuration
        /// </summary>
        public NC_BULKREAD_CONFIG_ENUM Configuration
        {
            get { return eConfiguration; }
            set { eConfiguration = value; }
        }


        public override byte[] DataOut()
        {
            UInt16 CommandID = swap(this.CommandID);
            Int16 Length = swap((Int16)(this.Length - 8));

            Byte[] ret = new Byte[this.Length];
            BitConverter.GetBytes(CommandID).CopyTo(ret, 0);
            // No axis reference is written here, so bytes 2–3 and 6–7 stay zero.
            BitConverter.GetBytes(Length).CopyTo(ret, 4);
            Int16 readAddr = 8;
            // The enum is converted to a 4-byte unsigned value before swap, so it always fills
            // bytes 8–11.
            BitConverter.GetBytes(swap((UInt32)(int)Configuration)).CopyTo(ret, readAddr);
            return ret;
        }
    }
}
