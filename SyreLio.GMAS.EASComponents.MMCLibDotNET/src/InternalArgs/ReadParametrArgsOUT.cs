using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Parametrs for build of ReadParametrArgs OUT
    /// </summary>
    internal class ReadParametrArgsOUT : SwapOutParam
    {
        /// <summary>
        /// The read value (RespData)
        /// </summary>
        private InnerReadParametr dataStruct;

        /// <summary>
        /// Marshalled size of InnerReadParametr, computed once and shared by all instances; 0 means
        /// it has not been measured yet.
        /// </summary>
        private static int ClassSize = 0;

        #region Public Params 
        /// <summary>
        /// The read value (RespData)
        /// </summary>
        public double Value
        {
            get { return dataStruct.dbValue; }
            private set { dataStruct.dbValue = value; }
        }
        #endregion

        #region SwapOutParam Overrides 
        public override UInt16 Status
        {
            get { return dataStruct.usStatus; }
            protected set { dataStruct.usStatus = value; }
        }

        public override Int16 ErrorID
        {
            get { return dataStruct.sErrorID; }
            protected set { dataStruct.sErrorID = value; }
        }


        /// <summary>
        /// Payload size expected from the controller for this reply. DataIn checks it against the
        /// size field in bytes 2-3 and against the total length minus the 8-byte header.
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                {
                    return ClassSize;
                }

                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }
        #endregion

        #region Constructors 
        /// <summary>
        /// Default constructor
        /// </summary>
        public ReadParametrArgsOUT()
        {
            dataStruct = new InnerReadParametr();
        }
        #endregion

        #region SwapOutParam Methods 
        /// <summary>
        /// Convert data from binary to structures
        /// </summary>
        /// <param name="length">length of data array</param>
        /// <param name="data">array of parameter data byte[] </param>
        /// <returns>true if parsing completed succssesfuly, false otherwise</returns>
        public override bool DataIn(int length, byte[] data)
        {
            // The payload starts after the 8-byte header: the double at offset 8, status at 16 and
            // error at 18.
            int ptr = 8;

            // expected length should be sizeof base out + mmc data size
            if ((length < 8) || (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))
            {
                // A short or mis-sized packet is rejected before any field is read, so Value,
                // Status and ErrorID keep their previous values.
                return false;
            }

            // read value
            double dbValue;
            // SwapIn converts the double from the controller's byte order.
            SwapIn(data, ptr, out dbValue);
            this.Value = dbValue;
            ptr += 8;

            // read general MMC response
            this.Status = (UInt16)swap(BitConverter.ToUInt16(data, ptr));

            ptr += 2;
            this.ErrorID = swap(BitConverter.ToInt16(data, ptr));

            return true;
        }


        /// <summary>
        /// Same parse as DataIn(int, byte[]), but status and error are also handed to the caller.
        /// On a rejected packet the caller's values are left untouched.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {
            int ptr = 8;
            double dbValue;

            // expected length should be sizeof base out + mmc data size
            if ((length < 8) || (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))
            {
                return false;
            }

            // read value
            SwapIn(data, ptr, out dbValue);
            this.Value = dbValue;
            ptr += 8;

            // read general MMC response
            status = this.Status = (UInt16)swap(BitConverter.ToUInt16(data, ptr));

            ptr += 2;
            error = this.ErrorID = swap(BitConverter.ToInt16(data, ptr));

            return true;
        }
        #endregion

        #region private struct 
        /// <summary>
        /// The reading results
        /// </summary>
        struct InnerReadParametr
        {
            /// <summary>
            /// The read value
            /// </summary>
            public double dbValue;

            /// <summary>
            /// MMC status bits
            /// </summary>
            public UInt16 usStatus;

            /// <summary>
            /// MMC Error (InternalErrors_e)
            /// </summary>
            public Int16 sErrorID;
        }
        #endregion
    }
}
