/*
 * Builds the touch-probe status request, which has no parameters. PutHeader writes the header with
 * a declared payload length of 20, and those 20 payload bytes go out as zeros.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class TouchProbeStatusArgsIN : SwapInParam
    {
        #region static representation

        /// <summary> 
        /// MC_TOUCH_PROBE_GET_STATUS
        /// </summary> 
        public override ushort CommandID
        {
            get { return 0x2142; }
        }

        public short Length
        {
            get { return (short)(LengthWithoutHeader + 8); }
        }

        private static short _length = 0;
        public short LengthWithoutHeader
        {
            get
            {
                if (_length == 0)
                {
                    // 16 + 2 + 2 = 20, so Length is 28 bytes.
                    _length = 16 + // common part; see TouchProbeStatus
                              sizeof(ushort) +    // Status
                              sizeof(ushort);    // ErrorID
                }
                return _length;
            }
        }

        #endregion

        #region Serialization

        public override byte[] DataOut()
        {
            byte[] data = new byte[Length];
            PutHeader(data, LengthWithoutHeader);

            return data;
        }
  
        #endregion
    }
}
