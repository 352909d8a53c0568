namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of output arguments for MC_ReadGlobalParameter function.
    /// </summary>
    internal class ReadGlobalParametersArgsOUT : SwapOutParam
    {
        #region Fields
        /// <summary>
        /// Reply layout used by Sizeof; the double first keeps it 8-byte aligned.
        /// </summary>
        private ReadGlobalParameters dataStruct = new ReadGlobalParameters();
        /// <summary>
        /// Holds the size value.
        /// </summary>
        private static int ClassSize = 0;
        #endregion Fields

        #region Properties
        /// <summary>
        /// Returns the parameter value corresponding to the function MC_ReadGlobalParameter.
        /// </summary>
        public double Value
        {
            get { return dataStruct.dbValue; }
            private set { dataStruct.dbValue = value; }
        }

        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadGlobalParameter.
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
        /// Holds the output parameter Error corresponding to the function MC_ReadGlobalParameter.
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

                // double + UInt16 + Int16 = 12, padded to 16 by the double's alignment, so a valid
                // reply is 24 bytes.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadGlobalParametersArgsOUT()
            : base()
        {
            dataStruct = new ReadGlobalParameters();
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

            // Payload size in the head must equal the padded struct size.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            // For example, only 8 + 16 = 24 bytes is accepted.
            if (length != Sizeof + 8) return false;

            int j = 8;
            double iValue;
            // The double is converted through SwapIn; Status follows at 16 and ErrorID at 18, the
            // padding is skipped.
            SwapIn(data, j, out iValue);
            Value = iValue;
            j += 8;
            Status = swap(BitConverter.ToUInt16(data, j));
            j += 2;
            ErrorID = swap(BitConverter.ToInt16(data, j));
            return true;
        }
        #endregion Public Methods

        /// <summary>
        /// Payload layout of the reply; the double must stay first for the offsets used in DataIn.
        /// </summary>
        private struct ReadGlobalParameters
        {
            public double dbValue;
            public UInt16 usStatus;
            public Int16 sErrorID;
        }
    }
}
