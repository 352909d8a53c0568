/*
 * Builds a 32-byte touch-probe request. PutHeader writes the header with a declared 24-byte
 * payload, and the probe index follows as two bytes at offset 8; bytes 10–31 stay zero.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class TouchProbeStopArgsIN : SwapInParam
    {
        #region static representation

        /// <summary> 
        /// MC_TOUCH_PROBE_STOP
        /// </summary> 
        public override ushort CommandID
        {
            get { return 0x2144; }
        }

        public short Length
        {
            get { return (short)(LengthWithoutHeader + 8); }
        }

        /// <summary>
        /// Static, set to 24 on first read and shared by every instance.
        /// </summary>
        private static short _length = 0;
        public short LengthWithoutHeader
        {
            get
            {
                if (_length == 0)
                {
                    _length = 24;
                }
                return _length;
            }
        }

        public ushort TouchProbeIndex { get; set; }

        #endregion

        #region Constructors

        public TouchProbeStopArgsIN()
        {

        }

        #endregion

        #region Serialization

        public override byte[] DataOut()
        {
            byte[] data = new byte[Length];
            PutHeader(data, LengthWithoutHeader);
            int ind = 8;

            // The index is reordered for the target before its two bytes are copied.
            System.BitConverter.GetBytes(swap(TouchProbeIndex)).CopyTo(data, ind);
            ind += sizeof(ushort);

            return data;
        }
  
        #endregion
    }
}
