/*
 * Builds the request packet for a command status query and parses its reply. CommandStatusArgsIN
 * writes an 8-byte header and then one handle value at offset 8. The header holds the command ID
 * at 0, the payload length at 4 and the axis reference at 6, and each value is passed through swap
 * first. CommandStatusArgsOUT checks a reply's length fields against its own packed struct size
 * before it reads any payload. The ref overload of DataIn copies error and status out only after a
 * successful parse.
 */
using System;
using System.Runtime.InteropServices;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;


namespace DraleLix.GMAS.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// MC_CommandStatus_In 
    ///</summary>
    class CommandStatusArgsIN : SwapInParam
    {
        /// <summary>
        /// A fixed value of 4153, computed as 3153 plus 1000, written to the first two bytes of the
        /// header.
        /// </summary>
        public override ushort CommandID
        {
            get { return (ushort)(3153 + 1000); }
        }

        public short Length
        {
            // The packed one-field struct marshals to 4 bytes, and the 8-byte header brings the
            // total to 12.
            get { return (short)(Marshal.SizeOf(dataStruct) + 8); }
        }

        public uint UiHndl
        {
            get { return dataStruct.UiHndl; }
            set { dataStruct.UiHndl = value; }
        }

        /// <summary>
        /// Pack = 1 keeps Marshal.SizeOf equal to the sum of the field sizes, which Length relies
        /// on.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct CommandStatusArgs
        {
            internal uint UiHndl;
        }

        /// <summary>
        /// The command's internal data.
        /// </summary>
        private CommandStatusArgs dataStruct;

        public override byte[] DataOut()
        {
            ushort command_id = swap(CommandID);
            // The header's length field carries only the payload size, Length minus 8, which is 4
            // here.
            short length = swap((short)(Length - 8));
            ushort axisRef = swap(AxisReference);
            uint uiHndl = swap(dataStruct.UiHndl);
            // Bytes 2 and 3 of the 12-byte buffer are never written, so they stay zero.
            byte[] tempArray = new byte[Length];
            BitConverter.GetBytes(command_id).CopyTo(tempArray, 0);
            BitConverter.GetBytes(length).CopyTo(tempArray, 4);
            BitConverter.GetBytes(axisRef).CopyTo(tempArray, 6);
            BitConverter.GetBytes(uiHndl).CopyTo(tempArray, 8);
            return tempArray;
        }
    }

    class CommandStatusArgsOUT : SwapOutParam
    {
        /// <summary>
        /// With Pack = 1, the uint, ushort, short and short fields take 10 bytes, in the same order
        /// as the offsets DataIn reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct CommandStatusArgs
        {
            public uint uiFbStatus;
            public ushort usStatus;
            public short usErrorID;
            public short usFbErrorID;
        }

        private CommandStatusArgs dataStruct;
        /// <summary>
        /// A static cache shared by all instances; zero means the size has not been computed yet.
        /// </summary>
        private static int ClassSize = 0;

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

        public uint uiFbStatus
        {
            get { return dataStruct.uiFbStatus; }
            set { dataStruct.uiFbStatus = value; }
        }

        public override ushort Status
        {
            get { return dataStruct.usStatus; }
            protected set { dataStruct.usStatus = value; }
        }

        public override  short ErrorID
        {
            get { return dataStruct.usErrorID; }
            protected set { dataStruct.usErrorID = value; }
        }

        public short usFbErrorID
        {
            get { return dataStruct.usFbErrorID; }
            set { dataStruct.usFbErrorID = value; }
        }

        public override bool DataIn(int length, byte[] data)
        {
            // Input shorter than a full header is rejected before any field is read.
            if (length < 8)
                return false;
            // The reply's length field at offset 2 must equal the payload size of 10, and the
            // total length must be 18. A mismatch returns false and leaves every field unchanged.
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;
            if (length != (Sizeof + 8))
                return false;
            // The payload starts right after the header: a 4-byte value at 8, then three 2-byte
            // values at 12, 14 and 16.
            uiFbStatus = swap(BitConverter.ToUInt32(data, 8));
            Status = swap(BitConverter.ToUInt16(data, 12));
            ErrorID = swap(BitConverter.ToInt16(data, 14));
            usFbErrorID = swap(BitConverter.ToInt16(data, 16));
            return true;
        }
        /// <summary>
        /// When parsing fails, error and status keep the caller's values.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            bool res = DataIn(length, data);
            if (res == true)
            {
                error = ErrorID;
                status = Status;
            }
            return res;
        }
    }
}
