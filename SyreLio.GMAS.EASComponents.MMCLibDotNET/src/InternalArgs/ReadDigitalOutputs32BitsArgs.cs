/*
 * Builds the request and parses the reply for command 0x2030, the same command ID as
 * ReadDigitalOutputsArgsIN. Here the reply is read as a 32-bit value rather than a single byte.
 * The request sends a 32-bit output number and an enable byte, with its size taken from a
 * marshalled struct. The reply side stores its fields directly and uses a fixed size of 8 instead
 * of marshalling.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadDigitalOutputs32BitsArgsIN : SwapInParam
    {
        #region Inherited Class Member
        public override ushort CommandID { get { return 0x2030; } }
        /// <summary>
        /// int + byte padded to 8, plus the 8-byte header, gives 16 bytes. The header payload size
        /// is 8.
        /// </summary>
        public short Length { get { return (short)(Marshal.SizeOf(dataStruct) + 8); } }
        #endregion

        #region ReadDigitalOutputs32BitsIN Parameters
        struct ReadDigitalOutputs32BitsArgs
        {
            public Int32 OutputNumber; 					
            public Byte Enable;				            
        }

        ReadDigitalOutputs32BitsArgs dataStruct;
       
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

        public ReadDigitalOutputs32BitsArgsIN()
            : base()
        {
            dataStruct = new ReadDigitalOutputs32BitsArgs();
        }
        
        public override byte[] DataOut()
        {
            ushort usCommandID = swap(CommandID);
            short usLength = swap((short)(Length - 8));
            ushort usUnitNumber = swap(AxisReference);

            // The output number is swapped before being placed at offset 8.
            int iOutputNumber = swap(OutputNumber);

            byte[] retVal = new byte[Length];

            BitConverter.GetBytes(usCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(usLength).CopyTo(retVal, 4);
            BitConverter.GetBytes(usUnitNumber).CopyTo(retVal, 6);
            BitConverter.GetBytes(iOutputNumber).CopyTo(retVal, 8);
            
            // Enable is copied raw at offset 12. Bytes 13-15 remain zero.
            retVal[12] = Enable;

            return retVal;
        }
    }

    internal class ReadDigitalOutputs32BitsArgsOUT : SwapOutParam
    {
        #region Inherited Class Member

        /// <summary>
        /// These are plain fields rather than a struct, so Sizeof uses a fixed value instead of
        /// Marshal.SizeOf.
        /// </summary>
        private UInt32 ulValue;
        private ushort usStatus;
        private Int16 usErrorID;

        static int ClassSize;

        #endregion

		#region public Params

        public UInt32 Value
        {
            get { return ulValue; }
            private set { ulValue = value; }
        }

        public override ushort Status
        {
            get { return usStatus; }
            protected set { usStatus = value; }
        }

        public override short ErrorID
        {
            get { return usErrorID; }
            protected set { usErrorID = value; }
        }

        #endregion
        
        public override int Sizeof
		{
			get 
			{
                if (ClassSize != 0)
                    return ClassSize;
                // 8 = 4-byte value + 2-byte status + 2-byte error, matching the offsets read in
                // DataIn. A valid reply is 16 bytes.
                ClassSize = 8;
				return ClassSize;
			}
		}
        
        public override bool DataIn(int length, byte[] data)
		{
            if (length < 8)
                return false;

            // A 14-byte reply in the single-byte form fails here, because both the size field and
            // the total length differ.
            if ((int)swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            // Value at offset 8, status at 12, error at 14.
            Value = swap(BitConverter.ToUInt32(data, 8));
            Status = swap(BitConverter.ToUInt16(data, 12));
            ErrorID = swap(BitConverter.ToInt16(data, 14));

            return true;
		}
        
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)
                return false;

            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            Value = swap(BitConverter.ToUInt32(data, 8));
            status = Status = swap(BitConverter.ToUInt16(data, 12));
            // Ref outputs are assigned only after both checks pass.
            error = ErrorID = swap(BitConverter.ToInt16(data, 14));

            return true;
        }
	}
}
