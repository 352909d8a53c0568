namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of output arguments for MC_ReadGlobalBoolParameter function.
    /// </summary>
    internal class ReadGlobalBoolParametersArgsOUT : SwapOutParam
    {
        #region Fields
        /// <summary>
        /// Reply layout used by Sizeof; order must match the offsets parsed in DataIn.
        /// </summary>
        private ReadGlobalBoolParameters dataStruct = new ReadGlobalBoolParameters();
        /// <summary>
        /// Holds the size value.
        /// </summary>
        private static int ClassSize = 0;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Returns the parameter value corresponding to the function MC_ReadGlobalBoolParameter.
        /// </summary>
        public UInt32 Value
        {
            get { return dataStruct.uiValue; }
            private set { dataStruct.uiValue = value; }
        }

        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadGlobalBoolParameter.
        /// </summary>
        public override ushort Status
        {
            get
            {
                return dataStruct.usStatus;
            }

            protected set
            {
                dataStruct.usStatus = value;
            }

        }

        /// <summary>
        /// Holds the output parameter Error corresponding to the function MC_ReadGlobalBoolParameter.
        /// </summary>
        public override short ErrorID
        {
            get
            {
                return dataStruct.sErrorID;
            }

            protected set
            {
                dataStruct.sErrorID = value;
            }

        }

        /// <summary>
        /// Contains the size of the Out arguments struct.
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0) return ClassSize;

                // UInt32 + UInt16 + Int16 is 8 bytes, so a valid reply is 16 bytes.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadGlobalBoolParametersArgsOUT()
        {
            dataStruct = new ReadGlobalBoolParameters();
        }

        /// <summary>
        /// Parses binary data.
        /// </summary>
        /// <param name="length">The length of data.</param>
        /// <param name="data">The binary data.</param>
        /// <returns>true if succeeded</returns>
        public override bool DataIn(int length, byte[] data)
        {
            // A reply shorter than the head cannot carry the size field read next.
            if (length < 8) return false;

            // The payload size in the head must match this struct, else the reply is for another
            // layout.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            // For example, only 8 + 8 = 16 bytes is accepted.
            if (length != Sizeof + 8) return false;

            // The value is read as a 32-bit word at 8, then Status at 12 and ErrorID at 14.
            int j = 8;
            UInt32 iValue = swap(BitConverter.ToUInt32(data, j));
            j += 4;
            Value = iValue;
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
            // Same checks as the two-argument overload; ref outputs change only on success.
            if (length < 8) return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            if (length != Sizeof + 8) return false;

            int j = 8;
            UInt32 iValue = swap(BitConverter.ToUInt32(data, j));
            j += 4;
            Value = iValue;
            // The parsed status is stored and copied to the caller.
            ushort l = Status = swap(BitConverter.ToUInt16(data, j));
            status = l;
            j += 2;
            error = ErrorID = swap(BitConverter.ToInt16(data, j));
            return true;
        }
        #endregion Public Methods

        /// <summary>
        /// Payload layout of the boolean reply: 32-bit value, status, error.
        /// </summary>
        private struct ReadGlobalBoolParameters
        {
            public UInt32 uiValue;
            public UInt16 usStatus;
            public Int16 sErrorID;
        }
    }
}
