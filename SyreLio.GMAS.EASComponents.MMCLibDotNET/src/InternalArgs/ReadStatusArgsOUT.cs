/*
 * Decodes the reply to a status read into a 12-byte layout: a 32-bit state word, the MMC status
 * and error, then an axis error code and a status word. Both DataIn overloads check the reply size
 * against Sizeof and read the same fixed offsets, and the ref overload also copies status and
 * error out to the caller. The values are kept in dataStruct and exposed through the properties.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadStatusArgsOUT : SwapOutParam
    {
        
        ReadStatusArgsOUT.InnerReadStatus    dataStruct;

        /// <summary>
        /// Filled by Sizeof on first use and shared by every instance; it stays 0 until then.
        /// </summary>
        private static int ClassSize = 0;

        #region Public Params 
        public UInt32 State
        {
            get {return dataStruct.uiState;}
            private set {dataStruct.uiState = value;}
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

        public UInt16 AxisErrorID
        {
            get { return dataStruct.usAxisErrorID; }
            private set { dataStruct.usAxisErrorID = value; }
        }

        public UInt16 StatusWord
        {
            get { return dataStruct.usStatusWord; }
            private set { dataStruct.usStatusWord = value; }
        }

        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                {
                    return ClassSize;
                }

                // Marshal.SizeOf of InnerReadStatus is 12 (4 + 2 + 2 + 2 + 2 with no padding), so
                // a valid reply is 8 + 12 = 20 bytes.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }
        #endregion

        #region Constructors 
        public ReadStatusArgsOUT()
        {
            dataStruct = new InnerReadStatus();
        }
        #endregion

        #region SwapOutParam Methods 
        public override bool DataIn(int length, byte[] data)
        {     		
            // expected length should be sizeof base out + mmc data size
            if ((length < 8) || (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))
            {
                // Fails for a reply under 8 bytes, for a size field at bytes 2-3 that is not 12,
                // or for a total other than 20. Nothing is assigned in that case.
                return false;
            }

            // read axis readiness
            State = swap(BitConverter.ToUInt32(data, 8));
            
            // read general MMC response
            Status = (UInt16)swap(BitConverter.ToUInt16(data, 12));

            // The reads follow the struct order at offsets 8, 12, 14, 16 and 18, and each value
            // goes through swap.
            ErrorID = swap(BitConverter.ToInt16(data, 14));

            AxisErrorID = swap(BitConverter.ToUInt16(data, 16));
            StatusWord = swap(BitConverter.ToUInt16(data, 18));

            return true;
        }


        public override bool DataIn(int length, byte[] data, ref Int16 error, ref UInt16 status)
        {     		
            // expected length should be sizeof base out + mmc data size
            if ((length < 8) || (swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))
            {
                // On failure this overload returns before touching error and status, so the
                // caller's variables keep their previous values.
                return false;
            }

            // read axis readiness
            State = swap(BitConverter.ToUInt32(data, 8));
            
            // read general MMC response
			status = Status = (UInt16)swap(BitConverter.ToUInt16(data, 12));
			// The chained assignment stores each value in the property and hands the same value to
			// the caller.
			error = ErrorID = swap(BitConverter.ToInt16(data, 14));
            
            AxisErrorID = swap(BitConverter.ToUInt16(data, 16));
            StatusWord = swap(BitConverter.ToUInt16(data, 18));

            return true;
        }
        #endregion

        #region private struct 
        /// <summary>
        /// Get read readiness ouput structure
        /// </summary>
        struct InnerReadStatus
        {
            /// <summary>
            /// readiness bits getter
            /// </summary>
            public UInt32 uiState;

            /// <summary>
            /// MMC status bits
            /// </summary>
            public UInt16 usStatus;

            /// <summary>
            /// MMC Error (InternalErrors_e)
            /// </summary>
            public Int16 sErrorID;

            public UInt16 usAxisErrorID;

            public UInt16 usStatusWord;

        }
        #endregion
    }
}
