/*
 * Builds the request and parses the reply for command 0x2033 on one axis. The request sends a
 * single enable byte after the 8-byte header. The reply carries a double, exposed as Position,
 * plus status and error codes. ReadActualVelocityOUT checks the reply length against the padded
 * marshalled size of its struct before decoding. Both DataIn overloads decode the same way; the
 * second also copies status and error to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadActualVelocityIN : SwapInParam
    {
        #region Inherited Class Member

        public override ushort CommandID { get { return 0x2033; } }
        public short Length { get { return 9; } }

        #endregion

        /// <summary>
        /// Sent unchanged as the only payload byte, at offset 8.
        /// </summary>
        public Byte ucEnable;
        
        public override byte[] DataOut()
        {
            ushort usCommandID = swap(CommandID);
            // Payload size 1 goes into the header at offset 4. Offset 2 is left zero.
            short usLength = swap((short)(Length - 8));
            ushort usUnitNumber = swap(AxisReference);

            byte[] retVal = new byte[Length];

            BitConverter.GetBytes(usCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(usLength).CopyTo(retVal, 4);
            BitConverter.GetBytes(usUnitNumber).CopyTo(retVal, 6);

            retVal[8] = ucEnable;

            return retVal;
        }
    }

    
    internal class ReadActualVelocityOUT : SwapOutParam
    {
        #region Inherited Class Member

        /// <summary>
        /// The marshalled size is 16, not 12. The double's 8-byte alignment pads the two trailing
        /// 2-byte fields up to a multiple of 8.
        /// </summary>
        struct InnerReadActualVelocity
        {
            public double Position;
            public ushort usStatus;
            public short usErrorID;
        }

        InnerReadActualVelocity dataStruct;
        static int ClassSize;

        #endregion

        public double Position
        {
            get { return dataStruct.Position; }
            private set { dataStruct.Position = value; }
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
        
        public ReadActualVelocityOUT() : base()
        {
            dataStruct = new InnerReadActualVelocity();
        }
                
        public override int Sizeof
        {
            get 
			{
                if (ClassSize != 0)
                    return ClassSize;
                // Computed on first use and then reused by every instance, since the struct layout
                // never changes.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;
            if ((int)swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)		//16 + 8
                return false;

            double positionLoc;
            // The double at offset 8 is read through the base helper SwapIn into a local, then
            // stored via the private setter.
            SwapIn(data, 8, out positionLoc);
            Position = positionLoc;

            // Status and error follow the double at offsets 16 and 18. Bytes 20-23 are padding and
            // are not read.
            Status = swap(BitConverter.ToUInt16(data, 16));
            ErrorID = swap(BitConverter.ToInt16(data, 18));

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // A reply failing either check returns false before any property or ref parameter is
            // assigned.
            if (length < 8)
                return false;
            if ((int)swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            double positionLoc;
            SwapIn(data, 8, out positionLoc);
            Position = positionLoc;

            status = Status = swap(BitConverter.ToUInt16(data, 16));
            error = ErrorID = swap(BitConverter.ToInt16(data, 18));

            return true;
        }
    }
}
