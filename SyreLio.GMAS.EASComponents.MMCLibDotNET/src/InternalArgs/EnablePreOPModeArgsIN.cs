/*
 * Serializes command 4235 as a 9-byte message whose header PutHeader fills for a one-byte payload;
 * byte 8 keeps the zero the new array starts with.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class EnablePreOPModeArgsIN : SwapInParam
    {
        private byte dummy;
        
        public override ushort CommandID => 4235;

        public short Length => 9;

        public EnablePreOPModeArgsIN()
        {
            this.dummy = (byte)0;
        }

        public override byte[] DataOut()
        {
            byte[] data = new byte[(int)this.Length];
            this.PutHeader(data, (short)((int)this.Length - 8));
            return data;
        }
    }
}
