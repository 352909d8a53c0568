/*
 * Serializes command 4275, which asks for the status of one error table. The message is the header
 * followed by the table number at offset 8. The payload size comes from the marshalled size of the
 * enum's underlying type. The parameterless constructor selects NC_ERROR_TABLE_MAX.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class ErrorTableStatusInArgs : SwapInParam
    {
        
        private NC_ERROR_TABLE_NUMBER etNumber;

        public NC_ERROR_TABLE_NUMBER ETNumber
        {
            set
            {
                this.etNumber = value;
            }

            get
            {
                return this.etNumber;
            }
        }

        public override ushort CommandID => 4275;
        
        public short Length => (short)(8 + this.LengthWithoutHead);
        
        public short LengthWithoutHead => (short)Marshal.SizeOf(Enum.GetUnderlyingType(typeof(NC_ERROR_TABLE_NUMBER)));
        
        public ErrorTableStatusInArgs(NC_ERROR_TABLE_NUMBER tableNumber)
        {
            ETNumber = tableNumber;
        }
       
        public ErrorTableStatusInArgs() : this(NC_ERROR_TABLE_NUMBER.NC_ERROR_TABLE_MAX)
        {
        
        }
        
        public override byte[] DataOut()
        {
            ushort tmp1 = swap(CommandID);
            short temp = swap(LengthWithoutHead);
            // The table number is written as a four-byte uint; bytes 6-7 are not written and stay
            // zero.
            uint temp1 = swap((uint)ETNumber);
            byte[] retArr = new byte[Length];
            BitConverter.GetBytes(tmp1).CopyTo(retArr, 0);
            BitConverter.GetBytes(temp).CopyTo(retArr, 4);
            BitConverter.GetBytes(temp1).CopyTo(retArr,8);
            return retArr;
        }
    }
}
