/*
 * Builds a 12-byte request for command 0x20EF that names one PI variable by its 16-bit index and a
 * one-byte direction, after the usual command, length and axis-reference header fields.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetPIVarInfoArgsIN : SwapInParam
    {
        private UInt16 usPIVarIndex;
        /// <summary>
        /// Sent as a single byte, so only the low eight bits of the enum's value reach the wire.
        /// </summary>
        private PIVarDirection ucDirection;

        public UInt16 PIVarIndex
        {
            get { return usPIVarIndex; }
            set { usPIVarIndex = value; }
        }

        public PIVarDirection Direction
        {
            get { return ucDirection; }
            set { ucDirection = value; }
        }

        public override ushort CommandID
        {
            get { return 0x20EF; }
        }

        public short Length
        {
            get { return 12; }
        }

        public override byte[] DataOut()
        {
            ushort tmpCommandID;
            short tmpCommandIDLegnth;
            ushort tmpAxisReference;

            UInt16 tmpPIVarIndex;

            tmpCommandID = swap(CommandID);
            // The length field holds 12 minus headerItemsLength, not the total size.
            tmpCommandIDLegnth = swap((short)(Length - ExecArgs.headerItemsLength));
            tmpAxisReference = swap(AxisReference);

            byte[] retVal = new byte[Length];

            BitConverter.GetBytes(tmpCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(tmpCommandIDLegnth).CopyTo(retVal, 4);
            BitConverter.GetBytes(tmpAxisReference).CopyTo(retVal, 6);

            // The payload starts after the header: PIVarIndex takes two bytes and Direction the
            // next one; any remaining bytes up to 12 stay zero.
            int i = ExecArgs.headerItemsLength;
            tmpPIVarIndex = swap(PIVarIndex);
            BitConverter.GetBytes(tmpPIVarIndex).CopyTo(retVal, i);
            i = i + sizeof(UInt16);

            retVal[i] = (byte)Direction; i = i + sizeof(byte);

            return retVal;
        }
    }
}
