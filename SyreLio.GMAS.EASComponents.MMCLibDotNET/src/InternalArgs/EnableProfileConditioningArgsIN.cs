/*
 * Serializes command 8509 as a 40-byte message: a header from PutHeader, the Enable byte at offset
 * 8, and the remaining 31 payload bytes left zero.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class EnableProfileConditioningArgsIN : SwapInParam
    {
        public const int SpareSize = 31;
        private static short _length = 0;

        public override ushort CommandID => 8509;

        public short Length => (short)(LengthWithoutHeader + 8);

        public short LengthWithoutHeader
        {
            get
            {
                // Zero marks the static as unset; it is then fixed at 32, which is the Enable byte
                // plus SpareSize (31).
                if (_length == 0)
                {
                    _length = 32;
                }
                return _length;
            }
        }
        
        public byte Enable { get; set; }

        public EnableProfileConditioningArgsIN(byte enable)
        {
            this.Enable = enable;
        }
        
        public override byte[] DataOut()
        {
            byte[] array = new byte[(int)this.Length];

            this.PutHeader(array, (short)this.LengthWithoutHeader);
            int index = 8;

            array[index] = this.Enable;
            return array;
        }
    }
}
