/*
 * Decodes a recording-status reply of two 32-bit words, a status and an error code, storing all
 * four in one private struct. The properties read and write that struct's fields, and Sizeof takes
 * its marshalled size. Both DataIn overloads validate the declared and actual lengths before
 * reading the fields in struct order. The ref overload repeats the parse and also hands Status and
 * ErrorID back.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class GetRecordingStatusOUT : SwapOutParam
    {
        #region Constructor
        public GetRecordingStatusOUT()
        {
            dataStruct = new InnerGetRecordingStatus();
        }
        #endregion

        #region Data Struct from MC_DAL.h
        /// <summary>
        /// Fields follow the wire order: two 32-bit words, then a 16-bit status and a 16-bit error.
        /// </summary>
        private struct InnerGetRecordingStatus
        {
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 uiRr;
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 uiSr;
            [MarshalAs(UnmanagedType.U2)]
            public UInt16 usStatus;
            [MarshalAs(UnmanagedType.I2)]
            public Int16 usErrorID;
        }
        #endregion

        #region Members
        /// <summary>
        /// Backing store for every property, including the overridden Status and ErrorID.
        /// </summary>
        private InnerGetRecordingStatus dataStruct;

        /// <summary>
        /// Actual class size
        /// </summary>
        private static int ClassSize = 0;
        #endregion

        #region SwapOutParam
        public override Int32 Sizeof
        {
            get 
            {
                if (ClassSize != 0)
                    return ClassSize;

                // Marshal.SizeOf boxes the struct and returns its sequential layout size: 4 + 4 +
                // 2 + 2 = 12 bytes with no padding.
                ClassSize = Marshal.SizeOf(this.dataStruct);
                return ClassSize;
            }
        }

        public override bool DataIn(int length, byte[] data)
        {
            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            int preMsgLength = swap(BitConverter.ToUInt16(data, 2));

            // With Sizeof 12, only a buffer of 12 + headerItemsLength bytes whose offset-2 value
            // also reads 12 passes.
            if ((preMsgLength != Sizeof) || (length != (Sizeof + ExecArgs.headerItemsLength)))
                return false;

            int index = ExecArgs.headerItemsLength;

            // The first word becomes RecordingIndex and the second TriggerStatus.
            this.RecordingIndex = swap(BitConverter.ToUInt32(data, index));
            index += 4;

            this.TriggerStatus = swap(BitConverter.ToUInt32(data, index));
            index += 4;

            this.Status = swap(BitConverter.ToUInt16(data, index));
            index += 2;

            this.ErrorID = swap(BitConverter.ToInt16(data, index));

            return true;
        }

        /// <summary>
        /// Duplicates the overload above; both must change together.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < (int)ExecArgs.headerItemsLength)
                return false;

            int preMsgLength = swap(BitConverter.ToUInt16(data, 2));

            if ((preMsgLength != Sizeof) || (length != (Sizeof + ExecArgs.headerItemsLength)))
                return false;

            int index = ExecArgs.headerItemsLength;

            this.RecordingIndex = swap(BitConverter.ToUInt32(data, index));
            index += 4;

            this.TriggerStatus = swap(BitConverter.ToUInt32(data, index));
            index += 4;

            // An assignment's value is the value assigned, so tmpStatus gets the swapped status
            // rather than a second read of the property.
            ushort tmpStatus = 
            this.Status = swap(BitConverter.ToUInt16(data, index));
            status = tmpStatus;
            index += 2;

            short tmpError = this.ErrorID = swap(BitConverter.ToInt16(data, index));
            error = tmpError;

            return true;
        }
        #endregion

        #region Properties
        public UInt32 RecordingIndex
        {
            get { return this.dataStruct.uiRr; }
            set { this.dataStruct.uiRr = value; }
        }

        public UInt32 TriggerStatus
        {
            get { return this.dataStruct.uiSr; }
            set { this.dataStruct.uiSr = value; }
        }

        /// <summary>
        /// Command's execution command status 
        /// </summary>
        public override ushort Status
        {
            get { return this.dataStruct.usStatus; }
            protected set { this.dataStruct.usStatus = value; }
        }

        /// <summary>
        /// Command's execution error code
        /// </summary>
        public override Int16 ErrorID
        {
            get { return this.dataStruct.usErrorID; }
            protected set { this.dataStruct.usErrorID = value; }
        }

        #endregion

    }
}
