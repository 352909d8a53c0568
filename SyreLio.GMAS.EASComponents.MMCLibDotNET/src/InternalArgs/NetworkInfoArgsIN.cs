/*
 * Builds a nine-byte command frame with one payload byte for the mmc_lib interface. The header
 * carries the command id, size and inherited AxisReference.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary> A private structure with args. See "MMCLib.h" for more info.</summary>
    internal class NetworkInfoArgsIN : SwapInParam
    {
        /// <summary>
        /// The single payload byte, which defaults to zero when it is not set.
        /// </summary>
        public byte dummy;

        public override UInt16 CommandID { get { return 4181; } }
        /// <summary>
        /// Header 8 plus the one payload byte, so the size field is 1.
        /// </summary>
        public Int16 Length { get { return 9; } }

        public override byte[] DataOut()
        {
            //Transfer to mmc_lib interface.
            UInt16 cmdId = swap(CommandID);

            Int16 cmdSize = swap((Int16)(Length - 8));

            UInt16 ar = swap(AxisReference);

            byte[] res = new byte[Length];
            BitConverter.GetBytes(cmdId).CopyTo(res, 0);
            BitConverter.GetBytes(cmdSize).CopyTo(res, 4);
            BitConverter.GetBytes(ar).CopyTo(res, 6);
            // The only payload byte, placed right after the header. Bytes 2 and 3 stay zero.
            res[8] = dummy;
            return res;
        }
    }//NetworkInfoArgsIN
}
