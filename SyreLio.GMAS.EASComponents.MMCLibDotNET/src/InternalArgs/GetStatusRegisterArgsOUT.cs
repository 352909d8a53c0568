using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// Out parameter for GetStatusRegister service.
    /// </summary>
    class GetStatusRegisterArgsOUT : SwapOutParam
    {
        private UInt32 uiStatusRegister;
        private UInt32 uiMcsLimitRegister;
        private UInt16 usStatus;
        private Int16 usErrorID;
        private byte ucEndMotionReason;
        private byte[] cBuffer;
        /// <summary>
        /// The size is cached in a static on first use, shared by all instances.
        /// </summary>
        private static int ClassSize = 0;
        

        /// <summary>
        /// StatusRegister
        /// </summary>
        public UInt32 StaturRegister
        {
            get
            {
                return uiStatusRegister;
            }
        }

        /// <summary>
        /// MCS limit register
        /// </summary>
        public UInt32 MCSLimitRegister
        {
            get
            {
                return uiMcsLimitRegister;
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
        /// EndMotionReason
        /// </summary>
        public byte EndMotionReason
        {
            get
            {
                return ucEndMotionReason;
            }
        }

        /// <summary>
        /// Buffer
        /// </summary>
        public byte[] Buffer
        {
            get
            {
                return cBuffer;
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

                // registers, status and error (12), buffer, end motion reason (1) and padding (3)
                ClassSize += 12 + cBuffer.Length + 1 + 3;

                return ClassSize;
            }
        }

        /// <summary>
        /// Ctor
        /// </summary>
        public GetStatusRegisterArgsOUT()
        {
            // The buffer size of 32 fixes Sizeof, so changing it changes the expected reply
            // length.
            cBuffer = new byte[8 * 4];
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

            // The reported payload size at offset 2 must be 48, and the total length must be 56.
            if (swap(BitConverter.ToUInt16(data, 2)) != this.Sizeof)
            {
                return false;
            }

            if (length != (Sizeof + 8))
            {
                return false;
            }

            int i = 8;
            uiStatusRegister = swap(BitConverter.ToUInt32(data, i));
            i += sizeof(UInt32);

            uiMcsLimitRegister = swap(BitConverter.ToUInt32(data, i));
            i += sizeof(UInt32);

            usStatus = swap(BitConverter.ToUInt16(data, i));
            i += sizeof(UInt16);

            usErrorID = swap(BitConverter.ToInt16(data, i));
            i += sizeof(Int16);

            // The end motion reason is a single byte and needs no byte swap.
            ucEndMotionReason = data[i];
            i += sizeof(byte);

            // The buffer bytes are copied raw from offset 21 with no swapping; the 3 padding bytes
            // after them are skipped.
            for (int j = 0; j < cBuffer.Length; j++)
            {
                cBuffer[j] = data[i + j];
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
            bool bSuccess = DataIn(length, data);
            if (!bSuccess)
            {
                return false;
            }
            
            // Error and status are written only after a successful parse.
            error = usErrorID;
            status = usStatus;
            return true;
        }
    }

}
