/*
 * Serializes a position-profile request: header, buffer mode, memory handle and execute flag.
 * Length comes from the marshalled size of the private struct. DataOut writes each field at an
 * explicit offset, passing the two 32-bit values through swap.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class PositionProfileArgsIN : SwapInParam
    {
        private struct PositionProfileArgs
        {
            public MC_BUFFERED_MODE_ENUM eBufferMode;
            public UInt32 hMemHandle;
            public Byte ucExecute;
        }

        private PositionProfileArgs dataStruct;
        

        public override UInt16 CommandID
        {
            get
            {
                //  PositionProfile
                return 8230;
            }
        }

        public Int16 Length
        {
            get
            {
                // The struct marshals as 4 + 4 + 1 bytes padded to 12 under default sequential
                // layout, so Length is 20 and the header length field carries 12.
                return (Int16)(Marshal.SizeOf(dataStruct) + 8); //8 is MsgHeader
            }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get { return dataStruct.eBufferMode; }
            set { dataStruct.eBufferMode = value; }
        }

        public UInt32 MemHandle
        {
            get { return dataStruct.hMemHandle; }
            set { dataStruct.hMemHandle = value; }
        }

        public Byte Execute
        {
            get { return dataStruct.ucExecute; }
            set { dataStruct.ucExecute = value; }
        }



        public PositionProfileArgsIN()
        {
            dataStruct = new PositionProfileArgs();
        }

        public override byte[] DataOut()
        {
            UInt16 CommandID = swap(this.CommandID);
            Int16 Length = swap((Int16)(this.Length - 8));
            UInt16 AxisReference = swap(this.AxisReference);
            Byte[] ret = new Byte[this.Length];
            BitConverter.GetBytes(CommandID).CopyTo(ret, 0);
            BitConverter.GetBytes(Length).CopyTo(ret, 4);
            // Bytes 2–3 of the header are left zero.
            BitConverter.GetBytes(AxisReference).CopyTo(ret, 6);

            Int16 index = 8;
            // Buffer mode goes at 8–11 as a 32-bit value, memory handle at 12–15 and execute at
            // 16; bytes 17–19 are the struct's padding and stay zero.
            BitConverter.GetBytes(swap((Int32)BufferMode)).CopyTo(ret, index);
            index += 4;
            BitConverter.GetBytes(swap(MemHandle)).CopyTo(ret, index);
            index += 4;
            ret[index] = this.Execute;
            return ret;
        }
    }
}
