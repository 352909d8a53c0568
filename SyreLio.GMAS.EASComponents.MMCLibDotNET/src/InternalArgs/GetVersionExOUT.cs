using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Out parameter for GetVersionExService service.
    /// </summary>
    class GetVersionExOUT : SwapOutParam
    {
        private UInt16 usStatus;
        private Int16 usErrorID;
        private string version;
        private byte[] pcData;
        private static int ClassSize = 0;

        /// <summary>
        /// Version string
        /// </summary>
        public string Version
        {
            get
            {
                return version;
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

                // The payload is a 120-byte version text plus status and error, so a valid reply
                // is 132 bytes long.
                ClassSize = 120 + 2 + 2;
                return ClassSize;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public GetVersionExOUT()
        {
            pcData = new byte[120];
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

            // In this reply, status and error come before the text, at offsets 8 and 10, and the
            // text starts at 12.
            usStatus = swap(BitConverter.ToUInt16(data, i));
            i += sizeof(UInt16);

            usErrorID = swap(BitConverter.ToInt16(data, i));
            i += sizeof(Int16);

            for (int j = 0; j < 120; j++)
            {
                pcData[j] = data[j + i];
            }

            Parse();

            return true;
        }

        /// <summary>
        /// Each byte is widened to a char one to one, and all 120 are kept, so trailing zero bytes
        /// remain in the string.
        /// </summary>
        private void Parse()
        {
            char[] chars = new char[120];
             
            for (int i = 0; i < 120; i++)
            {
                chars[i] = (char)pcData[i];                    
            }

            version = new string(chars);          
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
