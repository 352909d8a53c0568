/*
 * Builds the 20-byte request with command code 4150 that carries three 32-bit values, From, To and
 * Index. DataOut writes the command code and a payload length of 12 into the header, then the
 * three swapped values one after another from offset 8.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: UploadDataArgsIN
    // -----------------------------------------------------------------------
    internal class UploadDataArgsIN : SwapInParam
    {
        uint uiFrom;
        uint uiTo;
        uint uiBufIdx;


        public uint From { get { return this.uiFrom; } set { this.uiFrom = value; } }
	    public uint To { get { return this.uiTo; } set { this.uiTo = value; } }
        public uint Index { get { return this.uiBufIdx; } set { this.uiBufIdx = value; } }

        public override ushort CommandID {get { return 4150; }}
        /// <summary>
        /// Total size 20: an 8-byte header plus three 4-byte values, so the header length field
        /// becomes 20 - 8 = 12.
        /// </summary>
        public short Length { get { return 20; } }
        public override byte[] DataOut()
        {
            /*
            typedef struct SFileIdxStruct
            {
                UINT32	uiFrom;
                UINT32	uiTo;
                UINT32	uiBufIdx;
            } SFileIdx;
             **/


            ushort commandID = swap(CommandID);
            short length = swap((short)(Length - 8));

            uint from = swap(From);
            uint to = swap(To);
            uint index = swap(Index);


            // The array starts zero-filled; header bytes 2-3 and 6-7 are never written here, so
            // they go out as zero.
            byte[] data = new byte[this.Length];

            BitConverter.GetBytes(commandID).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            int offset = 8;

            BitConverter.GetBytes(from).CopyTo(data, offset);   //8
            offset += 4;
            BitConverter.GetBytes(to).CopyTo(data, offset);   //8 + 4 = 12
            offset += 4;
            BitConverter.GetBytes(index).CopyTo(data, offset);   //8 + 4 + 4 = 16

            return data;
        }
    }
}
