using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Out parameter for GetSlaveScanAlias service.
    /// </summary>
    class GetSlaveScanAliasArgsOUT : SwapOutParam
    {
        /// <summary>
        /// The reply always carries the full 256-entry alias and index arrays, whatever
        /// NumberOfAlias reports.
        /// </summary>
        public const int MaxScanAliasNumber = 256;
        private static int _innerClassSize = 0;
      
        /// <summary>
        /// Status
        /// </summary>
        public override ushort Status
        {
            get;
            protected set;
        }

        /// <summary>
        /// Returned Error ID.
        /// </summary>
        public override short ErrorID
        {
            get;
            protected set;
        }

        /// <summary>
        /// Return the number of slaves found.
        /// </summary>
        public ushort NumberOfAlias
        {
            get;
            protected set;
        }

        /// <summary>
        /// Return addresses of NumberOfAlias Slaves. ScanAladaress[0]...ScanAladaress[AmountOfAlias-1]
        /// </summary>
        public ushort[] ScanAlias
        {
            get;
            protected set;
        }

        /// <summary>
        /// Return index mapping of NumberOfAlias Slaves. ScanAladaress[0]...ScanAladaress[AmountOfAlias-1]
        /// </summary>
        public ushort[] ScanAliasIndex
        {
            get;
            protected set;
        }


        /// <summary>
        /// Returns the size of the out param
        /// </summary>
        /// <returns>Size</returns>
        public override int Sizeof
        {
            // The size is computed once and cached in a static shared by all instances.
            get
            {
                if (_innerClassSize != 0)
                {
                    return _innerClassSize;
                }

                // The expected payload is 2 + 2 + 2 + 512 + 512 + 256 = 1286 bytes.
                _innerClassSize += sizeof(UInt16); // NumberOfAlias
                _innerClassSize += sizeof(UInt16); // Status    
                _innerClassSize += sizeof(Int16); // ErrorID			

                _innerClassSize += MaxScanAliasNumber * sizeof(UInt16); // ScanAlias[MaxScanAliasNumber]
                _innerClassSize += MaxScanAliasNumber * sizeof(UInt16); // ScanAliasIndex[MaxScanAliasNumber]
                // These 256 trailing bytes count toward the size check but are never parsed.
                _innerClassSize += MaxScanAliasNumber;
               
                return _innerClassSize;
            }
        }

        
        /// <summary>
        /// Get Size of data including header.
        /// </summary>
        /// <returns> int</returns>
        public int SizeofWithHeader { get { return (Sizeof + 8); } }

        /// <summary>
        /// Ctor
        /// </summary>
        public GetSlaveScanAliasArgsOUT()
        {
            ScanAlias = new ushort[MaxScanAliasNumber];
            ScanAliasIndex = new ushort[MaxScanAliasNumber];
        }

        /// <summary>
        /// Get inputdata
        /// </summary>
        /// <param name="length">Length of data</param>
        /// <param name="data">Received data</param>
        /// <returns>True if Length is in good size and data contains good data</returns>
        public override bool DataIn(int length, byte[] data)
        {
            // Anything shorter than the 8-byte header is rejected before any field is read.
            if (length < 8)
            {
                return false; //error
            }

            // The payload size the controller reports at offset 2 must equal Sizeof, so a changed
            // layout is rejected rather than misread.
            if (swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof)
            {
                return false;
            }

            // The total length must be exactly 1286 + 8 = 1294 bytes.
            if (length != SizeofWithHeader)
            {
                return false;
            }

            int i = 8;
            Status = swap(BitConverter.ToUInt16(data, i));
            i += sizeof(UInt16);
            ErrorID = swap(BitConverter.ToInt16(data, i));
            i += sizeof(Int16);

            // When ErrorID is nonzero, NumberOfAlias and both arrays keep their previous values
            // and the method still returns true.
            if (ErrorID == 0)
            {
                // this data is only valid if no error
                NumberOfAlias = swap(BitConverter.ToUInt16(data, i));
                i += sizeof(UInt16);

                // Only the first NumberOfAlias entries are meaningful, but all 256 are read so the
                // index array starts at the right offset.
                for (int j = 0; j < MaxScanAliasNumber; ++j)
                {
                    ScanAlias[j] = swap(BitConverter.ToUInt16(data, i));
                    i += sizeof(UInt16);
                }

                for (int j = 0; j < MaxScanAliasNumber; ++j)
                {
                    ScanAliasIndex[j] = swap(BitConverter.ToUInt16(data, i));
                    i += sizeof(UInt16);
                }
            }
            
            return true;
        }

        /// <summary>
        /// Get inputdata
        /// </summary>
        /// <param name="length">Length of data</param>
        /// <param name="data">Received data</param>
        /// <param name="error">Returned error</param>
        /// <param name="status">Returned status</param>
        /// <returns>True if Length is in good size and data contains good data</returns>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // Error and status are written only when parsing succeeds; on failure the ref
            // arguments are left unchanged.
            bool bSuccess = DataIn(length, data);

            if (bSuccess)
            {
                error = ErrorID;
                status = Status;
                return true;
            }

            return false;
        }
    }

}
