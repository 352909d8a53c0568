/*
 * Builds the nine-byte frame for command 0x2081. The swapped command ID goes at offset 0, the
 * swapped payload length 1 at offset 4, the base-class AxisReference, after swap, at offset 6, and
 * the PDOEventMode byte at offset 8.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ConfigPDO4EventsArgs : SwapInParam
    {
        private byte ucPDOEventMode;
        public byte PDOEventMode { get => this.ucPDOEventMode; set => ucPDOEventMode = value; }
        public override ushort CommandID => 0x2081;
        /// <summary>
        /// Eight header bytes plus the one mode byte.
        /// </summary>
        public Int16 Length => 9;

        public override byte[] DataOut()
        {
            ushort swapedCommnadId = (ushort)(swap(this.CommandID));
            Int16 length = (Int16)(swap((Int16)(this.Length - 8)));
            ushort Ref = this.swap(this.AxisReference);
            byte[] outData = new byte[this.Length];
            BitConverter.GetBytes(swapedCommnadId).CopyTo(outData, 0);
            BitConverter.GetBytes(length).CopyTo(outData, 4);
            BitConverter.GetBytes(Ref).CopyTo(outData, 6);
            outData[8] = this.ucPDOEventMode;

            return outData;
        }
    }
}
