/*
 * Builds a 12-byte request for command 0x2136 that carries MotionInfo as a 32-bit value after the
 * command, length and axis-reference header fields.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetMotionInfosArgsIN : SwapInParam
    {
        public GetMotionInfosArgsIN(MOTION_INFO_ENUM info)
        {
            MotionInfo = info;
        }

        /// <summary>
        /// Without an argument MotionInfo defaults to MOTION_INFO_DATA.
        /// </summary>
        public GetMotionInfosArgsIN() : this(MOTION_INFO_ENUM.MOTION_INFO_DATA)
        {
        }

        public override ushort CommandID
        {
            get { return 0x2136; }
        }

        public short Length
        {
            // 4 payload bytes + 8 = 12 bytes in total.
            get { return (short)(LengthWithoutHeader + 8); }
        }

        public short LengthWithoutHeader
        {
            get { return 4; }
        }

        public MOTION_INFO_ENUM MotionInfo { get; set; }

        public override byte[] DataOut()
        {
            ushort tmpCommandID = swap(CommandID);
            short tmpCommandIDLegnth = swap(LengthWithoutHeader);
            ushort tmpAxisReference = swap(AxisReference);

            // The enum is widened to 32 bits before swapping, so it always takes four bytes.
            UInt32 tmpMotionInfo = swap((uint)MotionInfo);

            byte[] retVal = new byte[Length];

            BitConverter.GetBytes(tmpCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(tmpCommandIDLegnth).CopyTo(retVal, 4);
            BitConverter.GetBytes(tmpAxisReference).CopyTo(retVal, 6);
            // Command ID at 0, payload length at 4, axis reference at 6, MotionInfo at 8 through
            // 11; bytes 2-3 stay zero.
            BitConverter.GetBytes(tmpMotionInfo).CopyTo(retVal, 8);

            return retVal;
        }
    }
}
