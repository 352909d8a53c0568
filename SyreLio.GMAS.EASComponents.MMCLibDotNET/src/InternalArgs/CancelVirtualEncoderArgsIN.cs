/*
 * Builds the 9-byte request with command ID 8338 for the referenced axis, carrying one payload
 * byte.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class CancelVirtualEncoderArgsIN : SwapInParam
    {
		byte dummy;

        public override UInt16 CommandID
        {
            get { return 8338; }
        }

        public Int16 Length
        {
			get
			{
				return 9;
			}
        }

		#region Ctor
		public CancelVirtualEncoderArgsIN()
        {
        }
		#endregion
        public override byte[] DataOut()
        {
            byte[] ret;

            UInt16 cmdID = swap(CommandID);

            UInt16 subLength = swap((UInt16)(Length - 8));
            UInt16 axisRef = swap(AxisReference);

			// The payload byte is reset to 1 on each DataOut call, so offset 8 always carries 1.
			// Header bytes 2 and 3 stay zero.
			dummy = 1;

			ret = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(ret, 0);
            BitConverter.GetBytes(subLength).CopyTo(ret, 4);
            BitConverter.GetBytes(axisRef).CopyTo(ret, 6);
			ret[8] = dummy;

            return ret;
        }
    }
}
