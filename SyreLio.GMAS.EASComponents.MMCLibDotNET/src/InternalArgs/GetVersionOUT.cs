using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Out parameter for GetVersionService service.
    /// </summary>
    class GetVersionOUT : SwapOutParam
    {
        /// <summary>
        /// The field order defines the reply layout: 4 + 2 + 2 + 4 bytes makes a 12-byte payload
        /// through Marshal.SizeOf, and a 20-byte reply.
        /// </summary>
        private struct InnerGetVersion
        {
            public UInt32 uiUbootVer;
            public UInt16 usStatus;
            public Int16 usErrorID;
            public byte  cFirst;
            public byte  cSecond;
            public byte  cThird;
            public byte  cFourth;
        }
        private InnerGetVersion dataStruct;

        /// <summary>
        /// The size is cached in a static on first use, shared by all instances.
        /// </summary>
        private static int ClassSize = 0;

        /// <summary>
        /// UbootVersion
        /// </summary>
        public UInt32 UbootVer
        {
            get
            {
                return dataStruct.uiUbootVer;
            }

            set
            {
                dataStruct.uiUbootVer = value;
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
                return dataStruct.usErrorID;
            }
            protected set
            {
                dataStruct.usErrorID = value;
            }
        }

        /// <summary>
        /// First
        /// </summary>
        public byte First
        {
            get
            {
                return dataStruct.cFirst;
            }

            set
            {
                dataStruct.cFirst = value;
            }
        }
 
        /// <summary>
        /// Second
        /// </summary>
        public byte Second
        {
            get
            {
                return dataStruct.cSecond;
            }

            set
            {
                dataStruct.cSecond = value;
            }
        }
  
        /// <summary>
        /// Third
        /// </summary>
        public byte Third
        {
            get
            {
                return dataStruct.cThird;
            }

            set
            {
                dataStruct.cThird = value;
            }
        }

        /// <summary>
        /// Fourth
        /// </summary>
        public byte Fourth
        {
            get
            {
                return dataStruct.cFourth;
            }

            set
            {
                dataStruct.cFourth = value;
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

                ClassSize =  Marshal.SizeOf(dataStruct); 
                 return ClassSize;
                
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public GetVersionOUT()
        {
            dataStruct = new InnerGetVersion();  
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

            UbootVer = swap(BitConverter.ToUInt32(data, 8));
            Status = swap(BitConverter.ToUInt16(data, 12));
            ErrorID = swap(BitConverter.ToInt16(data, 14));
            // The four version bytes at offsets 16 to 19 are single bytes and are not swapped.
            First = data[16];
            Second = data[17];
            Third = data[18];
            Fourth = data[19];
            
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
            // This overload repeats the parse of DataIn(int, byte[]) instead of calling it, so
            // offsets must be kept in step in both.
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

            UbootVer = swap(BitConverter.ToUInt32(data, 8));
            status = Status = swap(BitConverter.ToUInt16(data, 12));
            error = ErrorID = swap(BitConverter.ToInt16(data, 14));
            First = data[16];
            Second = data[17];
            Third = data[18];
            Fourth = data[19];

            return true;
        }
    }

}
