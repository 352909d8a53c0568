namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Reply to the extended touch-probe enable. The payload is 8 bytes, 16 with the header.
    /// </summary>
    internal class TouchProbeEnableExArgsOUT : SwapOutParam
    {
        #region static representation

        private static int _sizeof = 0;
        public ushort TouchProbeIndex { get; protected set; }
        public ushort Dummy { get; protected set; }
        /// <summary>
        /// Status bits of the axis (will be 0 if the command has failed)
        /// </summary>
        public override ushort Status { get; protected set; }
        /// <summary>
        /// Error ID returned by the controller (0 = no error).
        /// On positive errors it’s coded by the bit position.
        /// On negative errors it’s a  sequential number.
        /// </summary>
        public override short ErrorID { get; protected set; }

        public override int Sizeof
        {
            get
            {
                if (_sizeof != 0)
                {
                    return _sizeof;
                }

                _sizeof = 2 + // TouchProbeIndex
                          2 + // Dummy
                          2 + // Status
                          2 ; // ErrorID
                return _sizeof;
            }
        }
        public int SizeofWithHeader { get { return Sizeof + 8; } }

        #endregion static representation

        /// <summary>
        /// See Data Received by the PC From the Digital Drive
        /// in M08-UM300003KT-2504_DataExchange_Technology.doc
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            int ind;
            if (length < 8) return false;
            // The word at offset 2 and the total length must both match. Otherwise the reply is
            // rejected and no field is changed.
            if (swap(System.BitConverter.ToUInt16(data, 2)) != Sizeof
                || length != SizeofWithHeader) return false;
            ind = 8 /*common header*/;

            TouchProbeIndex = swap(System.BitConverter.ToUInt16(data, ind)); ind += 2;
            Dummy = swap(System.BitConverter.ToUInt16(data, ind)); ind += 2;
            Status = swap(System.BitConverter.ToUInt16(data, ind)); ind += 2;
            ErrorID = swap(System.BitConverter.ToInt16(data, ind)); ind += 2;

            return true;
        }

    }
}
