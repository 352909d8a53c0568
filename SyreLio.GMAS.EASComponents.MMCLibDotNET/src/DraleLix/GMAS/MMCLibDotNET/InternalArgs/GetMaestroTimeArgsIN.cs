/*
 * Builds a request for a fixed command ID whose packet is always 40 bytes. Only the header is
 * written, its length field holds 32, and the remaining payload bytes stay zero.
 */
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;
using System;

namespace DraleLix.GMAS.MMCLibDotNET.InternalArgs
{
    class GetMaestroTimeArgsIN : SwapInParam
    {
        public override ushort CommandID
        {
            get { return (ushort)(3377 + 1000); }
        }

        public short Length
        {
            get { return 40; }
        }

        public override byte[] DataOut()
        {
            ushort command_id = swap(CommandID);
            short length = swap((short)(Length - 8));
            ushort axisRef = swap(AxisReference);
            byte[] tempArray = new byte[Length];
            BitConverter.GetBytes(command_id).CopyTo(tempArray, 0);
            BitConverter.GetBytes(length).CopyTo(tempArray, 4);
            BitConverter.GetBytes(axisRef).CopyTo(tempArray, 6);
            return tempArray;
        }
    }

}
