/*
 * Builds a 9-byte request for command 0x108D whose single payload byte stays zero.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetOPerationModeArgsIN : SwapInParam
    {
        public GetOPerationModeArgsIN()
        {
            dummy = 0;
        }

        public override ushort CommandID
        {
            get { return 0x108D; }
        }

        public short Length
        {
            get { return 9; }
        }

        public override byte[] DataOut()
        {
            byte[] retVal = new byte[Length];

            // PutHeader receives the payload length, 9 minus headerItemsLength; the payload itself
            // is left zeroed.
            PutHeader(retVal, (short)(Length - ExecArgs.headerItemsLength));

            return retVal;
        }

        byte dummy;
    }
}
