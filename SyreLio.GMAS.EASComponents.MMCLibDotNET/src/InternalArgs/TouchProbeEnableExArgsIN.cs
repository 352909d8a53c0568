/*
 * Builds a 32-byte touch-probe request with a declared 24-byte payload after PutHeader's header.
 * It carries the data array size as four bytes at offset 8, then configuration at 12 and auto
 * single mode at 14, each in target order; bytes 16–31 stay zero.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class TouchProbeEnableExArgsIN : SwapInParam
    {
        #region static representation

        /// <summary> 
        /// MC_TOUCH_PROBE_START
        /// </summary> 
        public override ushort CommandID
        {
            get { return 0x2140; }
        }

        public short Length
        {
            get { return (short)(LengthWithoutHeader + 8); }
        }

        /// <summary>
        /// Static, set to 24 on first read and shared across instances.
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

        public UInt32 DataArraySize { get; set; }

        /// <summary>
        /// TouchProbe trigger detection type
        /// positive, negative, and both positive & negative.
        /// </summary>
        public UInt16 Config { get; set; }

        public UInt16 AutoSingleMode { get; set; }

        #endregion

        #region Constructors

        public TouchProbeEnableExArgsIN()
        {
 
        }

        #endregion

        #region Serialization

        public override byte[] DataOut()
        {
            byte[] data = new byte[Length];
            PutHeader(data, LengthWithoutHeader);
            int ind = 8;
            // DataArraySize is a UInt32, so swap(uint) chooses the four-byte reversal and the
            // index advances by 4.
            System.BitConverter.GetBytes(swap(DataArraySize)).CopyTo(data, ind);
            ind += 4;
            System.BitConverter.GetBytes(swap(Config)).CopyTo(data, ind);
            ind += 2;
            System.BitConverter.GetBytes(swap(AutoSingleMode)).CopyTo(data, ind);
            ind += 2;
            
            return data;
        }
  
        #endregion
    }
}
