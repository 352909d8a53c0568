/*
 * Builds the EVC_CONTROL_ERROR_RESET request: a 9-byte packet that carries the Enable byte after
 * the header.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ResetControlArgsIN : SwapInParam
    {
        private byte enable;
        /// <summary>
        /// Write-only; the value stays zero unless it is set.
        /// </summary>
        public byte Enable { set { enable = value; } }

        public override UInt16 CommandID
        {
            get { return ((ushort)certainIDs.EVC_CONTROL_ERROR_RESET); }
        }

        public Int16 Length
        {
            get { return 9; }
        }

        public override byte[] DataOut()
        {
            UInt16 cmdID    = swap(CommandID);
            Int16 length   = swap((short)(Length - ConstSizeForHeadersAndPaddings));

            byte[] data = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(data, 0);
            // No axis reference is written, so bytes 6-7 of the header stay zero.
            BitConverter.GetBytes(length).CopyTo(data, 4);
            
            int ptr = ConstSizeForHeadersAndPaddings;
            data[ptr] = enable;    ptr ++;
            
            return data;	
        }
    }
}
