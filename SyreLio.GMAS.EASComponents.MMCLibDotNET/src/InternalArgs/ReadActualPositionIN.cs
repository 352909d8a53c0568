/*
 * Serializes a 9-byte request: the 8-byte header with command ID, payload length 1 and axis
 * reference, followed by the ucEnable byte at offset 8.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadActualPositionIN : SwapInParam
    {
        public override UInt16 CommandID
        {
            get
            {
                return 8238;
            }
        }

        public Int16 Length
        {
            get
            {
                return 9;
            }
        }


        /// <summary>
        /// Copied as is into byte 8; DataOut does not check it for 0 or 1.
        /// </summary>
        public Byte ucEnable;  //0 - Does not update , 1 - update

        public override byte[] DataOut()
        {
            UInt16 CommandID = swap(this.CommandID);
            Int16 Length = swap((Int16)(this.Length - 8));
            UInt16 AxisReference = swap(this.AxisReference);
            Byte[] ret = new Byte[this.Length];
            BitConverter.GetBytes(CommandID).CopyTo(ret, 0);
            BitConverter.GetBytes(Length).CopyTo(ret, 4);
            BitConverter.GetBytes(AxisReference).CopyTo(ret, 6);
            ret[8] = ucEnable;
            return ret;
        }
    }
}
