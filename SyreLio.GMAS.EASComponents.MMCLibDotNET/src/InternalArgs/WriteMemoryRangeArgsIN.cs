/*
 * Builds the request that writes a short block of bytes at a register address: header, 2-byte
 * address, 1-byte length and the data bytes, in a fixed 20-byte buffer.
 */
using System;
using DraleLix.GMAS.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class WriteMemoryRangeArgsIN : SwapInParam
    {
        private ushort usRegAddr;
        private byte ucLength;
        private byte[] pData;

        public byte[] Data
        {
            get { return pData; }
            set { pData = value; }
        }

        public ushort RegAddr
        {
            get { return usRegAddr; }
            set { usRegAddr = value; }
        }

        public byte MemoryLength
        {
            get { return ucLength; }
            set { ucLength = value; }
        }

        public short Length
        {
            // 20 bytes: the 12-byte body holds the address at 8 and 9, the length byte at 10 and
            // the data from 11, so Data may hold at most nine bytes or CopyTo throws.
            get { return 8 + 4 + 8; }
        }

        public override ushort CommandID
        {
            get { return (ushort)ClientCmds.HCTL_CC_NC_CMD_WRITE_MEMORY_RANGE; }
        }

        public WriteMemoryRangeArgsIN()
        {
            this.pData = new byte[8];
        }

        public override byte[] DataOut()
        {
            ushort cmdId = swap(this.CommandID);
            short length = swap((short)(Length - 8));
            ushort axisRef = swap(AxisReference);

            byte[] data = new byte[Length];

            BitConverter.GetBytes(cmdId).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisRef).CopyTo(data, 6);

            int temp = 8;
            BitConverter.GetBytes(this.swap(this.RegAddr)).CopyTo(data, temp);
            temp += 2;

            // MemoryLength is sent as set and is not derived from the length of Data.
            data[temp] = this.MemoryLength;
            temp += 1;

            pData.CopyTo(data, temp);

            return data;
        }
    }
}
