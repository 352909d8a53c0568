/*
 * Builds the 9-byte GetEventMask request (command 16480): the 8-byte header followed by a single
 * Dummy byte, which the constructor sets to zero.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    //<summary>
	/// GetEventMaskArgsIn is used to invoke the function GetEventMask.
	/// checked : Ok.
	/// </summary>
    internal class GetEventMaskArgsIn : SwapInParam
    {
        #region InternalArgs Members
        private byte _dummy;
        private static Int16 _sizeof = 0;

        public byte Dummy
        {
            get { return _dummy; }
            set { _dummy = value; }
        }
        #endregion

        #region SwapInParam Members
        public override UInt16 CommandID
        {
            get
            {
                return 16480;
            }
        }

        public Int16 Length
        {
            get { return (Int16)(8 + LengthWithoutHead); }
        }

        public Int16 LengthWithoutHead
        {
            get
            {
                // Cached in a static on first use; the body is one byte, so Length is 9.
                if (_sizeof == 0)
                    _sizeof = 1; // Dummy
                return _sizeof;
            }
        }
        #endregion

        #region SwapInParam Members
        /// <summary>
        /// Default constructor.
        /// </summary>
        public GetEventMaskArgsIn()
        {
            Dummy = 0;
        }

        public override byte[] DataOut()
        {
            // Argument init
            UInt16 cmd = swap(CommandID);
            Int16 sLength = swap(LengthWithoutHead);

            byte[] bytes = new byte[Length];
            int running_index = 0;

            // Command
            BitConverter.GetBytes(cmd).CopyTo(bytes, running_index);

            // Length
            running_index = sizeof(UInt16) + g_USHORT;
            // The length field is placed after the command ID and a following ushort-sized gap,
            // counted as sizeof(UInt16) + g_USHORT, and it holds the body size only.
            BitConverter.GetBytes(sLength).CopyTo(bytes, running_index);

            // Dummy
            running_index = 8;
            // No axis reference is written, so bytes 2-3 and 6-7 stay zero.
            bytes[running_index] = _dummy;

            return bytes;  // return data.
        }
        #endregion
    }
}
