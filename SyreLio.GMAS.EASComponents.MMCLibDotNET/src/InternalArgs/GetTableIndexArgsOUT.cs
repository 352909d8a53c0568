using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Out parameter for GetTableIndex service.
    /// </summary>
    class GetTableIndexArgsOUT : SwapOutParam
    {
        private UInt32 ulCurrentIndex;
        private UInt16 usStatus;
        private Int16 usErrorID;
        /// <summary>
        /// The size is cached in a static on first use, shared by all instances.
        /// </summary>
        private static int ClassSize = 0;

        /// <summary>
        /// CurrentIndex
        /// </summary>
        public UInt32 CurrentIndex
        {
            get
            {
                return ulCurrentIndex;
            }

        }

        /// <summary>
        /// Status
        /// </summary>
        public override UInt16 Status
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
        /// Returned Error ID.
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

                // The payload is 4 + 2 + 2 = 8 bytes, so a valid reply is 16 bytes long.
                ClassSize += sizeof(UInt32);
                ClassSize += sizeof(UInt16);
                ClassSize += sizeof(Int16); 

                return ClassSize;
            }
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

            // The payload size reported at offset 2 must match Sizeof, or the reply is rejected.
            if (swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof)
            {
                return false;
            }

            if (length != (Sizeof + 8)) //len = sizeof + header
            {
                return false;
            }

            int i = 8;
            // The current index comes first, at offset 8, followed by status and then the error
            // ID.
            ulCurrentIndex = swap(BitConverter.ToUInt32(data, i));
            i += sizeof(UInt32);
            usStatus = swap(BitConverter.ToUInt16(data, i));
            i += sizeof(UInt16);
            usErrorID = swap(BitConverter.ToInt16(data, i)); 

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
            // Error and status are written only after a successful parse.
            if (!DataIn(length, data))
            {
                return false;
            }

            error = usErrorID;
            status = usStatus;
            return true;
        }
    }
}
