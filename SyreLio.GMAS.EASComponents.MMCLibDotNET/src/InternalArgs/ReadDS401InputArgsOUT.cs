namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Implementation of output arguments for MC_ReadDS401Input function.
    /// </summary>
    internal class ReadDS401InputArgsOUT : SwapOutParam
    {
        /// <summary>
        /// Layout source for Sizeof; field order must match the offsets parsed in DataIn.
        /// </summary>
        private InnerReadDS401InputArgs dataStruct = new InnerReadDS401InputArgs();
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
                // UInt64 + UInt16 + Int16 gives 12 bytes, so a valid reply is 20 bytes.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }

        /// <summary>
        /// Holds the output parameter value corresponding to the function MC_ReadDS401Input.
        /// </summary>
        public UInt64 DI
        {
            get
            {
                return dataStruct.DI; 
            }
            private set
            {
                dataStruct.DI = value;
            }
        }

        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadDS401Input.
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
        /// Holds the output parameter Error corresponding to the function MC_ReadDS401Input.
        /// </summary>
        public override short ErrorID
        {
            get
            {
                return dataStruct.usErrorID;
            }

            protected set
            {
                dataStruct.usErrorID = value;
            }

        }


        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadDS401InputArgsOUT()
            : base()
        {
            dataStruct = new InnerReadDS401InputArgs();
        }

        /// <summary>
        /// Parses binary data.
        /// </summary>
        /// <param name="length">The length of data.</param>
        /// <param name="data">The binary data.</param>
        /// <returns>true if succeeded</returns>
        public override bool DataIn(int length, byte[] data)
        {
            // The head must be present before its size field at offset 2 is read.
            if (length < 8) return false;

            // Payload size in the head must equal the struct size, otherwise the reply is
            // rejected.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            // For example, 8 + 12 = 20 bytes is the only accepted length.
            if (length != Sizeof + 8) return false;

            UInt64 iDI;
            // The 64-bit input word occupies offsets 8..15 and is converted through SwapIn rather
            // than swap.
            SwapIn(data, 8, out iDI);
            DI = iDI;
            // Status follows the 8-byte input word at offset 16, ErrorID at 18.
            Status = swap(BitConverter.ToUInt16(data, 16));
            ErrorID = swap(BitConverter.ToInt16(data, 18));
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
            // Same validation as the other overload; ref outputs are set only on success.
            if (length < 8) return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            if (length != Sizeof + 8) return false;

            UInt64 iDI;
            SwapIn(data, 8, out iDI);
            DI = iDI;
            // Status is stored on the object and handed back to the caller in one step.
            ushort j = Status = swap(BitConverter.ToUInt16(data, 16));
            status = j;
            error = ErrorID = swap(BitConverter.ToInt16(data, 18));
            return true;
        }
        #endregion Public Methods

        /// <summary>
        /// Payload layout of the reply: input bits, then status and error.
        /// </summary>
        private struct InnerReadDS401InputArgs
        {
            public UInt64 DI;
            public UInt16 usStatus;
            public Int16 usErrorID;
        }
    }
}
