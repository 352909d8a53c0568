/*
 * Builds the request and parses the reply for command 0x202F. The request sends a 32-bit input
 * number and an enable byte for one axis. The reply carries status, error and a one-byte value.
 * Both request and reply sizes come from marshalled private structs, so padding bytes count toward
 * the lengths sent and expected. The reply struct puts status and error first and the value byte
 * last.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadDigitalInputArgsIN : SwapInParam
    {
        #region Inherited Class Member
        public override ushort CommandID { get { return 0x202F; } }
        /// <summary>
        /// The struct is int + byte = 5 bytes, padded to 8. That makes the request 16 bytes with a
        /// payload size of 8.
        /// </summary>
        public short Length { get { return (short)(Marshal.SizeOf(dataStruct) + 8); } }
        #endregion

        #region ReadDigitalInputsIN Paramteres

        struct ReadDigitalInputArgs
        {
            public Int32 InputNumber; 					
            public Byte Enable;				            
        }

        ReadDigitalInputArgs dataStruct;
        
        public int InputNumber
        {
            get { return dataStruct.InputNumber; }
            set { dataStruct.InputNumber = value; }
        }

        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }
        #endregion

        public ReadDigitalInputArgsIN()
            : base()
        {
            dataStruct = new ReadDigitalInputArgs();
        }
        
        public override byte[] DataOut()
        {
            ushort usCommandID = swap(CommandID);
            short usLength = swap((short)(Length - 8));
            ushort usUnitNumber = swap(AxisReference);

            // Only the 4-byte input number passes through swap. The enable byte is copied as is.
            int iInputNumber = swap(InputNumber);

            byte[] retVal = new byte[Length];

            BitConverter.GetBytes(usCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(usLength).CopyTo(retVal, 4);
            BitConverter.GetBytes(usUnitNumber).CopyTo(retVal, 6);
            BitConverter.GetBytes(iInputNumber).CopyTo(retVal, 8);
            
            // Enable goes at offset 12. Bytes 13-15 stay zero as padding.
            retVal[12] = Enable;

            return retVal;
        }
    }
    
    internal class ReadDigitalInputArgsOUT : SwapOutParam
    {
        #region Inherited Class Member

        /// <summary>
        /// 2 + 2 + 1 = 5 bytes, padded to 6 by 2-byte alignment. A valid reply is therefore 14
        /// bytes.
        /// </summary>
        struct InnerReadDigitalInput
        {
            public ushort usStatus;
            public short usErrorID;
            public byte ucValue;
        }

        InnerReadDigitalInput dataStruct;
        /// <summary>
        /// Shared cache for the marshalled reply size. Zero means not yet computed.
        /// </summary>
        static int ClassSize;
        #endregion
        
        public override ushort Status
        {
            get { return dataStruct.usStatus; }
            protected set { dataStruct.usStatus = value; }
        }

        public override short ErrorID
        {
            get { return dataStruct.usErrorID; }
            protected set { dataStruct.usErrorID = value; }
        }


        public Byte Value
        {
            get { return dataStruct.ucValue; }
            private set { dataStruct.ucValue = value; }
        }

        public ReadDigitalInputArgsOUT() : base()
        {
            dataStruct = new InnerReadDigitalInput();
		}

        
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;

            // Requires the size field at offset 2 to read 6 and the buffer to be exactly 14 bytes.
            if ((int)swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            Status = swap(BitConverter.ToUInt16(data, 8));
            ErrorID = swap(BitConverter.ToInt16(data, 10));

            // The single byte at offset 12 is taken as is, since one byte has no byte order. Byte
            // 13 is padding.
            Value = data[12];
                       
            return true;
        }
        
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)
                return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            // Status and error are mirrored into the ref outputs. Value stays reachable only
            // through its property.
            status = Status = swap(BitConverter.ToUInt16(data, 8));
            error = ErrorID = swap(BitConverter.ToInt16(data, 10));

            Value = data[12];
                       
            return true;
        }
    }
}
