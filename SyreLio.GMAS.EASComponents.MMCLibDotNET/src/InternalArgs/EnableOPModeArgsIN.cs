/*
 * Serializes command 4236 as a 9-byte message. PutHeader fills the header for a one-byte payload,
 * and the last byte gets the dummy value 204 set by the constructor.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class EnableOPModeArgsIN : SwapInParam
    {
        private byte dummy;

        public override ushort CommandID => 4236;

        public short Length => 9;

        public EnableOPModeArgsIN()
        {
            this.dummy = (byte)204;
        }

        public override byte[] DataOut()
        {
            byte[] data = new byte[(int)this.Length];
            this.PutHeader(data, (short)((int)this.Length - 8));
            data[(int)this.Length - 1] = this.dummy;
            return data;
        }
    }
}
