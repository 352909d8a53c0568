/*
 * Builds the 9-byte frame that ends cam motion of a slave axis, command 0x20FE. It holds the
 * 8-byte header with the slave in AxisReference, then the single Execute byte.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class CamOutArgsIn : SwapInParam
    {
        Byte _execute;
        public Byte Execute
        {
            get { return _execute; }
            set { _execute = value; }
        }
        public override ushort CommandID
        {
            get { return 0x20FE; }
        }

        public Int16 Length
        {
            get { return (Int16)(8 + LengthWithoutHead); }
        }

        public Int16 LengthWithoutHead
        {
            // The payload is the single Execute byte, so Length is 8 + 1 = 9.
            get { return 1; }
        }

        public CamOutArgsIn(UInt16 slave, Byte execute)
        {
            AxisReference = slave;
            Execute = execute;
        }

        public override byte[] DataOut()
        {
            UInt16 command = this.swap(this.CommandID);
            Int16 length = this.swap(this.LengthWithoutHead);
            UInt16 AxisRef = this.swap(this.AxisReference);

            Byte[] outBuffer = new Byte[this.Length];

            // Header fields go to fixed offsets 0, 4 and 6, and bytes 2 and 3 stay zero. Execute
            // lands at offset 8 without swapping.
            int index = 0;
            BitConverter.GetBytes(command).CopyTo(outBuffer, index); index = 4;
            BitConverter.GetBytes(length).CopyTo(outBuffer, index); index = 6;
            BitConverter.GetBytes(AxisRef).CopyTo(outBuffer, index); index = 8;

            outBuffer[index] = this.Execute;

            return outBuffer;
        }
    }
}
