/*
 * Builds the request and parses the reply for command 0x2030. The request sends a 32-bit output
 * number and an enable byte for one axis. The reply carries status, error and a one-byte value.
 * Sizes on both sides come from marshalled private structs, so the lengths include alignment
 * padding. The reply layout puts status and error before the value byte.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadDigitalOutputsArgsIN : SwapInParam
    {
        #region Inherited Class Member
        /// <summary>
        /// Same command ID and request layout as ReadDigitalOutputs32BitsArgsIN; only the reply
        /// parsing differs.
        /// </summary>
        public override ushort CommandID { get { return 0x2030; } }
        /// <summary>
        /// 5-byte struct padded to 8, plus the 8-byte header, gives 16 bytes.
        /// </summary>
        public short Length { get { return (short)(Marshal.SizeOf(dataStruct)+8); } }
        #endregion

        #region ReadDigitalOutputsIN Parameters
        struct ReadDigitalOutputsArgs
        {
            public Int32 OutputNumber; 					
            public Byte Enable;				            
        }

        ReadDigitalOutputsArgs dataStruct;
       
        public int OutputNumber
        {
            get { return dataStruct.OutputNumber; }
            set { dataStruct.OutputNumber = value; }
        }

        public byte Enable
        {
            get { return dataStruct.Enable; }
            set { dataStruct.Enable = value; }
        }
        #endregion

        public ReadDigitalOutputsArgsIN()
            : base()
        {
            dataStruct = new ReadDigitalOutputsArgs();
        }
        
        public override byte[] DataOut()
        {
            ushort usCommandID = swap(CommandID);
            short usLength = swap((short)(Length - 8));
            ushort usUnitNumber = swap(AxisReference);

            // Only the output number is swapped. The enable byte is written raw at offset 12.
            int iOutputNumber = swap(OutputNumber);

            byte[] retVal = new byte[Length];

            BitConverter.GetBytes(usCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(usLength).CopyTo(retVal, 4);
            BitConverter.GetBytes(usUnitNumber).CopyTo(retVal, 6);
            BitConverter.GetBytes(iOutputNumber).CopyTo(retVal, 8);
            
            retVal[12] = Enable;

            return retVal;
        }
    }
    
    internal class ReadDigitalOutputsArgsOUT : SwapOutParam
    {
        #region Inherited Class Member

        /// <summary>
        /// 2 + 2 + 1 = 5 bytes, padded to 6. The reply is expected to be 14 bytes, which rejects
        /// the 16-byte 32-bit form.
        /// </summary>
        struct InnerReadDigitalOutputs
        {
            public ushort usStatus;
            public short usErrorID;
            public byte ucValue;
        }

        InnerReadDigitalOutputs dataStruct;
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

        public ReadDigitalOutputsArgsOUT() : 
            base()
		{
            dataStruct = new InnerReadDigitalOutputs();
		}
        
        public override int Sizeof
		{
			get 
			{
                if (ClassSize != 0)
                    return ClassSize;
                // Computed once and shared by all instances of this class.
                ClassSize = Marshal.SizeOf(dataStruct);
				return ClassSize;
			}
		}
        
        public override bool DataIn(int length, byte[] data)
		{
            if (length < 8)
                return false;

            // The size field at offset 2 must read 6 and the total length must be 14.
            if ((int)swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            Status = swap(BitConverter.ToUInt16(data, 8));
            ErrorID = swap(BitConverter.ToInt16(data, 10));

            // The value byte at offset 12 needs no swap. Byte 13 is padding and is ignored.
            Value = data[12];
                       
            return true;
		}
        
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)
                return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            status = Status = swap(BitConverter.ToUInt16(data, 8));
            // Status and error reach the caller through the ref parameters. Value is read only via
            // the property.
            error = ErrorID = swap(BitConverter.ToInt16(data, 10)); 

            Value = data[12];
                       
            return true;
        }
	}
}
