/*
 * Builds the 9-byte request for this command: a header with the command ID at 0 and a payload
 * length of 1 at 4, followed by one byte from the dummy field, which nothing in the class assigns.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class LoadParamsArgsIN : SwapInParam
    {
        byte dummy;

        public override ushort CommandID
        {
            get { return 0x10BF; }
        }

        public short Length
        {
            get
            {
                    return sizeof(byte) + sizeof(ushort) + sizeof(ushort) + sizeof(short) + sizeof(ushort);
            }
        }
        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            short length = swap((short)(Length - 8));
            byte[] dataOut = new byte[Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(dataOut, 0);
            System.BitConverter.GetBytes(length).CopyTo(dataOut, 4);
            
            // Only offsets 0-1, 4-5 and 8 are written; header bytes 2-3 and 6-7 stay zero.
            dataOut[8] = dummy;

            return dataOut;
        }
    }
}
