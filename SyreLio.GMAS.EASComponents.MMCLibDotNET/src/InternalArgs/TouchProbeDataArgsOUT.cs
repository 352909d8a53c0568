using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Reply to the touch-probe data request. Holds a fixed block of CopiedPointsMaxNum points, of
    /// which the first CopiedPoints are valid.
    /// </summary>
    internal class TouchProbeDataArgsOUT : SwapOutParam
    {
        #region static representation

        /// <summary>
        /// This is a public mutable static. Changing it after the first Sizeof call leaves the
        /// cached size stale, and it also changes the Data length for new instances.
        /// </summary>
        public static int CopiedPointsMaxNum = 350;

        private static int _sizeof = 0;

        public uint ExistingPoints { get; protected set; }

        /// <summary>
        /// Number of recorded points
        /// </summary>
        public uint EventCount { get; protected set; }

        /// <summary>
        /// User units per internal  units, to convert the measurements
        /// use UsrUnitsPerInternalUnit = measured * UserUnitsRatio
        /// </summary>
        public double UserUnitsRatio { get; protected set; }
        
        /// <summary>
        /// Number of the valid points in the Data array
        /// </summary>
        public ushort CopiedPoints { get; protected set; }

        /// <summary>
        /// Was any point missed before recording
        /// </summary>
        public ushort MissedFlag { get; protected set; }

        /// <summary>
        /// Data buffer overflow flag.
        /// </summary>
        public ushort OverflowFlag { get; protected set; }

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

        public int[] Data { get; protected set; }

        #endregion static representation

        public override int Sizeof
        {
            get
            {
                if (_sizeof != 0)
                {
                    return _sizeof;
                }

                // With 350 points the payload is 4+4+8+1400+2+2+2+2+2+2+4 = 1432 bytes, and 1440
                // bytes with the header.
                _sizeof = 4 + // ExistingPoints
                          4 + // EventCount
                          8 + // UserUnitsRatio
                          sizeof(uint) * CopiedPointsMaxNum + // Data
                          2 + // CopiedPoints
                          2 + // MissedFlag
                          2 + // OverflowFlag
                          2 + // Dummy
                          2 + // Status
                          2 + // ErrorID
                          4 ; // Alignment
                return _sizeof;
            }
        }
        public int SizeofWithHeader { get { return Sizeof + 8; } }

        public TouchProbeDataArgsOUT()
        {
            Data = new int[CopiedPointsMaxNum];
        }
        /// <summary>
        /// See Data Received by the PC From the Digital Drive
        /// in M08-UM300003KT-2504_DataExchange_Technology.doc
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            int ind;
            if (length < 8) return false;
            // The reply size is checked with two values: the word read at offset 2 must equal
            // Sizeof, and the whole length must equal SizeofWithHeader.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof
                || length != SizeofWithHeader) return false;
            ind = 8 /*common header*/;

            ExistingPoints = swap(BitConverter.ToUInt32(data, ind));
            ind += 4;
            EventCount = swap(BitConverter.ToUInt32(data, ind));
            ind += 4;
            // The double is read in host order and then swapped as a value.
            UserUnitsRatio = swap(BitConverter.ToDouble(data, ind));
            ind += sizeof(Double);
            // The position of the point array is remembered here, because the points are read only
            // after ErrorID has been checked.
            int dataInd = ind;
            ind += CopiedPointsMaxNum * sizeof(UInt32);
            CopiedPoints = swap(BitConverter.ToUInt16(data, ind)); 
            ind += sizeof(ushort);
            MissedFlag = swap(BitConverter.ToUInt16(data, ind));   
            ind += sizeof(ushort);
            OverflowFlag = swap(BitConverter.ToUInt16(data, ind)); 
            ind += sizeof(ushort);
                                                                  ind += 2; //Dummy
            Status = swap(BitConverter.ToUInt16(data, ind));      ind += 2;
            ErrorID = swap(BitConverter.ToInt16(data, ind));      ind += 2;

            // Points are copied only when there is no error and the count fits the array.
            // Otherwise Data keeps its earlier contents, yet the method still returns true.
            if (ErrorID == 0 && CopiedPoints > 0 && CopiedPoints <= CopiedPointsMaxNum)
            {
                for (int i = 0; i < CopiedPoints; i++)
                {
                    Data[i] = swap(BitConverter.ToInt32(data, dataInd));
                    dataInd += 4;
                }
            }
            return true;
        }

    }
}
