/*
 * Builds the NC_REMOVE_AXIS_FROM_GROUP request: a 12-byte packet with the usual header (command
 * ID, payload length, axis reference) followed by the group identifier.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class RemoveAxisFromGroupArgsIN : SwapInParam
    {

        public NC_IDENT_IN_GROUP_ENUM IdentInGroup;

        public override UInt16 CommandID
        {
            get { return ((ushort)certainIDs.NC_REMOVE_AXIS_FROM_GROUP); }
        }


        public Int16 Length
        {
            get { return 12; }
        }

        public override byte[] DataOut()
        {
            UInt16 cmdID    = swap(CommandID);
            Int16 length   = swap((short)(Length - ConstSizeForHeadersAndPaddings));
            UInt16 axisRef = swap(AxisReference);

            byte[] data = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisRef).CopyTo(data, 6);
			// IdentInGroup is cast to a 32-bit integer, swapped and written to bytes 8-11, the
			// whole payload. The length field therefore carries 12 minus the header size.
			BitConverter.GetBytes(swap((Int32)IdentInGroup)).CopyTo(data, 8);

            return data;
        }
    }
}
