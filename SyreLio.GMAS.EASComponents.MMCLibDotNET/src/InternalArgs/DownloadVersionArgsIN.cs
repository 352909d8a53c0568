/*
 * Serializes command 4157 as a 12-byte message carrying the value set through CheckSum, swapped,
 * at offset 8. No axis reference is written, so bytes 6-7 stay zero.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class DownloadVersionArgsIN : SwapInParam
    {
        private uint ulCRC;

        public override ushort CommandID => 4157;
        
        public short Length => 12;

        public uint CheckSum
        {
            set
            {
                this.ulCRC = value;
            }
        }

        public override byte[] DataOut()
        {
            ushort num1 = this.swap(this.CommandID);
            short num2 = this.swap((short)((int)this.Length - 8));
            // CheckSum is write-only; if it is never set, the field's default of zero is sent.
            uint num3 = this.swap(this.ulCRC);
            byte[] numArray = new byte[(int)this.Length];
            BitConverter.GetBytes(num1).CopyTo((Array)numArray, 0);
            BitConverter.GetBytes(num2).CopyTo((Array)numArray, 4);
            int startIndex = 8;
            BitConverter.GetBytes(num3).CopyTo((Array)numArray, startIndex);
            return numArray;
        }
    }
}
