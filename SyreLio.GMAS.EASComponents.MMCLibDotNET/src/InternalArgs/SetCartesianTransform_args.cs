// File:    SetCartesianTransform_args.cs
// Created: Sunday, August 24, 2014
// Purpose: Definition of Class SetCartesianTransform_args

using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs {
    /// <summary>
    /// The MMC Set Cartesian Transform command definition
    /// </summary>
    internal class SetCartesianTransformArgsIN : SwapInParam {

        /// <summary>
        /// Shared by every instance and filled on first read; zero means not yet computed, and the
        /// computed value is 104, so the sum below runs only once.
        /// </summary>
        private static Int16 _lengthWithoutHead = 0;

        public override ushort CommandID { get { return (UInt16) BasicCommandsID.MMC_SETCARTESIANTRANSFORM; } }
        /// <summary>
        /// Full packet size, the 8-byte header plus the payload, 8 + 104 = 112; DataOut sizes its
        /// buffer from this, and unlike the payload length it is recomputed on each read.
        /// </summary>
        public Int16 Length { get { return (Int16)(8 + LengthWithoutHead); } }
        public Int16 LengthWithoutHead
        {
            get {
                // 11 doubles (88 bytes) plus three 4-byte enums (12) plus 4 bytes gives 104, so
                // the packet is 112 bytes.
                if (_lengthWithoutHead == 0) _lengthWithoutHead = sizeof(double) * 3 + // offset
                                                                sizeof(double) * 3 + // rot angle
                                                                sizeof(double) * 5 + // padding
                                                                sizeof(UInt32) + // rot unit
                                                                sizeof(UInt32) + // buffer mode
                                                                sizeof(UInt32) + // execution mode
                                                                sizeof(byte) + // execute
                                                                3 * sizeof(byte); // spare
                return _lengthWithoutHead;
            }
        }

        /// <summary>
        /// Sent as one raw byte at packet offset 108, with no check on its value.
        /// </summary>
        byte _execute;
        public byte Execute {
            get { return _execute; }
            set { _execute = value; }
        }
        byte _spare1;
        public byte Spare1 {
            get { return _spare1; }
            set { _spare1 = value; }
        }
        byte _spare2;
        public byte Spare2 {
            get { return _spare2; }
            set { _spare2 = value; }
        }
        byte _spare3;
        public byte Spare3 {
            get { return _spare3; }
            set { _spare3 = value; }
        }
        /// <summary>
        /// DataOut reads only the first three elements, so extra elements are ignored.
        /// </summary>
        double[] _offset;
        public double[] Offset {
            get { return _offset; }
            set { _offset = value; }
        }
        double[] _rotAngle;
        public double[] RotAngle {
            get { return _rotAngle; }
            set { _rotAngle = value; }
        }
        /// <summary>
        /// Sent as given rather than forced to zero; the constructor leaves all five at 0.0, and
        /// elements past the fifth are ignored.
        /// </summary>
        double[] _padding;
        public double[] Padding {
            get { return _padding; }
            set { _padding = value; }
        }
        /// <summary>
        /// The three enums below are cast to UInt32 in DataOut, so each takes four bytes whatever
        /// its declared underlying type.
        /// </summary>
        PCS_ROTATION_ANGLE_UNITS_ENUM _rotAngleUnits;
        public PCS_ROTATION_ANGLE_UNITS_ENUM RotAngleUnits {
            get { return _rotAngleUnits; }
            set { _rotAngleUnits = value; }
        }
        MC_BUFFERED_MODE_ENUM _bufferMode;
        public MC_BUFFERED_MODE_ENUM BufferMode {
            get { return _bufferMode; }
            set { _bufferMode = value; }
        }
        MC_EXECUTION_MODE _executionMode;
        public MC_EXECUTION_MODE ExecutionMode {
            get { return _executionMode; }
            set { _executionMode = value; }
        }
      

        public SetCartesianTransformArgsIN() {
            // The arrays must keep these lengths, because DataOut indexes 3, 3 and 5 elements
            // without checking.
            Offset = new double[3];
            RotAngle = new double[3];
            Padding = new double[5];
        }

        /// <summary>
        /// Builds the packet in one pass: header, eleven doubles, three enums, then four single
        /// bytes. Every multi-byte value goes through swap before its bytes are taken, so the
        /// host's byte order never reaches the packet directly.
        /// </summary>
        public override byte[] DataOut() {
            var commandId = swap(this.CommandID);
            // The header carries the payload length, 104, not the full 112-byte Length.
            var length = swap(this.LengthWithoutHead);
            var data = new Byte[Length];
            // AxisReference is not set by this class's constructor, so it keeps its default unless
            // assigned before DataOut is called.
            var axisref = swap(this.AxisReference);

            BitConverter.GetBytes(commandId).CopyTo(data, 0);
            // Offset 2 is left zero in this header, unlike in SendSDO.
            BitConverter.GetBytes(length).CopyTo(data, 4);
            BitConverter.GetBytes(axisref).CopyTo(data, 6);
            // Payload begins right after the header: Offset fills bytes 8 to 31, RotAngle 32 to 55
            // and Padding 56 to 95.
            int i = 8;
            BitConverter.GetBytes(swap(Offset[0])).CopyTo(data, i);
            i += sizeof(double);
            BitConverter.GetBytes(swap(Offset[1])).CopyTo(data, i);
            i += sizeof(double);
            BitConverter.GetBytes(swap(Offset[2])).CopyTo(data, i);
            i += sizeof(double);
            BitConverter.GetBytes(swap(RotAngle[0])).CopyTo(data, i);
            i += sizeof(double);
            BitConverter.GetBytes(swap(RotAngle[1])).CopyTo(data, i);
            i += sizeof(double);
            BitConverter.GetBytes(swap(RotAngle[2])).CopyTo(data, i);
            i += sizeof(double);
            // Padding values are written exactly like real data, so any non-zero value set by a
            // caller goes out in the packet.
            BitConverter.GetBytes(swap(Padding[0])).CopyTo(data, i);
            i += sizeof(double);
            BitConverter.GetBytes(swap(Padding[1])).CopyTo(data, i);
            i += sizeof(double);
            BitConverter.GetBytes(swap(Padding[2])).CopyTo(data, i);
            i += sizeof(double);
            BitConverter.GetBytes(swap(Padding[3])).CopyTo(data, i);
            i += sizeof(double);
            BitConverter.GetBytes(swap(Padding[4])).CopyTo(data, i);
            i += sizeof(double);

            // Each enum is sent as a 4-byte value in network order.
            BitConverter.GetBytes(swap((UInt32)RotAngleUnits)).CopyTo(data, i);
            i += sizeof(UInt32);
            // RotAngleUnits sits at byte 96, BufferMode at 100 and ExecutionMode at 104.
            BitConverter.GetBytes(swap((UInt32)BufferMode)).CopyTo(data, i);
            i += sizeof(UInt32);
            BitConverter.GetBytes(swap((UInt32)ExecutionMode)).CopyTo(data, i);
            i += sizeof(UInt32);

            // Execute lands at byte 108 and the spares at 109, 110 and 111; index 111 is the last
            // byte of the 112-byte array, which is why no increment follows Spare3.
            data[i] = Execute; i++;
            data[i] = Spare1; i++;
            data[i] = Spare2; i++;
            data[i] = Spare3;

            return data;
        }
    }
}
