/*
 * Serializes command 8415 as a 12-byte message: the header, with the axis reference at bytes 6-7,
 * then a four-byte payload holding DWellTime, swapped, at offset 8.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class DWellArgsIN : SwapInParam
    {
        private uint ulDwellTimeMs;

        public uint DWellTime
        {
            get
            {
                return this.ulDwellTimeMs;
            }
            set
            {
                this.ulDwellTimeMs = value;
            }
        }

        public override ushort CommandID => 8415;

        public short Length => 12;

        public override byte[] DataOut()
        {
            ushort num1 = this.swap(this.CommandID);
            // Bytes 4-5 get Length minus the eight-byte header, so 4 here; bytes 2-3 stay zero.
            short num2 = this.swap((short)((int)this.Length - 8));
            ushort num3 = this.swap(this.AxisReference);
            byte[] numArray = new byte[(int)this.Length];
            BitConverter.GetBytes(num1).CopyTo((Array)numArray, 0);
            BitConverter.GetBytes(num2).CopyTo((Array)numArray, 4);
            BitConverter.GetBytes(num3).CopyTo((Array)numArray, 6);
            int startIndex = 8;
            BitConverter.GetBytes(this.swap(this.ulDwellTimeMs)).CopyTo((Array)numArray, startIndex);
            return numArray;
        }
    }
}
