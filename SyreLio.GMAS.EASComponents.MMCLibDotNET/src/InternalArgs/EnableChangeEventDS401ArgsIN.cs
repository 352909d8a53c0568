/*
 * Serializes command 8313 as a 9-byte message: the header, with the axis reference at bytes 6-7,
 * then a payload byte. DataOut sets that byte to 1 each time before copying it to offset 8.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class EnableChangeEventDS401ArgsIN : SwapInParam
    {
        private byte dummy;

        public override ushort CommandID => 8313;
        
        public short Length => 9;

        public override byte[] DataOut()
        {
            this.dummy = (byte)1;
            ushort num1 = this.swap(this.CommandID);
            // Bytes 4-5 carry the payload size, 9 - 8 = 1.
            short num2 = this.swap((short)((int)this.Length - 8));
            ushort num3 = this.swap(this.AxisReference);
            byte[] numArray = new byte[(int)this.Length];
            BitConverter.GetBytes(num1).CopyTo((Array)numArray, 0);
            BitConverter.GetBytes(num2).CopyTo((Array)numArray, 4);
            BitConverter.GetBytes(num3).CopyTo((Array)numArray, 6);
            numArray[8] = this.dummy;
            return numArray;
        }
    }
}
