/*
 * Builds the request and parses the reply for command 0x2029. The request sends one enable byte
 * for an axis. The reply returns the call status, the error ID, an axis error code and the last
 * emergency error code. ReadAxisErrorOUT checks the reply's size field and length against its
 * marshalled struct size, then reads four 2-byte fields in sequence.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	#region ReadAxisError
	internal class ReadAxisErrorIN : SwapInParam
	{
		#region Inherited Class Member

		public override ushort CommandID { get { return 0x2029; } }
		public short Length { get { return 9; } }

		#endregion
		
		/// <summary>
		/// Public field written as the single payload byte at offset 8.
		/// </summary>
		public byte Enable;

		public override byte[] DataOut()
		{
			ushort usCommandID = swap(CommandID);
			// Payload size is 9 - 8 = 1.
			short usLength = swap((short)(Length - 8));
			ushort usUnitNumber = swap(AxisReference);

			byte[] retVal = new byte[Length];

			BitConverter.GetBytes(usCommandID).CopyTo(retVal, 0);
			BitConverter.GetBytes(usLength).CopyTo(retVal, 4);
			BitConverter.GetBytes(usUnitNumber).CopyTo(retVal, 6);

			retVal[8] = Enable;

			return retVal;
		}
	}

	internal class ReadAxisErrorOUT : SwapOutParam
	{
        #region Inherited Class Member

		/// <summary>
		/// Four 2-byte fields with no padding, so Sizeof is 8 and a valid reply is 16 bytes.
		/// </summary>
		struct InnerReadAxisError
		{
			public ushort usStatus;
			public short usErrorID;
			public ushort usAxisErrorID;
            public ushort usLastEmergencyErrCode;
		}

		InnerReadAxisError dataStruct;
		/// <summary>
		/// Shared cache for Sizeof. Zero marks it as not yet computed.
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

        public ushort AxisErrorID
		{
			get { return dataStruct.usAxisErrorID; }
			private set { dataStruct.usAxisErrorID = value; }
		}

        public ushort LastEmergencyErrCode
        {
            get { return dataStruct.usLastEmergencyErrCode; }
            private set { dataStruct.usLastEmergencyErrCode = value; }
        }
		
        public ReadAxisErrorOUT()
            : base()
        {
            dataStruct = new InnerReadAxisError();
        }
        
        public override int Sizeof
		{
			get 
			{
				if(ClassSize != 0) 
					return ClassSize;
				ClassSize = Marshal.SizeOf(dataStruct);
				return ClassSize;
			}
		}

        public override bool DataIn(int length, byte[] data)
		{
			if(length < 8) return false;
			// The reply's size field at offset 2 must be 8 and the total length must be 16.
			if(swap(BitConverter.ToUInt16(data,2)) != Sizeof || length != Sizeof + 8) return false;

			// Unlike the value-first replies, status and error come first, at offsets 8 and 10.
			// The axis error follows at 12 and the emergency code at 14.
			Status = swap(BitConverter.ToUInt16(data,8));
			ErrorID = swap(BitConverter.ToInt16(data, 10));
			AxisErrorID = swap(BitConverter.ToUInt16(data, 12));
            LastEmergencyErrCode = swap(BitConverter.ToUInt16(data, 14));

			return true;
		}

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8) 
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8) 
                return false;

            // Only status and error are mirrored into the ref outputs. The axis and emergency
            // codes are reached through the properties.
            status = Status = swap(BitConverter.ToUInt16(data, 8));
            error = ErrorID = swap(BitConverter.ToInt16(data, 10));
            AxisErrorID = swap(BitConverter.ToUInt16(data, 12));
            LastEmergencyErrCode = swap(BitConverter.ToUInt16(data, 14));

            return true;
        }
	}
	#endregion
}
