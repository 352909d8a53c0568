/*
 * Builds the EVC_RESET_ASYNC request: the standard header with command ID, payload length and axis
 * reference, followed by a single Execute byte.
 */
using System;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ResetAsyncArgsIN : SwapInParam
    {
        #region Public params 
        public byte Execute;
        #endregion

        #region SwapInParam Overrides 
        public override UInt16 CommandID
        {
            get { return ((ushort)certainIDs.EVC_RESET_ASYNC); }
        }

        public Int16 Length
        {
            // The total size is the header plus LengthWithoutHead, which is fixed at one byte.
            get { return (Int16)(ConstSizeForHeadersAndPaddings + LengthWithoutHead); }
        }

        public Int16 LengthWithoutHead
        {
            get { return 1; }
        }
        #endregion

        #region SwapInParam Methods 
        public override byte[] DataOut()
        {
            UInt16 cmdID   = swap(CommandID);
            Int16 lenwohead = swap(LengthWithoutHead);
            UInt16 axisRef = swap(AxisReference);

            byte[] data = new byte[Length];
            BitConverter.GetBytes(cmdID ).CopyTo(data, 0);
            BitConverter.GetBytes(lenwohead).CopyTo(data, 4);
            BitConverter.GetBytes(axisRef).CopyTo(data, 6);

            // Execute goes in the first byte after the header, which fills the one-byte payload.
            data[ConstSizeForHeadersAndPaddings] = Execute;

            return data;
        }
        #endregion
    }
}
