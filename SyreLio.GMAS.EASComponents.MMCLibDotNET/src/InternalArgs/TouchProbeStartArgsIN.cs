/*
 * Builds a 32-byte touch-probe request. PutHeader writes the header with payload length 24, then
 * the probe index at offset 8 and the trigger type at offset 10, each as two bytes in target
 * order; bytes 12–31 stay zero.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class TouchProbeStartArgsIN : SwapInParam
    {
        #region static representation

        /// <summary> 
        /// MC_TOUCH_PROBE_START
        /// </summary> 
        public override ushort CommandID
        {
            get { return 0x2145; }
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

        /// <summary>
        /// Index of the Touch Probe. Must by 0 or 1.
        /// </summary>
        public ushort TouchProbeIndex { get; set; }

        public ushort TriggerType { get; set; }

        #endregion

        #region Constructors

        public TouchProbeStartArgsIN()
        {

        }
        
        #endregion

        #region Serialization

        /// 
        /// This function prepares the packet to send
        /// 

        public override byte[] DataOut()
        {
            // Length is 24 + 8 = 32 bytes; unwritten payload bytes stay zero.
            byte[] data = new byte[Length];
            PutHeader(data, LengthWithoutHeader);
            int ind = 8;
            
            // Fill Structure Parameters
            System.BitConverter.GetBytes(swap(TouchProbeIndex)).CopyTo(data, ind);
            ind += sizeof(ushort);
            System.BitConverter.GetBytes(swap(TriggerType)).CopyTo(data, ind);
            ind += sizeof(ushort);

            return data;
        }
  
        #endregion
    }
}
