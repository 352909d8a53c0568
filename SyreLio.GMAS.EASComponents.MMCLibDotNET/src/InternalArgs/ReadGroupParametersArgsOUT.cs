namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of Output Arguments for the function MC_ReadGroupParameters
    /// </summary>
    internal class ReadGroupParametersArgsOUT : SwapOutParam
    {
        /// <summary>
        /// Five values, one per requested entry, in request order.
        /// </summary>
        private double[] dbValue;
        private ushort usStatus;
        private Int16 usErrorID;
        /// <summary>
        /// Filled from the reply byte after status and error.
        /// </summary>
        private byte ucProblematicEntry;
        /// <summary>
        /// Holds the size value.
        /// </summary>
        private static int ClassSize = 0;

        /// <summary>
        /// Output arguments from the MMCLib function
        /// </summary>
        public double[] DoubleValue
        {
            get
            {
                return dbValue;
            }
            private set
            {
                dbValue = value;
            }
        }


        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadGroupParameters.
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
        /// Holds the output parameter Error corresponding to the function MC_ReadGroupParameters.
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
        /// Holds the output parameter ProblematicEntry corresponding to the function MC_ReadGroupParameters.
        /// </summary>
        public byte ProblematicEntry
        {
            get
            {
                return ucProblematicEntry;
            }

            private set
            {
                ucProblematicEntry = value;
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

                // Fixed payload size, not derived from the fields: 5 doubles make 40, plus status
                // and error 44, plus the entry byte 45, padded to 48.
                ClassSize = 48;
                return ClassSize;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadGroupParametersArgsOUT()
            : base()
        {
            // Sized for the five values parsed in DataIn.
            dbValue = new double[5];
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

            // Payload size in the head must be exactly 48.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            // For example, only 8 + 48 = 56 bytes is accepted.
            if (length != Sizeof + 8) return false;

            int idx = 8;
            for (int i = 0; i < 5; i++)
            {
                UInt64 iInput;
                // Each double is byte-swapped as a 64-bit word, then reinterpreted as a double.
                iInput = swap(BitConverter.ToUInt64(data, idx));
                dbValue[i] = BitConverter.ToDouble(BitConverter.GetBytes(iInput), 0);
                idx += 8;
            }
            // After five doubles idx is 48: Status at 48, ErrorID at 50, entry byte at 52.
            usStatus = swap(BitConverter.ToUInt16(data, idx));
            idx += 2;
            usErrorID = swap(BitConverter.ToInt16(data, idx));
            idx += 2;
            ucProblematicEntry = data[idx];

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
            if (DataIn(length, data))
            {
                error = usErrorID;
                status = usStatus;
                return true;
            }
            return false;
        }
    }
}
