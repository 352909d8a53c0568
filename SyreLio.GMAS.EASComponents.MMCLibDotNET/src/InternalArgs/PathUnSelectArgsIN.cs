/*
 * Serializes a 16-byte path-unselect request: the 8-byte header, a memory handle passed through
 * swap at bytes 8–11, and the execute flag at byte 12, with bytes 13–15 left zero.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class PathUnSelectArgsIN : SwapInParam
    {
        private UInt32 hMemHandle;
        private byte ucExecute;
        public override UInt16 CommandID
        {
            get
            {
                return 8350;
            }
        }

        public Int16 Length
        {
            get
            {
                // Fixed total size; the header's length field carries 16 - 8 = 8.
                return 16;
            }
        }

        public UInt32 MemHandle
        {
            get { return hMemHandle; }
            set { hMemHandle = value; }
        }

        public byte Exec
        {
            get { return ucExecute; }
            set { ucExecute = value; }
        }


        public override byte[] DataOut()
        {

            int readAddr = 8;
            UInt16 CommandID = swap(this.CommandID);
            Int16 Length = swap((Int16)(this.Length - 8));
            UInt16 AxisReference = swap(this.AxisReference);
            UInt32 memhandle = swap(this.MemHandle);
            Byte[] ret = new Byte[this.Length];

            BitConverter.GetBytes(CommandID).CopyTo(ret, 0);
            // Payload length goes at 4–5 and axis reference at 6–7; bytes 2–3 stay zero.
            BitConverter.GetBytes(Length).CopyTo(ret, 4);
            BitConverter.GetBytes(AxisReference).CopyTo(ret, 6);
            BitConverter.GetBytes(memhandle).CopyTo(ret, readAddr);
            readAddr += 4;
            ret[readAddr] = Exec;
            return ret;
        }
    }
}
