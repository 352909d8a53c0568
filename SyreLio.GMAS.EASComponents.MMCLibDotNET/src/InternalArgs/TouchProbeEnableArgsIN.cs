/*
 * Builds the touch-probe request for an axis from two single-byte fields, execute and trigger
 * type. They are kept in a sequential struct whose marshalled size gives the payload length.
 * Single bytes need no reordering, so only the header fields go through swap.
 */
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class TouchProbeEnableArgsIN : SwapInParam
    {
        #region Constants

        /// <summary>
        /// Two byte fields in sequential layout marshal to 2 bytes. That gives Length 10 and a
        /// payload length of 2.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct TouchProbeEnableArgs
        {
            public byte ucExecute;
            public byte ucTriggerType;
        }

        #endregion

        #region Data

        private TouchProbeEnableArgs dataStruct;
        /// <summary> 
        /// MC_TOUCH_PROBE_START
        /// </summary> 
        public override ushort CommandID
        {
            get { return 0x20ab; }
        }
        public short Length
        {
            get { return (short)(Marshal.SizeOf(this.dataStruct) + 8); }
        }
        /// <summary>
        /// 1: enable the touch probe; 0: disable the touch probe
        /// </summary>
        public byte Execute
        {
            get { return dataStruct.ucExecute; }
            set { dataStruct.ucExecute = value; }
        }
        /// <summary>
        /// TouchProbe trigger detection type
        /// positive, negative, and both positive & negative.
        /// </summary>
        public byte TriggerType
        {
            get { return dataStruct.ucTriggerType; }
            set { dataStruct.ucTriggerType = value; }
        }
        #endregion

        #region Initialization

        public TouchProbeEnableArgsIN()
        {
            dataStruct = new TouchProbeEnableArgs();
        }

        #endregion

        #region Serialization

        public override byte[] DataOut()
        {
            ushort w = swap(CommandID);
            short l = swap((short)(Length - 8));
            // Sequence bytes 2–3 are not written and stay zero.
            ushort r = swap(AxisReference);

            byte[] data = new byte[Length];
            System.BitConverter.GetBytes(w).CopyTo(data, 0);
            System.BitConverter.GetBytes(l).CopyTo(data, 4);
            System.BitConverter.GetBytes(r).CopyTo(data, 6);
            // Both bytes are copied as they are, execute at offset 8 and trigger type at offset 9.
            data[8] = Execute;
            data[9] = TriggerType;
            return data;
        }

        #endregion
    }
}
