/*
 * Builds the 10-byte request with command ID 4302, whose payload is a 16-bit axis number.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;

    class ClearFBListArgsIN : SwapInParam
    {
        UInt16 usAxisRef;

        public UInt16 ReferencedAxis
        {
            get { return usAxisRef; }
            set { usAxisRef = value; }
        }

        public override UInt16 CommandID
        {
            get { return 4302; }
        }

        public Int16 Length
        {
            get { return 10; }
        }
        public override byte[] DataOut()
        {
            byte[] ret;

            UInt16 cmdID = swap(CommandID);

            UInt16 subLength = swap((UInt16)(this.Length - 8));

            ret = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(ret, 0);
            BitConverter.GetBytes(subLength).CopyTo(ret, 4);

            // Bytes 6 and 7 of the header stay zero. ReferencedAxis, passed through swap, is
            // written instead as the two payload bytes at offset 8.
            int tmpDataUsed = 8;
            BitConverter.GetBytes(swap(usAxisRef)).CopyTo(ret, tmpDataUsed);

            return ret;
        }
    }
}
