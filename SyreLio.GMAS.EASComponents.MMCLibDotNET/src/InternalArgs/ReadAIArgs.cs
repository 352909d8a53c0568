/*
 * Builds the request and parses the reply for command 0x20AD. The request carries a one-byte index
 * for one axis, and the reply returns a signed 16-bit value with status and error codes.
 * ReadAIArgsIN.DataOut writes an 8-byte header (command ID, payload size, axis reference) followed
 * by the index byte. ReadAIArgsOUT.DataIn checks the reply's size field and total length against
 * the marshalled size of its struct, then fills Value, Status and ErrorID from fixed offsets.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class ReadAIArgsIN : SwapInParam
    {
        #region Inherited Class Member

        public override ushort CommandID { get { return 0x20AD; } }
        /// <summary>
        /// Total request size is the 8-byte header plus one payload byte.
        /// </summary>
        public short Length { get { return 9; } }

        #endregion

        private byte _index;

        public byte Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public override byte[] DataOut()
        {
            ushort usCommandID = swap(CommandID);
            // The header carries only the payload size, 9 - 8 = 1. Bytes 2-3 are never written and
            // stay zero.
            short usLength = swap((short)(Length - 8));
            ushort usUnitNumber = swap(AxisReference);

            byte[] retVal = new byte[Length];

            BitConverter.GetBytes(usCommandID).CopyTo(retVal, 0);
            BitConverter.GetBytes(usLength).CopyTo(retVal, 4);
            BitConverter.GetBytes(usUnitNumber).CopyTo(retVal, 6);

            // The index is copied as a raw byte after the header, with no swap.
            retVal[8] = _index;

            return retVal;
        }
    }

    internal class ReadAIArgsOUT : SwapOutParam
    {
        #region Inherited Class Member

        struct InnerReadAI
        {
            public short				sValue;
            public ushort				usStatus;
            public short				usErrorID;
        }

        InnerReadAI dataStruct;
        /// <summary>
        /// Cached marshalled size shared by every instance of this class. Zero means it has not
        /// been computed yet.
        /// </summary>
        static int ClassSize;
        #endregion

        public Int16 Value
        {
            get { return dataStruct.sValue; }
            private set { dataStruct.sValue = value; }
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

        public ReadAIArgsOUT()
            : base()
        {
            dataStruct = new InnerReadAI();
        }

        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                // The struct has three 2-byte fields, so this is 6, and a valid reply is 6 + 8 =
                // 14 bytes.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < 8)
                return false;
            // The size field at offset 2 must read 6 and the whole buffer must be 14 bytes. Any
            // other reply returns false before a property is touched.
            if ((int)swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            Value = swap(BitConverter.ToInt16(data, 8));
            Status = swap(BitConverter.ToUInt16(data, 10));
            ErrorID = swap(BitConverter.ToInt16(data, 12));

            return true;
        }

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < 8)
                return false;
            if ((int)swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + 8)
                return false;

            Value = swap(BitConverter.ToInt16(data, 8));
            status = Status = swap(BitConverter.ToUInt16(data, 10));
            // The ref outputs receive the same values as the properties. On a rejected reply they
            // keep whatever the caller passed in.
            error = ErrorID = swap(BitConverter.ToInt16(data, 12));

            return true;
        }
    }
}
