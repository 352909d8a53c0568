// File:    SendReceiveCAN_rawdata.cs
// Created: Wednesday, September 21 2014
// Purpose: Definition of Class SendReceiveCAN_rawdata
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs {
    /// <summary>
    /// Reply holder for the raw CAN send/receive call. Only status and error are read from the
    /// frame; the other fields of the inner struct are set through properties or keep their
    /// defaults until GetResult copies them out.
    /// </summary>
    internal class SendReceiveCANRawDataOUT : SwapOutParam {
        private InnerSendReceiveCANRawData dataStruct;
        private struct InnerSendReceiveCANRawData {
            public ushort usFunctionID;
            public ushort usNumerator;
            public ushort usDatasize;
            public ushort usPadding;
            public ushort usStatus;
            public short usErrorid;
            public ushort usCOB_ID;
            public ushort usAxisRef;
            public byte data_length;
            public byte[] data;
        }
        struct MMC_SENDRAWDATA_OUT
        {
            public ushort usStatus;		// MMC_SENDRAWDATA error status
            public short usErrorID;		// Axis status
        } 

        /// <summary>
        /// Shared by all instances. Zero means not yet computed, and the first Sizeof read fixes it
        /// at 4.
        /// </summary>
        private static int ClassSize = 0;

        /// <summary>
        /// Payload size after the 8-byte header is a ushort status plus a short error, 2 + 2 = 4
        /// bytes, so DataIn accepts only a 12-byte reply.
        /// </summary>
        public override int Sizeof {
            get {
                if (ClassSize != 0)
                    return ClassSize;

                ClassSize = sizeof(ushort); //Status
                ClassSize += sizeof(short); //Error
                return ClassSize;
            }
        }

        public byte[] Data {
            get { return dataStruct.data; }
            private set { dataStruct.data = value; }
        }

        public byte DataLength {
            get { return dataStruct.data_length; }
            set { dataStruct.data_length = value; }
        }

        public override ushort Status {
            get { return dataStruct.usStatus; }
            protected set { dataStruct.usStatus = value; }
        }

        public override short ErrorID {
            get { return dataStruct.usErrorid; }
            protected set { dataStruct.usErrorid = value; }
        }

        public ushort COB_ID {
            get { return dataStruct.usCOB_ID; }
            set { dataStruct.usCOB_ID = value; }
        }

        public ushort Numerator {
            get { return dataStruct.usNumerator; }
            set { dataStruct.usNumerator = value; }
        }

        public SendReceiveCANRawDataOUT() {
            dataStruct = new InnerSendReceiveCANRawData();
            // Data starts as an 8-byte buffer rather than null.
            dataStruct.data = new Byte[8];
        }

        /// <summary>
        /// The reply is rejected unless it has a full header, the ushort at offset 0 matches the
        /// Numerator set before the call, the ushort at offset 2 equals Sizeof and the total length
        /// is exactly 12. If all checks pass, status comes from offsets 8–9 and error from 10–11.
        /// </summary>
        public override bool DataIn(int length,byte[] data) {
            int bytecount = 8;
            if (length < 8) 
                return false;
            if (swap(BitConverter.ToUInt16(data, 0)) != Numerator)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            if (length != Sizeof + 8)
                return false;

            this.dataStruct.usStatus = swap(BitConverter.ToUInt16(data, bytecount));bytecount += sizeof(short);

            this.dataStruct.usErrorid = swap(BitConverter.ToInt16(data, bytecount));

            return true;
        }

        /// <summary>
        /// Uses the same checks and offsets as the other overload, but writes status and error only
        /// to the ref arguments and leaves this object's fields unchanged.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status) {
            int bytecount = 8;
            if (length < 8)
                return false;

            if (swap(BitConverter.ToUInt16(data, 0)) != Numerator)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            if (length != Sizeof + 8)
                return false;

            status = swap(BitConverter.ToUInt16(data, bytecount)); bytecount += sizeof(short);

            error = swap(BitConverter.ToInt16(data, bytecount));

            return true;
        }

        /// <summary>
        /// Takes a snapshot of every inner field, including Data and DataLength as set through
        /// properties. Call it after the two-argument DataIn so that Status and ErrorID hold the
        /// reply values.
        /// </summary>
        public SendReceiveCANRawData GetResult() {
            return new SendReceiveCANRawData(dataStruct.usFunctionID,dataStruct.usNumerator,dataStruct.usDatasize,
                dataStruct.usPadding,dataStruct.usStatus,dataStruct.usErrorid,dataStruct.usCOB_ID,dataStruct.usAxisRef,
                dataStruct.data_length,dataStruct.data);
        }
    }
}
