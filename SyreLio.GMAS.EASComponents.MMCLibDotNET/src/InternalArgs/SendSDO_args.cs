// File:    SendSDO_args.cs
// Created: Wednesday, December 07, 2016 4:23:50 PM
// Purpose: Definition of Class SendSDO_args

using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs {
    /// <summary>
    /// The MMC Send SDO Call Definition
    /// </summary>
    internal class SendSDOArgsIN : SwapInParam {
        /// <summary>
        /// The fields total 14 bytes, but Marshal.SizeOf pads a sequential struct to its 4-byte
        /// alignment. That gives 16, so Length works out to 16 + 8 = 24.
        /// </summary>
        private struct SendSDOArgs {
            public Int32 lData;                 // For SDO download, the value to be downloaded, for upload -  Ignored. 
            public UInt32 ulDataLength;          // For SDO download, the length in bytes of the data. For upload, the number of bytes that were read.
            public UInt16 usSlaveID;				   // Target node number.
            public UInt16 usIndex;			      // Index of the SDO in the object directory.
            public byte ucSubIndex;            // SubIndex of the SDO in the object directory.
            public byte ucService;			      // Read/write.
        }


        private SendSDOArgs dataStruct;

        public override ushort CommandID {
            get { return (ushort)BasicCommandsID.MMC_SENDSDO; }
        }
        /// <summary>
        /// Recomputed on every read from the struct layout. The payload length sent in the header
        /// is Length - 8.
        /// </summary>
        public Int16 Length { get { return ((Int16)(Marshal.SizeOf(dataStruct) + 8)); } }

        public Int32 Data {
            get { return dataStruct.lData; }
            set { dataStruct.lData = value; }
        }

        public uint DataLength {
            get { return dataStruct.ulDataLength; }
            set { dataStruct.ulDataLength = value; }
        }

        public UInt16 SlaveID {
            get { return dataStruct.usSlaveID; }
            set { dataStruct.usSlaveID = value; }
        }

        public UInt16 Index {
            get { return dataStruct.usIndex; }
            set { dataStruct.usIndex = value; }
        }

        public Byte SubIndex {
            get { return dataStruct.ucSubIndex; }
            set { dataStruct.ucSubIndex = value; }
        }

        public byte Service {
            get { return dataStruct.ucService; }
            set { dataStruct.ucService = value; }
        }


        public SendSDOArgsIN() {
            dataStruct = new SendSDOArgs();
        }

        /// <summary>
        /// The command id is written at both offset 0 and offset 2, the payload length at 4 and the
        /// axis reference at 6. The payload puts data at 8, data length at 12, slave id at 16,
        /// index at 18, subindex at 20 and service at 21; the last two bytes of the 24-byte buffer
        /// stay zero.
        /// </summary>
        public override byte[] DataOut() {
            UInt16 command_id = swap(CommandID);
            Int16 length = swap((short)(Length - 8));
            UInt16 axisref = swap(AxisReference);
            Int16 index = 8;
            byte[] cmd = new byte[Length];
            // axis header
            BitConverter.GetBytes(command_id).CopyTo(cmd, 0);
            BitConverter.GetBytes(command_id).CopyTo(cmd, 2);
            BitConverter.GetBytes(length).CopyTo(cmd, 4);
            BitConverter.GetBytes(axisref).CopyTo(cmd, 6);
            // command parameters
            BitConverter.GetBytes(swap(Data)).CopyTo(cmd, index); index += sizeof(Int32);
            BitConverter.GetBytes(swap(DataLength)).CopyTo(cmd, index); index += sizeof(uint);
            BitConverter.GetBytes(swap(SlaveID)).CopyTo(cmd, index); index += sizeof(UInt16);
            BitConverter.GetBytes(swap(Index)).CopyTo(cmd, index); index += sizeof(UInt16);
            cmd[index] = SubIndex; index++;
            cmd[index] = Service; 
            return cmd;

        }


    }

    /// <summary>
    /// The MMC Send SDO Cal Return definition.
    /// </summary>
    public class SendSDOArgsOUT : SwapOutParam {
        /// <summary>
        /// Cached in a static, so the first instance to read Sizeof fixes the value for all
        /// instances: 12 bytes for InnerSendSDO.
        /// </summary>
        private static int ClassSize = 0;
        public override int Sizeof {
            get {
                if (ClassSize != 0) return ClassSize;
                else {
                    ClassSize = Marshal.SizeOf(datastruct);
                    return ClassSize;
                }
            }
        }

        /// <summary>
        /// 4 + 4 + 2 + 2 = 12 bytes with no padding, in the same order DataIn reads them.
        /// </summary>
        private struct InnerSendSDO {
            public Int32 lData;           // For SDO upload, will contain the data value.
            public uint ulDataLength;	   // For SDO Upload, the number of bytes that were read.
            public UInt16 usStatus;       // function status error return value
            public Int16 usErrorID;       // Axis related error return value  
        }
        private InnerSendSDO datastruct;

        public Int32 Data {
            get { return datastruct.lData; }
            private set { datastruct.lData = value; }
        }

        public uint DataLength {
            get { return datastruct.ulDataLength; }
            private set { datastruct.ulDataLength = value; }
        }

        public override UInt16 Status {
            get { return datastruct.usStatus; }
            protected set { datastruct.usStatus = value; }
        }

        public override Int16 ErrorID {
            get { return datastruct.usErrorID; }
            protected set { datastruct.usErrorID = value; }
        }


        public SendSDOArgsOUT() {
            datastruct = new InnerSendSDO();
        }

        /// <summary>
        /// A reply is accepted only if its header reports a 12-byte payload at offset 2 and the
        /// whole frame is 20 bytes; no numerator is compared. Data is read from offset 8, data
        /// length from 12, status from 16 and error from 18.
        /// </summary>
        public override bool DataIn(int length, byte[] data) {
            short index = 8;
            if (length < 8)
                return false;
            if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            if (length != Sizeof + 8)
                return false;

            Data = this.swap(BitConverter.ToInt32(data, index)); index += sizeof(Int32);
            DataLength = this.swap(BitConverter.ToUInt32(data, index)); index += sizeof(uint);
            Status = this.swap(BitConverter.ToUInt16(data, index)); index += 2;
            ErrorID = this.swap(BitConverter.ToInt16(data, index));

            return true;
        }

        /// <summary>
        /// Uses the same checks and offsets as the two-argument overload and copies status and
        /// error into both this object and the ref arguments. On a rejected frame neither is
        /// touched.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref UInt16 status) {
            short index = 8;
            if (length < 8)
                return false;
            if (this.swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            if (length != Sizeof + 8)
                return false;

            Data = this.swap(BitConverter.ToInt32(data, index)); index += sizeof(Int32);
            DataLength = this.swap(BitConverter.ToUInt32(data, index)); index += sizeof(uint);
            status = (Status = this.swap(BitConverter.ToUInt16(data, index))); index += 2;
            error = (ErrorID = this.swap(BitConverter.ToInt16(data, index)));
            return true;
        }

    }
}
