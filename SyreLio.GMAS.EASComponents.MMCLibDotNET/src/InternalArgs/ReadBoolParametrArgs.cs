/*
 * Builds the request and parses the reply for command 0x202B. The request identifies a parameter
 * by number and array index, plus an enable byte. The request length comes from the marshalled
 * size of a private struct that also stores the three inputs, so padding is sent as part of the
 * payload. ReadBoolParametrOUT checks the reply's size and length against its own struct, then
 * reads a 32-bit value, status and error.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadBoolParametrIN : SwapInParam
    {
        #region Inherited Class Member

        public override ushort CommandID { get { return 0x202B; } }
        /// <summary>
        /// Computed from the marshalled struct: 4 + 4 + 1 = 9, padded to 12 by 4-byte alignment.
        /// That makes the request 20 bytes.
        /// </summary>
        public short Length { get { return (short)(Marshal.SizeOf(dataStruct) + 8); } }

        #endregion

        /// <summary>
        /// Holds the caller's inputs and defines the payload size. DataOut serializes the fields
        /// one by one rather than marshalling this struct.
        /// </summary>
        struct ReadBoolParametr
        {
            public uint ParameterNumber;
            public int ParameterArrIndex; 
            public byte Enable;				
        }
        
        ReadBoolParametr dataStruct;

        public uint ParameterNumber
        {
            get { return dataStruct.ParameterNumber; }
            set { dataStruct.ParameterNumber = value; }
        }

        public int ParameterArrIndex
        {
            get { return dataStruct.ParameterArrIndex; }
            set { dataStruct.ParameterArrIndex = value; }
        }

        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }
          
        public ReadBoolParametrIN()
            : base()
        {
            dataStruct = new ReadBoolParametr();
        }

        public override byte[] DataOut()
        {
            ushort usCommandID = swap(CommandID);
            // The header payload size is 20 - 8 = 12, which includes three padding bytes.
            short usLength = swap((short)(Length - 8));
            ushort usUnitNumber = swap(AxisReference);

            uint ulParamNum = swap(ParameterNumber);
            // Both 4-byte fields pass through swap before being copied. The enable byte is written
            // raw.
            int iParamArrIndex = swap(ParameterArrIndex);

            byte[] retVal = new byte[Length];

            BitConverter.GetBytes(usCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(usLength).CopyTo(retVal, 4);
            BitConverter.GetBytes(usUnitNumber).CopyTo(retVal, 6);
            BitConverter.GetBytes(ulParamNum).CopyTo(retVal, 8);
            BitConverter.GetBytes(iParamArrIndex).CopyTo(retVal, 12);

            // Enable sits at offset 16. Bytes 17-19 are left as zero padding.
            retVal[16] = Enable;

            return retVal;
        }
    }

    internal class ReadBoolParametrOUT : SwapOutParam
    {

        #region Inherited Class Member

        /// <summary>
        /// uint + ushort + short gives 8 bytes with no padding, so a valid reply is 16 bytes.
        /// </summary>
        struct InnerReadBoolParametr
        {
            public uint ulValue;
            public ushort usStatus;
            public short usErrorID;
        }

        InnerReadBoolParametr dataStruct;
        static int ClassSize;

        #endregion


        public UInt32 Value
        {
            get { return dataStruct.ulValue; }
            private set { dataStruct.ulValue = value; }
        }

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

        public ReadBoolParametrOUT()
            : base()
        {
            dataStruct = new InnerReadBoolParametr();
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

        /// <summary>
        /// Rejects buffers shorter than a header before reading the size field at offset 2.
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;
            if ((int)swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            // The value is read as a full 32-bit field at offset 8, with status at 12 and error at
            // 14.
            Value = swap(BitConverter.ToUInt32(data, 8));
            Status = swap(BitConverter.ToUInt16(data, 12));
            ErrorID = swap(BitConverter.ToInt16(data, 14));

            return true;
        }
        
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8) 
                return false;
            // Same checks as the plain overload: size field 8 and total length 16.
            if (swap(BitConverter.ToUInt16(data,2)) != Sizeof || length != Sizeof + 8) 
                return false;

            Value = swap(BitConverter.ToUInt32(data, 8));
            status = Status = swap(BitConverter.ToUInt16(data, 12));
            error = ErrorID = swap(BitConverter.ToInt16(data, 14));

            return true;
        }
    }
}
