/*
 * Builds the 9-byte frame that asks for the cam status of a slave axis, command 0x20FF. It holds
 * the 8-byte header carrying the slave as AxisReference, then one placeholder byte.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class CamStatusArgsIn : SwapInParam
    {
        /// <summary>
        /// Payload filler. It is zero unless a caller sets Dummy.
        /// </summary>
        Byte _dummy;
        public Byte Dummy
        {
            get { return _dummy; }
            set { _dummy = value; }
        }
        public override ushort CommandID
        {
            get { return 0x20FF; }
        }

        public Int16 Length
        {
            get { return (Int16)(8 + LengthWithoutHead); }
        }

        public Int16 LengthWithoutHead
        {
            get { return 1; }
        }

        public CamStatusArgsIn(UInt16 slave)
        {
            AxisReference = slave;
        }

        public override byte[] DataOut()
        {
            UInt16 command = this.swap(this.CommandID);
            Int16 length = this.swap(this.LengthWithoutHead);
            UInt16 AxisRef = this.swap(this.AxisReference);

            Byte[] outBuffer = new Byte[this.Length];

            // Header fields go to fixed offsets 0, 4 and 6, so bytes 2 and 3 stay zero.
            int index = 0;
            BitConverter.GetBytes(command).CopyTo(outBuffer, index); index = 4;
            BitConverter.GetBytes(length).CopyTo(outBuffer, index); index = 6;
            BitConverter.GetBytes(AxisRef).CopyTo(outBuffer, index); index = 8;

            // The single payload byte sits right after the header, at offset 8.
            outBuffer[index] = this.Dummy;

            return outBuffer;
        }
    }
}
