/*
 * Builds the 12-byte request for command 8257. The header has the command ID at 0, length at 4 and
 * axis reference at 6, followed by the function block handle Hndl at 8-11, each value passed
 * through swap.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    public class GetFBDepthArgsIN : SwapInParam
    {
        public uint Hndl;   // Function block handle.

        public override ushort CommandID
        {
            get { return 8257; }
        }

        public short Length
        {
            get { return 12; }
        }

        public override byte[] DataOut()
        {
            ushort ucCmyd = (ushort)swap(CommandID);
            // Carries Length minus g_MIN_SIZE_COMMAND rather than the full 12.
            short sLength = (short)swap((short)(Length - g_MIN_SIZE_COMMAND));//set Length field
            UInt16 t_AxisReference = (UInt16)swap(AxisReference);

            uint hndl = swap(Hndl);

            byte[] bytes = new byte[Length];
            BitConverter.GetBytes(ucCmyd).CopyTo(bytes, 0);
            BitConverter.GetBytes(sLength).CopyTo(bytes, 4);
            BitConverter.GetBytes(t_AxisReference).CopyTo(bytes, 6);
            BitConverter.GetBytes(hndl).CopyTo(bytes, 8);

            return bytes;  // return data.
        }
    }
}
