using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Out parameter for GetTableList service.
    /// </summary>
    class GetTableListArgsOUT : SwapOutParam
    {
        private int handlersNumber;
        /// <summary>
        /// The reply always carries 20 handle slots; HandlersNumber tells how many are in use.
        /// </summary>
        private readonly uint[] handlers = new uint[20];
        private UInt16 usStatus;
        private Int16 usErrorID;
        private static int size = 0;

        /// <summary>
        /// Table handlers
        /// </summary>
        public uint[] Handlers
        {
            get
            {
                return handlers;
            }
        }

        /// <summary>
        /// Number of handlers
        /// </summary>
        public int HandlersNumber
        {
            get
            {
                return handlersNumber;
            }
            protected set
            {
                handlersNumber = value;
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
                if (size == 0)
                {
                    // The payload is 20 * 4 + 4 + 2 + 2 = 88 bytes, so a valid reply is 96 bytes
                    // long.
                    size = (20 *4) + 4 + 2 + 2;
                }
                return size;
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

            if (swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof)
            {
                return false;
            }

            if (length != (Sizeof + 8)) //len = sizeof + header
            {
                return false;
            }

            int i = 8;

            // All 20 slots are read so that the count that follows lands at offset 88.
            for (int j = 0; j < 20; j++)
            {
                handlers[j] = swap(BitConverter.ToUInt32(data, i));
                i += sizeof(UInt32);
            }
            // The count is taken as sent and is not checked against the 20-slot limit.
            HandlersNumber = swap(BitConverter.ToInt32(data, i));
            i += sizeof(Int32);

            usStatus = swap(BitConverter.ToUInt16(data, i));
            i += sizeof(UInt16);

            usErrorID = swap(BitConverter.ToInt16(data,i));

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
