/*
 * Builds the request and parses the reply for command 0x206A. The request carries only an enable
 * byte for one axis. The reply returns a 32-bit value followed by status and error codes.
 * ReadDigitalInputsArgsOUT sizes the reply from its marshalled struct and rejects any reply whose
 * size field or length differs from it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadDigitalInputsArgsIN : SwapInParam
    {
        #region Inherited Class Member

        public override ushort CommandID { get { return 0x206A; } }
        /// <summary>
        /// Header plus one enable byte; the payload size written is 1.
        /// </summary>
        public short Length { get { return 9; } }

        #endregion

        /// <summary>
        /// Public field copied raw to offset 8.
        /// </summary>
        public Byte Enable;

        public override byte[] DataOut()
        {
            ushort usCommandID = swap(CommandID);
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

    internal class ReadDigitalInputsArgsOUT : SwapOutParam
    {
        #region Inherited Class Member

        /// <summary>
        /// uint + ushort + short gives 8 bytes, so a valid reply is 16 bytes.
        /// </summary>
        struct InnerReadDigitalInputs
        {
            public uint ulValue;
            public ushort usStatus;
            public short usErrorID;
        }

        InnerReadDigitalInputs dataStruct;
        /// <summary>
        /// Cached per class on first Sizeof call.
        /// </summary>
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

        public ReadDigitalInputsArgsOUT() : 
            base()
        {
            dataStruct = new InnerReadDigitalInputs();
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

            // The size field at offset 2 must read 8 and the total length must be 16.
            if ((int)swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            // The value comes first at offset 8, with status at 12 and error at 14.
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

            // Decodes like the plain overload and also hands status and error back through the ref
            // parameters.
            Value = swap(BitConverter.ToUInt32(data, 8));
            status = Status = swap(BitConverter.ToUInt16(data, 12));
            error = ErrorID = swap(BitConverter.ToInt16(data, 14));

            return true;
        }
    }
}
