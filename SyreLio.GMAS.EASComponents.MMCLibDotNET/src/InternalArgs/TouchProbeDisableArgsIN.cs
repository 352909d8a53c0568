/*
 * Builds a 9-byte touch-probe request for one axis. The header holds command id, payload length 1
 * and axis reference, and the Execute byte follows at offset 8; sequence bytes 2–3 stay zero.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class TouchProbeDisableArgsIN : SwapInParam
    {
        /// <summary> 
        /// MC_TOUCH_PROBE_STOP
        /// </summary> 
        public override ushort CommandID
        {
            get { return 0x20ac; }
        }

        public short Length
        {
            get { return 9; }
        }

        public byte Execute;
   
        #region Serialization

        /// 
        /// This function prepares the packet to send
        /// 
        public override byte[] DataOut()
        {
            ushort w = swap(CommandID);
            // Payload length is 9 − 8 = 1.
            short l = swap((short)(Length - 8));
            ushort r = swap(AxisReference);

            byte[] data = new byte[Length];
            System.BitConverter.GetBytes(w).CopyTo(data, 0);
            System.BitConverter.GetBytes(l).CopyTo(data, 4);
            System.BitConverter.GetBytes(r).CopyTo(data, 6);
            data[8] = Execute;
            return data;
        }
#endregion
    }
}
