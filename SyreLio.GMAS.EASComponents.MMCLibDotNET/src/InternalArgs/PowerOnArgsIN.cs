/*
 * Serializes a power-on request: header, buffer mode, three enable flags and an execute flag. The
 * private struct fixes the size through Marshal.SizeOf, and DataOut writes each field at a fixed
 * offset. Only the buffer mode, a 32-bit value, goes through swap.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class PowerOnArgsIN : SwapInParam
    {
        private struct PowerOnArgs
        {
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public Byte Enable;
            public Byte EnablePositive;
            public Byte EnableNegative;
            public byte Execute;
        }

        private PowerOnArgs dataStruct;

        public override UInt16 CommandID
        {
            get
            {
                return 8227;
            }
        }

        public Int16 Length
        {
            get
            {
                // A 4-byte enum plus four single bytes marshals to 8, so Length is 16 and the
                // header length field carries 8.
                return (Int16)(Marshal.SizeOf(dataStruct) + 8); //8 is MsgHeader
            }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode { get { return dataStruct.BufferMode; } set { dataStruct.BufferMode = value; } }

        public Byte Enable { get { return dataStruct.Enable; } set { dataStruct.Enable = value; } }

        public Byte EnablePositive { get { return dataStruct.EnablePositive; } set { dataStruct.EnablePositive = value; } }

        public Byte EnableNegative { get { return dataStruct.EnableNegative; } set { dataStruct.EnableNegative = value; } }
        
        public Byte Execute { get { return dataStruct.Execute; } set { dataStruct.Execute = value; } }


        public PowerOnArgsIN()
        {
            dataStruct = new PowerOnArgs();
        }

        public override byte[] DataOut()
        {
            UInt16 CommandID = swap(this.CommandID);
            Int16 Length = swap((Int16)(this.Length - 8));
            UInt16 AxisReference = swap(this.AxisReference);
            // Converted to UInt32 so it is written as exactly four bytes at offset 8.
            UInt32 BufferMode = swap((UInt32)this.BufferMode);
            Byte[] ret = new Byte[this.Length];
            BitConverter.GetBytes(CommandID).CopyTo(ret, 0);
            BitConverter.GetBytes(Length).CopyTo(ret, 4);
            BitConverter.GetBytes(AxisReference).CopyTo(ret, 6);
            BitConverter.GetBytes(BufferMode).CopyTo(ret, 8);
            // The four flag bytes fill offsets 12–15 in struct order, ending exactly at the end of
            // the 16-byte buffer. Adding a field to the struct grows Length, but the new field
            // would stay zero unless an offset is added here.
            ret[12] = Enable;
            ret[13] = EnablePositive;
            ret[14] = EnableNegative;
            ret[15] = Execute;

            return ret;
        }
    }
}
