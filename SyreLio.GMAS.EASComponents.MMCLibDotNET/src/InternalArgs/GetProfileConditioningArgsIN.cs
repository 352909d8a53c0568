/*
 * Builds a request for command 0x112D with a one-byte payload that is always 1.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetProfileConditioningArgsIN : SwapInParam
    {
        #region Fields
        private byte _dummy = 1;
        #endregion

        #region SwapInParam
        public override ushort CommandID
        {
            get { return 0x112D; }
        }

        public short Length
        {
            // Total size is the header plus that single byte.
            get { return (short)(LengthWithoutHeader + ExecArgs.headerItemsLength); }
        }

        public short LengthWithoutHeader
        {
            get { return 1; }
        }

        public override byte[] DataOut()
        {
            byte[] retVal = new byte[Length];

            // PutHeader receives the payload length of 1; the value byte goes right after the
            // header.
            PutHeader(retVal, this.LengthWithoutHeader);

            int index = ExecArgs.headerItemsLength;
            retVal[index] = _dummy;

	        return retVal;
        }
        #endregion
    }
}
