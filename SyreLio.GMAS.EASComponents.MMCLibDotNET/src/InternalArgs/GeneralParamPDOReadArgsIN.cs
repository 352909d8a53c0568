/*
 * Serializes command 8372 as a 9-byte message: the header, with the axis reference at bytes 6-7,
 * then Param as the single payload byte at offset 8.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GeneralParamPDOReadArgsIN : SwapInParam
    {
        private byte _param;
        public override ushort CommandID => 8372;
        
        public short Length => 9;

        public byte Param
        {
            get
            {
                return _param;
            }
            set
            {
                _param = value;
            }
        }

        public override byte[] DataOut()
        {
            ushort CmdID = swap(CommandID);
            // Bytes 4-5 get the payload size, 9 - 8 = 1; bytes 2-3 stay zero.
            short len = swap((short)(Length - 8));
            ushort refID = this.swap(this.AxisReference);

            byte[] payload = new byte[Length];

            System.BitConverter.GetBytes(CmdID).CopyTo(payload, 0);
            System.BitConverter.GetBytes(len).CopyTo(payload, 4);
            System.BitConverter.GetBytes(refID).CopyTo(payload, 6);
            payload[8] = _param;

            return (payload);
        }
    }
}
