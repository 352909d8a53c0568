namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Implementation of output arguments for MC_ReadMemoryRange function.
    /// </summary>
    internal class ReadMemoryRangeArgsOUT : SwapOutParam
    {
        private ushort usStatus;
        private Int16 usErrorID;
        /// <summary>
        /// Fixed 1400-byte buffer reused on every parse; bytes beyond a shorter reply keep earlier
        /// content.
        /// </summary>
        private byte[] pData;

        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadMemoryRange.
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
        /// Holds the output parameter Error corresponding to the function MC_ReadMemoryRange.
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
        /// Holds the output parameter Data corresponding to the function MC_ReadMemoryRange.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return pData;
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

                // 1400 data bytes + 2 + 2 = 1404, so a valid reply is 1412 bytes.
                ClassSize =
                      Marshal.SizeOf((byte)0) * 1400 /* data array of structe consist of 1400 bytes */
                    + Marshal.SizeOf((Int16)0) + Marshal.SizeOf((UInt16)0);
                return ClassSize;
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadMemoryRangeArgsOUT()
        {
            // Sized to the 1400-byte data area of the reply.
            pData = new byte[1400];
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

            // The head must announce exactly the 1404-byte payload.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            // For example, only 8 + 1404 = 1412 bytes is accepted.
            if (length != Sizeof + 8) return false;

            // In this reply Status and ErrorID come first, at 8 and 10, and the data starts at 12.
            int j = 8;
            Status = swap(BitConverter.ToUInt16(data, j));
            j += 2;
            ErrorID = swap(BitConverter.ToInt16(data, j));
            j += 2;

            //read the data
            for (int i = j; i < length; i++)
                pData[i - j] = data[i];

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
            // ErrorID and Status are copied to the caller even when parsing fails.
            bool bRes = DataIn(length, data);
            error = ErrorID;
            status = Status;
            return bRes;
        }
    }
}
