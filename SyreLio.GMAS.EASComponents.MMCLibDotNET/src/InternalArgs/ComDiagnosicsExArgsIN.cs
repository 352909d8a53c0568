/*
 * Builds the 9-byte request with command ID 4400 for the referenced axis. The payload size comes
 * from LengthWithoutHeader, which is 1, and Length adds the 8-byte header to it.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class ComDiagnosicsExArgsIN : SwapInParam
    {
        byte dummy;

        public override UInt16 CommandID
        {
            get { return 4400; }
        }

        public Int16 Length
        {
            get { return (Int16)(LengthWithoutHeader + 8); }
        }

        public Int16 LengthWithoutHeader
        {
            get { return 1; }
        }

        public override byte[] DataOut()
        {
            UInt16 cmdID = swap(CommandID);
            Int16 subLength = swap(LengthWithoutHeader);
            UInt16 axisRef = swap(AxisReference);
            // dummy is set to 1 on each call, so the single payload byte at offset 8 is always 1.
            // Header bytes 2 and 3 stay zero.
            dummy = 1;

            byte[] ret = new byte[Length];
            Int32 dataUsed = 0;

            BitConverter.GetBytes(cmdID).CopyTo(ret, dataUsed);
            dataUsed = 4;
            BitConverter.GetBytes(subLength).CopyTo(ret, dataUsed);
            dataUsed = 6;
            BitConverter.GetBytes(axisRef).CopyTo(ret, dataUsed);
            dataUsed = 8;
            ret[dataUsed] = dummy;

            return ret;
        }
    }
}
