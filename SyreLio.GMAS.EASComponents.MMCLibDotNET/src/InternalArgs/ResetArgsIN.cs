/*
 * Builds the EVC_RESET request: a 9-byte packet made of the command header, with command ID,
 * payload length and axis reference, followed by the Execute flag.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ResetArgsIN : SwapInParam
    {
        public  byte Execute;

        public override UInt16 CommandID
        {
            get { return ((ushort)certainIDs.EVC_RESET); }
        }

        public Int16 Length
        {
            get { return 9; }
        }

        public override byte[] DataOut()
        {
            UInt16 cmdID    = swap(CommandID);
            Int16 length   = swap((short)(Length - ConstSizeForHeadersAndPaddings));
            UInt16 axisRef = swap(AxisReference);

            byte[] data = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisRef).CopyTo(data, 6);

            // Length 9 leaves one payload byte after the 8-byte header, and that byte carries
            // Execute.
            data[8] = Execute;

            return data;
        }
    }
}
