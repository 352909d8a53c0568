/*
 * Builds the fixed 9-byte request that stops reading recorded data. It has an 8-byte header whose
 * length field is 1, then one zero byte; the axis reference and sequence bytes stay zero.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // Is used to stop the MC_ReadRecordedData command
    internal class StopRecordingArgsIN : SwapInParam
    {
        /// <summary>
        /// 4152 = MC_STOP_READING_DATA
        /// </summary>
        public override ushort CommandID
        {
            get { return 4152; }
        }

        public short Length
        {
            get { return 9; } //8 bytes common header + 1 byte data size
        }

        /// <summary>
        /// Placeholder byte written at offset 8, so the declared payload length of 1 is backed by a
        /// byte.
        /// </summary>
        private byte dummy = 0;

        public override byte[] DataOut()
        {
            ushort w = swap(CommandID);
            // Payload length is 9 − 8 = 1.
            short l = swap((short)(Length - 8));
     
            byte[] data = new byte[Length];

            System.BitConverter.GetBytes(w).CopyTo(data, 0);
            System.BitConverter.GetBytes(l).CopyTo(data, 4);
            data[8] = this.dummy;

            return data;
        }

        #region Initialization

        public StopRecordingArgsIN()
        {
        }

        #endregion
    }
}
