/*
 * Serializes command 4233 as a 9-byte message whose one payload byte is the dummy field, set to
 * zero by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class EnabeleConfigModeArgsIN : SwapInParam
    {
        private byte dummy;
        
        public override ushort CommandID => 4233;
        
        public short Length => 9;

        public EnabeleConfigModeArgsIN()
        {
            this.dummy = (byte)0;
        }

        public override byte[] DataOut()
        {
            ushort num1 = this.swap(this.CommandID);
            short num2 = this.swap((short)((int)this.Length - 8));
            // Only the command ID and the payload size of 1 are written; header bytes 2-3 and 6-7
            // remain zero.
            byte[] numArray = new byte[(int)this.Length];
            BitConverter.GetBytes(num1).CopyTo((Array)numArray, 0);
            BitConverter.GetBytes(num2).CopyTo((Array)numArray, 4);
            numArray[8] = this.dummy;
            return numArray;
        }
    }
}
