/*
 * Builds a 32-byte touch-probe request. PutHeader writes the full header with a declared 24-byte
 * payload, which holds only the signed probe index at offset 8; bytes 10–31 stay zero.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class TouchProbeDisableExArgsIN : SwapInParam
    {
        #region static representation

        /// <summary> 
        /// MC_TOUCH_PROBE_STOP
        /// </summary> 
        public override ushort CommandID
        {
            get { return 0x2141; }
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

        public short TouchProbeIndex { get; set; }

        #endregion

        #region Constructors

        public TouchProbeDisableExArgsIN()
        {

        }

        #endregion

        #region Serialization

        public override byte[] DataOut()
        {
            byte[] data = new byte[Length];
            PutHeader(data, LengthWithoutHeader);
            int ind = 8;

            // TouchProbeIndex is a short, so swap(short) is chosen. It still takes two bytes, the
            // same as the sizeof(ushort) used to advance.
            System.BitConverter.GetBytes(swap(TouchProbeIndex)).CopyTo(data, ind);
            ind += sizeof(ushort);

            return data;
        }
  
        #endregion
    }
}
