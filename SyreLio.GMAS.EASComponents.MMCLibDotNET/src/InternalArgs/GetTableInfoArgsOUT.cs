using System;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Out parameter for GetTableInfo service.
    /// </summary>
    class GetTableInfoArgsOUT : SwapOutParam
    {
        /// <summary>
        /// The table name is a fixed 21-byte field. The array is reused and overwritten by each
        /// parse.
        /// </summary>
        private readonly byte[] name = new byte[21];       
        private UInt16 usStatus;
        private Int16 usErrorID;
        private static int size = 0;

        /// <summary>
        /// Table name
        /// </summary>
        public byte[] Name
        {
            get 
            {
                return name;
            }
        }

        /// <summary>
        /// Table name for display
        /// </summary>
        public String NameVal
        {
            get 
            {
                // All 21 bytes are decoded, so any trailing zero bytes become '\0' characters in
                // the string.
                return System.Text.Encoding.ASCII.GetString(this.Name);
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
                    // The payload is 21 + 2 + 2 = 25 bytes, so a valid reply is 33 bytes long.
                    size = 21 + 2 + 2;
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

            // The name bytes are copied raw; status then starts at offset 29, which is not 2-byte
            // aligned.
            for (int j = 0; j < 21; j++)
            {
                name[j] = data[i];
                i++;
            }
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
