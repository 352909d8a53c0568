/*
 * Builds the 16-byte request for command 8316. It is the 8-byte header, with payload length 8 and
 * the axis reference, followed by llValue written as one swapped 64-bit value at offset 8.
 */
using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteDS401ArgsIN : SwapInParam
    {
        /// <summary>
        /// A public field the caller sets directly; no property wraps it.
        /// </summary>
        public UInt64 llValue;

        public override UInt16 CommandID
        {
            get { return 8316; }
        }
        public Int16 Length
        {
            get { return 16; }
        }
        public override byte[] DataOut()
        {
            // convert to network values when needed
            UInt16 _idTmp = swap(this.CommandID);
            Int16 _lenTmp = swap((Int16)(this.Length - 8));
            UInt16 _axisRefTmp = swap(AxisReference);
            UInt64 _valueTmp = swap(llValue);

            byte[] Bin = new byte[Length];
            Array.Copy(BitConverter.GetBytes(_idTmp), 0, Bin, 0, sizeof(UInt16));
            Array.Copy(BitConverter.GetBytes(_lenTmp), 0, Bin, 4, sizeof(Int16));
            Array.Copy(BitConverter.GetBytes(_axisRefTmp), 0, Bin, 6, sizeof(UInt16));
            Array.Copy(BitConverter.GetBytes(_valueTmp), 0, Bin, 8, sizeof(UInt64));
            return Bin;
        }
    }
}
