using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Out parameter for GetSyncTime service.
    /// </summary>
    public class GetSyncTimeArgsOUT : SwapOutParam
    {
        /// <summary>
        /// The field order here defines the reply layout, and Marshal.SizeOf of this struct gives
        /// the payload size.
        /// </summary>
        private struct InnerGetSyncTime
        {
            public UInt16 usSYNCTime;
            public UInt16 usStatus;
            public Int16 sErrorID;            
        }
        private InnerGetSyncTime dataStruct;
        /// <summary>
        /// The size is computed once and cached in a static shared by all instances.
        /// </summary>
        private static int ClassSize = 0;

        /// <summary>
        /// SYNCTime 
        /// </summary>
        public UInt16 SYNCTime
        {
            get
            {
                return dataStruct.usSYNCTime;
            }
            private set
            {
                dataStruct.usSYNCTime = value;
            }
        }

        /// <summary>
        /// Status
        /// </summary>
        public override UInt16 Status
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
        /// Returned Error ID.
        /// </summary>
        public override Int16 ErrorID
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
        /// Returns the size of the out param
        /// </summary>
        /// <returns>Size</returns>
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                {
                    return ClassSize;
                }

                // Three 16-bit fields give a 6-byte payload, so a valid reply is 14 bytes long.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public GetSyncTimeArgsOUT()
        {
            dataStruct = new InnerGetSyncTime(); 
        }

        /// <summary>
        /// Get inputdata
        /// </summary>
        /// <param name="length">Length of data</param>
        /// <param name="data">Received data</param>
        /// <returns>True if Length is in good size and data contains good data</returns>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
            {
                return false; //error
            }

            if (swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof)
            {
                return false;
            }

            if (length != (Sizeof + 8)) //len = sizeof + header
            {
                return false;
            }

            // The fixed offsets 8, 10 and 12 follow the struct order: sync time, status, error.
            SYNCTime = swap(BitConverter.ToUInt16(data, 8));
            Status = swap(BitConverter.ToUInt16(data, 10));
            ErrorID = swap(BitConverter.ToInt16(data, 12));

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
            // This overload repeats the checks of DataIn(int, byte[]) rather than calling it, so
            // any layout change must be made in both places.
            if (length < 8)
            {
                return false; //error
            }

            if (swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof)
            {
                return false;
            }

            if (length != (Sizeof + 8)) //len = sizeof + header
            {
                return false;
            }

            SYNCTime = swap(BitConverter.ToUInt16(data, 8));
            // The value is stored in the property and the ref argument in one step; on failure
            // neither is touched.
            status = Status = swap(BitConverter.ToUInt16(data, 10));
            error = ErrorID = swap(BitConverter.ToInt16(data, 12));

            return true;
        }
    }

}
