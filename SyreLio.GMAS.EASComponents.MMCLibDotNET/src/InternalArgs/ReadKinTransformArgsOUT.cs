namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of output arguments for MC_ReadKinTransform function.
    /// </summary>
    internal class ReadKinTransformArgsOUT : SwapOutParam
    {
        /// <summary>
        /// Holds the double trCoef[16][3];
        /// </summary>
        private double[,] trCoef;

        /// <summary>
        /// Holds the int numAxes
        /// </summary>
        private int numAxes;

        /// <summary>
        /// Holds the NC_TR_FUNC_ID_ENUM    mcsToAcsFuncID[16];
        /// </summary>
        private NC_TR_FUNC_ID_ENUM[] mcsToAcsFuncID;

        /// <summary>
        /// Holds the unsigned   nodeHndl[16];
        /// </summary>
        private UInt32[] nodeHndl;

        /// <summary>
        /// Holds the NC_AXIS_IN_GROUP_TYPE_ENUM_EX nodeType[16];
        /// </summary>
        private NC_AXIS_IN_GROUP_TYPE_ENUM_EX[] nodeType;

        /// <summary>
        /// Holds the Output STATUS_ID parameter
        /// </summary>
        private UInt16 statusID;

        /// <summary>
        /// Holds the Output ERROR_ID parameter
        /// </summary>
        private Int16 errorID;

        /// <summary>
        /// Holds trCoef[16][3];
        /// </summary>
        public double[,] TrCoef
        {
            get
            {
                return trCoef;
            }
            protected set
            {
                trCoef = value;
            }
        }

        /// <summary>
        /// Holds numAxes;
        /// </summary>
        public int NumAxes
        {
            get
            {
                return numAxes;
            }
            protected set
            {
                numAxes = value;
            }
        }

        /// <summary>
        /// Holds mcsToAcsFuncID[16];
        /// </summary>
        public NC_TR_FUNC_ID_ENUM[] McsToAcsFuncID
        {
            get
            {
                return mcsToAcsFuncID;
            }
            protected set
            {
                mcsToAcsFuncID = value;
            }
        }

        /// <summary>
        /// Holds nodeHndl[16];
        /// </summary>
        public uint[] NodeHndl
        {
            get
            {
                return nodeHndl;
            }
            protected set
            {
                nodeHndl = value;
            }
        }

        /// <summary>
        /// Holds nodeType[16];
        /// </summary>
        public NC_AXIS_IN_GROUP_TYPE_ENUM_EX[] NodeType
        {
            get
            {
                return nodeType;
            }
            protected set
            {
                nodeType = value;
            }
        }

        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadKinTransform.
        /// </summary>
        public override ushort Status
        {
            get
            {
                return statusID;
            }
            protected set
            {
                statusID = value;
            }

        }

        /// <summary>
        /// Holds the output parameter Error corresponding to the function MC_ReadKinTransform.
        /// </summary>
        public override short ErrorID
        {
            get
            {
                return errorID;
            }
            protected set
            {
                errorID = value;
            }

        }


        /// <summary>
        /// Contains the size of the Out arguments struct.
        /// </summary>
        private static int sizeOf = 0;
        
        /// <summary>
        /// How many bytes the struct in this OUT command occupies
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (sizeOf == 0)
                {
                    // trCoef takes 16 x 3 doubles = 384 bytes, numAxes 4, then three arrays of 16
                    // four-byte values = 192, then status and error 4; 584 in total.
                    sizeOf =
                        3 * 8 * 16 /*for trCoef[16][3]*/ +
                        4 /* numAxes */ +
                        4 * 16 +
                        4 * 16 +
                        4 * 16 +
                        2 + 2;
                }
                return sizeOf;
            }
        }

        /// <summary>
        /// Size with header, ....
        /// </summary>
        public int SizeofWithHead
        {
            get
            {
                // Payload plus the 8-byte head; 592 is the only accepted reply length.
                return Sizeof + 8;
            }
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadKinTransformArgsOUT()
        {
            // Arrays are allocated to the fixed sizes DataIn fills, so a reply never resizes them.
            TrCoef = new double[16, 3];
            McsToAcsFuncID = new NC_TR_FUNC_ID_ENUM[16];
            NodeHndl = new uint[16];
            NodeType = new NC_AXIS_IN_GROUP_TYPE_ENUM_EX[16];
        }

        /// <summary>
        /// Parses binary data.
        /// </summary>
        /// <param name="length">The length of data.</param>
        /// <param name="data">The binary data.</param>
        /// <returns>true if succeeded</returns>
        public override bool DataIn(int length, byte[] data)
        {
            // Exact length is checked first, so the head read below stays inside the buffer.
            if (length != SizeofWithHead) return false;

            int idx = 2; //from what address start reading the data

            // The head must announce exactly the 584-byte payload.
            if (swap(BitConverter.ToUInt16(data, idx)) != Sizeof) return false;

            idx = 8;
            
            // Coefficients are read row by row: three doubles per row, 16 rows, ending at offset
            // 392.
            for (int i = 0; i < 16; i++)
            {
                for (int j = 0; j < 3; j++)
                {// trCoef[16][3];
                    TrCoef[i, j] = swap(BitConverter.ToDouble(data, idx));
                    idx += 8;
                }
            }

            // numAxes at 392, then the three 16-entry arrays from 396 to 588.
            NumAxes = swap(BitConverter.ToInt32(data, idx));
            idx += 4;
            for (int i = 0; i < 16; i++)
            {// <NC_TR_FUNC_ID_ENUM> mcsToAcsFuncID;
                // Enum values are taken as raw integers; no range check is made.
                McsToAcsFuncID[i] = (NC_TR_FUNC_ID_ENUM)swap(BitConverter.ToInt32(data, idx));
                idx += 4;
            }
            for (int i = 0; i < 16; i++)
            {// <UInt32> nodeHndl;
                NodeHndl[i] = swap(BitConverter.ToUInt32(data, idx));
                idx += 4;
            }
            for (int i = 0; i < 16; i++)
            {// <AxisTypeEnum>  nodeType;
                NodeType[i] = (NC_AXIS_IN_GROUP_TYPE_ENUM_EX)swap(BitConverter.ToInt32(data, idx));
                idx += 4;
            }

            // Status at 588 and ErrorID at 590 close the payload.
            Status = swap(BitConverter.ToUInt16(data, idx));
            idx += 2;
            ErrorID = swap(BitConverter.ToInt16(data, idx));

            return true;
        }

        /// <summary>
        /// Parses binary data.
        /// </summary>
        /// <param name="length">The length in bytes to parse</param>
        /// <param name="data">The data to parse. Pay attention that length must be lower or equal to the length of the byte array.</param>
        /// <param name="error">Will contain an error id if been filled</param>
        /// <param name="status">Will contain the status of the command if been filled</param>
        /// <returns>True if the byte array is parsed successfully.</returns>
        /// <remarks>This function is usefull, because outputing the Status or the ErrorID opetions can be avoided.
        /// The preferred way to extract the status from the unmanaged data is by using this version of the DataIn function.</remarks>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // The ref outputs are set only when parsing succeeds.
            if (!DataIn(length, data))
                return false;

            error = errorID;
            status = statusID;

            return true;
        }
    }
}
