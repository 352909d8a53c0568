/*
 * Serializes command 8373 as a 24-byte message: the header, with the axis reference at bytes 6-7,
 * then the swapped 64-bit Value at offsets 8-15 and Param at offset 16.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GeneralParamPDOWriteArgsIN : SwapInParam
    {
        private UInt64 _val;
        private byte _param;

        public override ushort CommandID => 8373;
        
        public short Length => 24;

        public UInt64 Value
        {
            get
            {
                return _val;
            }
            set
            {
                _val = value;
            }
        }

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
            // The payload size written to bytes 4-5 is 24 - 8 = 16.
            short len = swap((short)(Length - 8));
            ushort refID = this.swap(this.AxisReference);
            UInt64 _retval = swap(this.Value);
            byte[] payload = new byte[Length];

            System.BitConverter.GetBytes(CmdID).CopyTo(payload, 0);
            System.BitConverter.GetBytes(len).CopyTo(payload, 4);
            System.BitConverter.GetBytes(refID).CopyTo(payload, 6);
            
            int i = 8;
            System.BitConverter.GetBytes(_retval).CopyTo(payload, i);
            i += 8;
            // Only one byte follows Value, so offsets 17-23 keep the array's initial zeros.
            payload[i] = _param;
           
            return (payload);
        }
    }
}
