/*
 * Builds the 12-byte request that carries command code 0x10B0 and a single error-correction table
 * number. DataOut writes an 8-byte header with payload length 4 and a zero axis reference, then
 * the table number as a 4-byte int.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: UnLoadErrorCorrTableArgsIN
    // -----------------------------------------------------------------------
    internal class UnLoadErrorCorrTableArgsIN : SwapInParam
    {
        NC_ERROR_TABLE_NUMBER eETNumber;

        public override ushort CommandID
        {
            get { return 0x10B0; }
        }
        public NC_ERROR_TABLE_NUMBER ETNumber
        {
            get { return this.eETNumber; }
            set { this.eETNumber = value; }
        }
        /// <summary>
        /// Total message size; the payload length in the header is derived from it as 12 - 8 = 4.
        /// </summary>
        public short Length
        {
            get { return 12; }
        }
        public override byte[] DataOut()
        {
            /*
            struct SUnLoadErrCorrTableIn
            {
                SMsgHeader   Header;
                uint32       dwErrCorrTableNumber;
            };
             **/
            ushort commandID = swap(CommandID);
            short length = swap((short)(Length - 8));
            // Always zero for this command, so no swap is applied.
            ushort axisreference = 0;


            byte[] data = new byte[this.Length];

            BitConverter.GetBytes(commandID).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisreference).CopyTo(data, 6);
            int offset = 8;

            // The enum is cast to int and fills bytes 8-11, the last four of the message.
            BitConverter.GetBytes(swap((int)this.ETNumber)).CopyTo(data, offset);

            return data;

        }
    }
}
