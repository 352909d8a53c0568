/*
 * Builds the 12-byte request for this command: a header with the command ID, a payload length of 4
 * and the inherited AxisReference at offset 6, followed by the swapped Dummy value as the only
 * payload.
 */
using System;
using System.Collections.Generic;
using System.Text;




namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class KillRepetitiveArgsIN : SwapInParam
    {
        private uint dummy;
        public uint Dummy
        {
            get { return dummy; }
            set { dummy = value; }
        }

        public override ushort CommandID
        {
            get { return 0x20f1; }
        }

        public short Length
        {
            get { return 12; }
        }
        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            short length = swap((short)(Length - 8));
            ushort AxisRef = swap(AxisReference);

            byte[] dataBuffer = new byte[Length];

            System.BitConverter.GetBytes(cmdID).CopyTo(dataBuffer, 0);
            System.BitConverter.GetBytes(length).CopyTo(dataBuffer, 4);
            System.BitConverter.GetBytes(AxisRef).CopyTo(dataBuffer, 6);
            // The four-byte value fills offsets 8 to 11, exactly to the end of the 12-byte buffer.
            System.BitConverter.GetBytes(swap(dummy)).CopyTo(dataBuffer, 8);

            return dataBuffer;
        }     
    }
}
