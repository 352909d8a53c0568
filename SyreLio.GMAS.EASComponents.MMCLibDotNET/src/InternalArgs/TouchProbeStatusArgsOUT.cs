using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Reply to the touch-probe status request. The status block is followed by Status and ErrorID.
    /// </summary>
    internal class TouchProbeStatusArgsOUT : SwapOutParam
    {
        #region static representation

        private static int _sizeof = 0;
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

        public TouchProbeStatus TouchProbeStatus;

        public override int Sizeof
        {
            get
            {
                if (_sizeof != 0)
                {
                    return _sizeof;
                }

                // The size is taken from TouchProbeStatus.SizeOf() once and then cached in a
                // static field for all instances.
                _sizeof = TouchProbeStatus.SizeOf() + 
                          2 + // Status
                          2 ; // ErrorID
                return _sizeof;
            }
        }
        public int SizeofWithHeader { get { return Sizeof + 8; } }
        
        public TouchProbeStatusArgsOUT()
        {
            TouchProbeStatus = new TouchProbeStatus(null, false);
        }

        #endregion static representation

        /// <summary>
        /// See Data Received by the PC From the Digital Drive
        /// in M08-UM300003KT-2504_DataExchange_Technology.doc
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            int ind;
            if (length < 8) return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof
                || length != SizeofWithHeader) return false;
            ind = 8 /*common header*/;

            // Initialize returns the offset just after the status block, and Status and ErrorID
            // are read from there.
            ind = TouchProbeStatus.Initialize(data, ind, IsBigEndian);
            Status = swap(BitConverter.ToUInt16(data, ind)); ind += 2;
            ErrorID = swap(BitConverter.ToInt16(data, ind)); ind += 2;

            return true;
        }

    }
}
