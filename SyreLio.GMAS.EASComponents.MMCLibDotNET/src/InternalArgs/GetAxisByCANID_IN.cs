/*
 * Serializes command 4201 as a 9-byte message carrying CanID as the one payload byte at offset 8.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetAxisByCANID_IN : SwapInParam
    {
        private byte canID;
        public override ushort CommandID => 4201;

        public short Length => 9;

        public byte CanID
        {
            get
            {
                return canID;
            }
            set
            {
                canID = value;
            }
        }

        public override byte[] DataOut()
        {
            ushort CmdID = swap(CommandID);
            short len = swap((short)(Length - 8));
            // No axis reference is written here, so bytes 2-3 and 6-7 remain zero; bytes 4-5 hold
            // 1.
            byte[] payload = new byte[Length];

            System.BitConverter.GetBytes(CmdID).CopyTo(payload, 0);
            System.BitConverter.GetBytes(len).CopyTo(payload, 4);
            payload[8] = CanID;
            
            return (payload);
        }
    }
}
