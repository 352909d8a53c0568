/*
 * Builds the 9-byte request for command 8506. It is the 8-byte header (command ID at offset 0,
 * payload length 1 at offset 4, axis reference at offset 6) followed by the single Dummy byte,
 * which the constructor sets to 0.
 */
using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class VoEInitArgsIN : SwapInParam
    {
        byte _dummy;

        public VoEInitArgsIN()
        {
            Dummy = 0;
        }
        public override UInt16 CommandID
        {
            get { return 8506; }
        }
        public short Length
        {
            get { return (short)(8 + LengthWithoutHead); }
        }
        public short LengthWithoutHead
        {
            get { return 1; }
        }

        public byte Dummy
        {
            get { return _dummy; }
            set { _dummy = value; }
        }

        public override byte[] DataOut()
        {
            byte[] data = new byte[Length];
            Array.Copy(BitConverter.GetBytes(swap(CommandID)), 0, data, 0, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(swap(LengthWithoutHead)), 0, data, 4, sizeof(short));
            Array.Copy(BitConverter.GetBytes(swap(AxisReference)), 0, data, 6, sizeof(ushort));
            // Bytes 2 and 3 of the header remain zero.
            data[8] = Dummy;

            return data;
        }
    }
}
