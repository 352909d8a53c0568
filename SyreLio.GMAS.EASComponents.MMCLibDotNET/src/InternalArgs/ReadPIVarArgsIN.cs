/*
 * Builds the EVC_READ_PI_VAR request. The caller sets Index and Direction, and DataOut fills a
 * 12-byte packet: the header holds the command ID at byte 0, the payload length at byte 4 and the
 * axis reference at byte 6, followed by the swapped 16-bit index and the direction as a single
 * byte.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadPIVarArgsIN : SwapInParam
    {
        private UInt16 usIndex;
        private PIVarDirection ucDirection;

        #region Public params 
        public UInt16 Index
        {
            get { return usIndex; }
            set { usIndex = value; }
        }

        public PIVarDirection Direction
        {
            get { return ucDirection; }
            set { ucDirection = value; }
        }

        #endregion

        #region SwapInParam Overrides 

        public override UInt16 CommandID
        {
            get { return ((ushort)certainIDs.EVC_READ_PI_VAR); }
        }

        public Int16 Length
        {
            get { return (Int16)(12); }
        }

        #endregion

        #region SwapInParam Methods 
        public override byte[] DataOut()
        {
            UInt16 cmdID = swap(CommandID);
            Int16 length = swap((Int16)(Length - ConstSizeForHeadersAndPaddings));
            UInt16 axisRef = swap(AxisReference);

            byte[] data = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(data, 0);
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisRef).CopyTo(data, 6);

            int ptr = ConstSizeForHeadersAndPaddings;

            // Index takes the first two payload bytes and Direction the next one, so the last of
            // the 12 bytes stays zero.
            BitConverter.GetBytes(swap(usIndex)).CopyTo(data, ptr); 

            ptr += 2;

            data[ptr] = (byte)this.Direction;

            return data;
        }
        #endregion

        #region Constructors 
        public ReadPIVarArgsIN()
        {
        }
        #endregion
    }
}
