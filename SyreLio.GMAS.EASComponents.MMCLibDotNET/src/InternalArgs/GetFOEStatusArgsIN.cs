/*
 * Builds the 9-byte FOE status request (command 4295): command ID at 0 and length field at 4, both
 * through swap, and one body byte at 8.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetFOEStatusArgsIN : SwapInParam
    {
        private byte dummy;

        public override ushort CommandID
        {
            get { return 4295; }
        }

        public short Length
        {
            get { return (9); }
        }

        public override byte[] DataOut()
        {
            ushort ucCmyd = swap(CommandID);
            short sLength = swap((short)(Length - g_MIN_SIZE_COMMAND));

            byte[] bytes = new byte[Length];
            BitConverter.GetBytes(ucCmyd).CopyTo(bytes, 0);
            BitConverter.GetBytes(sLength).CopyTo(bytes, 4);

            int offSet = 8;
            // dummy is never assigned, so this byte is always zero; no axis reference is written.
            bytes[offSet] = dummy;

            return bytes;  // return data.
        }
    }
}
