/*
 * Serializes command 8291 as a 9-byte message: the header, with the axis reference at bytes 6-7,
 * then one payload byte at offset 8.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class EnableMotionEndEventArgsIN : SwapInParam
    {
        private byte dummy;
        
        public override ushort CommandID => 8291;
        
        public short Length => 9;

        public override byte[] DataOut()
        {
            ushort num1 = this.swap(this.CommandID);
            short num2 = this.swap((short)((int)this.Length - 8));
            ushort num3 = this.swap(this.AxisReference);
            this.dummy = (byte)1;
            byte[] numArray = new byte[(int)this.Length];
            BitConverter.GetBytes(num1).CopyTo((Array)numArray, 0);
            BitConverter.GetBytes(num2).CopyTo((Array)numArray, 4);
            BitConverter.GetBytes(num3).CopyTo((Array)numArray, 6);
            // The literal 1 is written; the dummy field assigned above is not read.
            numArray[8] = (byte)1;
            return numArray;
        }
    }
}
