/*
 * Builds the 9-byte GetGMASInfo request (command 0x8080): an 8-byte header and one Dummy byte.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// GetGMASInfoArgsIn is used as input argument to function GetGMASInfo
    /// checked : ok
    /// </summary>
    public class GetGMASInfoArgsIn : SwapInParam
    {
        #region GetGMASInfoArgsIn Members
        private byte _dummy;
        public byte Dummy
        {
            get { return _dummy; }
            set { _dummy = value; }
        }
        #endregion
        #region SwapInParam Members
        public override UInt16 CommandID
        {
            // Command ID = 0x8080
            get { return 0x8080; }
        }
        public Int16 Length
        {
            get { return (Int16)(8 + LengthWithoutHead); }
        }
        public Int16 LengthWithoutHead
        {
            get { return 1; }
        }
        #endregion
        #region SwapInParam Members
        public override byte[] DataOut()
        {
            // The command ID and length are written with BitConverter directly, without swap, so
            // they go out in the host's byte order.
            byte[] bytes = new byte[Length];
            int running_index = 0;

            // command
            BitConverter.GetBytes(CommandID).CopyTo(bytes, running_index);

            // length
            running_index = sizeof(UInt16) + g_USHORT;
            // Placed after the command ID and a ushort-sized gap, counted as sizeof(UInt16) +
            // g_USHORT. The field holds LengthWithoutHead, which is 1, not the full Length.
            BitConverter.GetBytes(LengthWithoutHead).CopyTo(bytes, running_index);

            // dummy
            running_index = 8;
            // Nothing is written at bytes 2-3 or 6-7, so no axis reference goes out and those
            // bytes stay zero.
            bytes[running_index] = Dummy;      

            return bytes;  // return data.
        }
        #endregion
    }
}
