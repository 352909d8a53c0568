/*
 * Builds the request for recorded touch-probe data. PutHeader fills the header, including sequence
 * number and axis reference, with a declared 24-byte payload. Only the probe index at offset 8 and
 * the requested point count at offset 10 are set; the remaining payload bytes stay zero.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class TouchProbeDataArgsIN : SwapInParam
    {
        #region static representation

        /// <summary> 
        /// MC_TOUCH_PROBE_GET_DATA
        /// </summary> 
        public override ushort CommandID
        {
            get { return 0x2143; }
        }

        public short Length
        {
            get { return (short)(LengthWithoutHeader + 8); }
        }

        /// <summary>
        /// Static and set to 24 on first read, so every instance reports the same payload length.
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
        
        /// <summary>
        /// No more than TouchProbeDataArgsOUT.CopiedPointsMaxNum
        /// </summary>
        public ushort NumberOfPoints { get; set; }
        #endregion

        #region Constructors

        public TouchProbeDataArgsIN()
        {

        }
        
        #endregion

        #region Serialization

        public override byte[] DataOut()
        {
            // Length is 24 + 8 = 32 bytes.
            byte[] data = new byte[Length];
            PutHeader(data, LengthWithoutHeader);
            int ind = 8;

            System.BitConverter.GetBytes(swap(TouchProbeIndex)).CopyTo(data, ind);
            ind += sizeof(ushort);
            System.BitConverter.GetBytes(swap(NumberOfPoints)).CopyTo(data, ind);
            ind += sizeof(ushort);

            return data;
        }
  
        #endregion
    }
}
