/*
 * Builds the EVC_RESET_COM_DIAGNOSTIC request: a 9-byte packet whose header holds the command ID,
 * payload length and axis reference, followed by one filler byte.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ResetComDiagnosticArgsIN : SwapInParam
    {
        private byte dummy;

        public override UInt16 CommandID
        {
            get { return ((ushort)certainIDs.EVC_RESET_COM_DIAGNOSTIC); }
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

            // dummy is never assigned, so the single payload byte at index 8 is always zero.
            data[8] = dummy;

            return data;

        }
    }
}
