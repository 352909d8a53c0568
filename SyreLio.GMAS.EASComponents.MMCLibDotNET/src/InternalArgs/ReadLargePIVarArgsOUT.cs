namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of output arguments for MC_ReadLargePIVar function.
    /// </summary>
    internal class ReadLargePIVarArgsOUT : SwapOutParam
    {
        /// <summary>
        /// Replaced by null when VarType is not one of the handled types, so Value can be null
        /// after a parse.
        /// </summary>
        private PI_LARGE_VAR_UNION unVal;

        /// <summary>
        /// Holds the output parameter value corresponding to the function MC_ReadLargePIVar.
        /// </summary>
        public PI_LARGE_VAR_UNION Value
        {
            get
            {
                return unVal;
            }
        }


        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadLargePIVar.
        /// </summary>
        private ushort usStatus;
        /// <summary>
        /// Holds the output parameter Error corresponding to the function MC_ReadLargePIVar.
        /// </summary>
        private Int16 usErrorID;

        private LARGE_VAR_TYPE eVarType;

        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadLargePIVar.
        /// </summary>
        public override ushort Status
        {
            get
            {
                return usStatus;
            }

            protected set
            {
                usStatus = value;
            }
        }

        /// <summary>
        /// Holds the output parameter Error corresponding to the function MC_ReadLargePIVar.
        /// </summary>
        public override Int16 ErrorID
        {
            get
            {
                return usErrorID;
            }

            protected set
            {
                usErrorID = value;
            }
        }


        /// <summary>
        /// Holds the output parameter VarType corresponding to the function MC_ReadLargePIVar.
        /// </summary>
        public LARGE_VAR_TYPE VarType
        {
            get
            {
                return eVarType;
            }
            // Changing it after construction changes how the next DataIn interprets the value
            // bytes.
            set
            {
                eVarType = value;
            }
        }


        /// <summary>
        /// Holds the size value.
        /// </summary>
        private static int ClassSize = 0;

        /// <summary>
        /// Contains the size of the Out arguments struct.
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0) return ClassSize;

                // Value area plus 4 more bytes for status and error and another 4; the reply must
                // announce exactly this size.
                ClassSize = PI_LARGE_VAR_UNION.Size()/* value size */ + 4 + 4;
                return ClassSize;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadLargePIVarArgsOUT(LARGE_VAR_TYPE varType)
            : base()
        {
            // The type is fixed by the caller because the reply bytes alone do not say how to read
            // the value.
            eVarType = varType;
            unVal = new PI_LARGE_VAR_UNION();
        }

        /// <summary>
        /// Parses binary data.
        /// </summary>
        /// <param name="length">The length of data.</param>
        /// <param name="data">The binary data.</param>
        /// <returns>true if succeeded</returns>
        public override bool DataIn(int length, byte[] data)
        {
            // The head must be present before its size field is read.
            if (length < 8) return false;

            // Payload size in the head must match the size derived from the union.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            // Only head plus Sizeof bytes is accepted.
            if (length != Sizeof + 8) return false;

            int j = 8;
            double dTemp;
            switch (eVarType)
            {
                case LARGE_VAR_TYPE.BYTE_ARR:
                        // The loop bounds start at 8 and span Size() bytes, so the whole value area
                        // is copied into the raw array.
                        for (int i = j; i < j + PI_LARGE_VAR_UNION.Size(); i++)
                            unVal._rawData[i - j] = data[i];
                    break;
                case LARGE_VAR_TYPE.DOUBLE:
                    dTemp = BitConverter.ToDouble(data, j);
                    double dd;
                    // The double is converted through SwapIn; the value read just before is not
                    // used.
                    SwapIn(data, j, out dd);
                    unVal._double = dd;
                    break;
                case LARGE_VAR_TYPE.INT64:
                    unVal._int64 = swap(BitConverter.ToInt64(data, j));
                    break;
                case LARGE_VAR_TYPE.UINT64:
                    unVal._uint64 = swap(BitConverter.ToUInt64(data, j));
                    break;
                default:
                    // For other types no value is parsed, yet status and error are still read and
                    // true is returned.
                    unVal = null;
                    break;
            }
            // Status and ErrorID follow the value area whatever its type.
            j += PI_LARGE_VAR_UNION.Size();
            Status = swap(BitConverter.ToUInt16(data, j));
            j += 2;
            ErrorID = swap(BitConverter.ToInt16(data, j));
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
            // ErrorID and Status are copied to the caller even when parsing fails, so they may be
            // left from earlier.
            bool bRes = DataIn(length, data);
            error = ErrorID;
            status = Status;
            return bRes;
        }
    }
}
