namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Implementation of output arguments for MC_ReadDownloadVersionStatus function.
    /// </summary>
    internal class ReadDownloadVersionStatusOUT : SwapOutParam
    {
        #region Fields
        /// <summary>
        /// The field order of this struct fixes the payload layout; Marshal.SizeOf of it is the
        /// size the reply header must carry, so reordering or adding fields changes what DataIn
        /// accepts.
        /// </summary>
        private InnerReadDownloadVersionStatus dataStruct = new InnerReadDownloadVersionStatus();
        /// <summary>
        /// Holds the size value.
        /// </summary>
        private static int ClassSize = 0;
        #endregion Fields

        #region Properties
        /// <summary>
        /// 0 – no download process is ongoing.
        /// 1 – "DownloadVersion" service is initiated and waiting for downloading (no communication with the device yet).
        /// 2 – download started and in process.
        /// 3 – download finished successfully.
        /// 4 – download operation failed.
        /// 5 - No communication during the EAS/Plant architecture operations.
        /// /// </summary>
        public uint DownloadStatus
        {
            get { return dataStruct.uiStatus; }
            set { dataStruct.uiStatus = value; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Holds the output parameter Status corresponding to the function MC_ReadDownloadVersionStatus.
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
        /// Holds the output parameter Error corresponding to the function MC_ReadDownloadVersionStatus.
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

        /// <summary>
        /// Contains the size of the Out arguments struct.
        /// </summary>
        public override int Sizeof
        {
            get
            {
                // Zero means not yet computed; the struct always has a non-zero size, so the cache
                // is filled at most once per process.
                if (ClassSize != 0) return ClassSize;
                // With default sequential layout the struct is 4 + 2 + 2 = 8 bytes, so a valid
                // reply is 16 bytes long.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Constructor.
        /// </summary>
        public ReadDownloadVersionStatusOUT()
        {
            dataStruct =
                new InnerReadDownloadVersionStatus();
        }

        /// <summary>
        /// Parses binary data.
        /// </summary>
        /// <param name="length">The length of data.</param>
        /// <param name="data">The binary data.</param>
        /// <returns>true if succeeded</returns>
        public override bool DataIn(int length, byte[] data)
        {
            // The 8-byte command head must be present before its size field at offset 2 can be
            // read.
            if (length < 8) return false;

            // The head carries the payload size at offset 2 in controller byte order; a mismatch
            // means the reply belongs to another command or layout.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            // Total length must be exactly head plus payload; for example 8 + 8 = 16, and anything
            // longer or shorter is rejected.
            if (length != Sizeof + 8) return false;

            // Payload starts right after the 8-byte head: status word at 8, Status at 12, ErrorID
            // at 14, matching the struct order.
            DownloadStatus = swap(BitConverter.ToUInt32(data, 8));
            Status = swap(BitConverter.ToUInt16(data, 12));
            ErrorID = swap(BitConverter.ToInt16(data, 14));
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
            // Same checks as the two-argument overload; the ref outputs stay untouched when it
            // returns false.
            if (length < 8) return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) return false;
            if (length != Sizeof + 8) return false;

            DownloadStatus = swap(BitConverter.ToUInt32(data, 8));
            // Status and ErrorID are copied to the caller only after all size checks passed.
            ushort j = Status = swap(BitConverter.ToUInt16(data, 12));
            status = j;
            error = ErrorID = swap(BitConverter.ToInt16(data, 14));
            return true;
        }
        #endregion Public Methods

        /// <summary>
        /// Mirrors the payload layout of the reply; field order must match the offsets read in
        /// DataIn.
        /// </summary>
        private struct InnerReadDownloadVersionStatus
        {
            public UInt32 uiStatus;
            public UInt16 usStatus;
            public Int16 usErrorID;
        };
    }
}
