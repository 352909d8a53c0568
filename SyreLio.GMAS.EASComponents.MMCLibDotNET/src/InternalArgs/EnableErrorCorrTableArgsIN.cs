/*
 * Serializes command 4273 as a 12-byte message that selects one error table. The header has zero
 * where an axis reference would go, and the table number follows as a four-byte value at offset 8.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class EnableErrorCorrTableArgsIN : SwapInParam
    {
        private NC_ERROR_TABLE_NUMBER eETNumber;
        
        public override ushort CommandID => 4273;

        public NC_ERROR_TABLE_NUMBER ETNumber
        {
            get
            {
                return this.eETNumber;
            }
            set
            {
                this.eETNumber = value;
            }
        }

        public short Length => 12;

        public override byte[] DataOut()
        {
            ushort num1 = this.swap(this.CommandID);
            short num2 = this.swap((short)((int)this.Length - 8));
            ushort num3 = (ushort)0;
            byte[] numArray = new byte[(int)this.Length];
            BitConverter.GetBytes(num1).CopyTo((Array)numArray, 0);
            BitConverter.GetBytes(num2).CopyTo((Array)numArray, 4);
            BitConverter.GetBytes(num3).CopyTo((Array)numArray, 6);
            int startIndex = 8;
            // The int cast fixes the written width at four bytes, which matches the payload size
            // of 4 written to bytes 4-5.
            BitConverter.GetBytes(this.swap((int)this.ETNumber)).CopyTo((Array)numArray, startIndex);
            return numArray;
        }
    }
}
