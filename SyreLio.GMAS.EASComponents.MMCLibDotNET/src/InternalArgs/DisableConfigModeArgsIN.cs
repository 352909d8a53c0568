/*
 * Serializes command 4234 as a 9-byte message whose single payload byte is the dummy field, set to
 * zero by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class DisableConfigModeArgsIN : SwapInParam
    {
        private byte dummy;

        public override ushort CommandID => 4234;

        public short Length => 9;

        public DisableConfigModeArgsIN()
        {
            this.dummy = (byte)0;
        }

        public override byte[] DataOut()
        {
            ushort num1 = this.swap(this.CommandID);
            short num2 = this.swap((short)((int)this.Length - 8));
            // No axis reference is written, so bytes 2-3 and 6-7 keep the zeros of the new array;
            // bytes 4-5 hold the payload size of 1.
            byte[] numArray = new byte[(int)this.Length];
            BitConverter.GetBytes(num1).CopyTo((Array)numArray, 0);
            BitConverter.GetBytes(num2).CopyTo((Array)numArray, 4);
            numArray[8] = this.dummy;
            return numArray;
        }
    }
}
