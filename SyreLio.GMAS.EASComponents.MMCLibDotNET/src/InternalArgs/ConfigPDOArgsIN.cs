/*
 * Builds an 11-byte frame for command 0x2090 that carries the single bytes PDONum, PDODir and
 * PDOTrig after the header.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ConfigPDOArgsIN : SwapInParam
    {
        public override ushort CommandID => 0x2090;

        /// <summary>
        /// 8 header bytes + 3 payload bytes = 11.
        /// </summary>
        public Int16 Length => (short)(8 + LengthWithoutHeader);

        public Int16 LengthWithoutHeader => 3;

        public byte PDONum { get; set; }
        public byte PDODir { get; set; }
        public byte PDOTrig { get; set; }

        public override byte[] DataOut()
        {
            byte[] outData = new byte[this.Length];
            // The base-class PutHeader receives the 3-byte payload length, and the payload bytes
            // then follow at offsets 8, 9 and 10.
            PutHeader(outData, LengthWithoutHeader);
            int buffAddress = 8;

            outData[buffAddress] = this.PDONum;
            buffAddress++;

            outData[buffAddress] = this.PDODir;
            buffAddress++;

            outData[buffAddress] = this.PDOTrig;

            return outData;
        }
    }
}
