/*
 * Builds the frame for a move-by-angle command. The command is described by a centre point, an
 * angle, a helix position, motion limits, 16 transition parameters and four enumeration settings.
 * Plain auto-properties hold the values, the constructor sets their defaults, and DataOut writes
 * them in a fixed order after the header. Unlike the struct-backed classes, the frame size is a
 * constant: 248 payload bytes plus HeaderFieldSize.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class MoveAngleArgsIN : SwapInParam
    {
        /// <summary>
        /// DataOut reads exactly 3 entries from this array, so a shorter or null array makes it
        /// throw.
        /// </summary>
        public double[] CenterPoint { get; set; }

        public double Angle { get; set; }

        public double HelixPos { get; set; }

        public double Velocity { get; set; }

        public double Acceleration { get; set; }

        public double Deceleration { get; set; }

        public double Jerk { get; set; }

        /// <summary>
        /// DataOut reads exactly 16 entries from this array.
        /// </summary>
        public double[] TransitionParameter { get; set; }

        public NC_MC_COORD_AXES Plain { get; set; }

        public MC_COORD_SYSTEM_ENUM CoordSystem { get; set; }

        public NC_TRANSITION_MODE_ENUM TransitionMode { get; set; }
        public MC_BUFFERED_MODE_ENUM BufferMode { get; set; }

        public byte Superimposed { get; set; }

        public byte Execute { get; set; }

        /// <summary>
        /// Allocated with 30 bytes but never copied into the frame. The 30 bytes after Execute stay
        /// zero.
        /// </summary>
        public byte[] Spare { get; set; }

        public override ushort CommandID
        {
            get { return 8511; }
        }

        /// <summary>
        /// This field is static, so one cached value is shared by every instance. Zero marks it as
        /// not yet computed.
        /// </summary>
        private static short _length;
        public short Length
        {
            get
            {
                if (_length == 0)
                {
                    _length = (short)(HeaderFieldSize + LengthWithoutHeader);
                }
                return _length;
            }
        }

        private static short _lengthWithoutHeader;
        public short LengthWithoutHeader
        {
            get
            {
                if (_lengthWithoutHeader == 0)
                {
                    // 248 = 24 for the centre point + 48 for the six scalars + 128 for the
                    // transition parameters + 16 for the four enums + 2 single bytes + 30 trailing
                    // zero bytes.
                    _lengthWithoutHeader = 248;
                }
                return _lengthWithoutHeader;
            }
        }

        public MoveAngleArgsIN()
        {
            // The arrays are sized to match the counts DataOut iterates over.
            CenterPoint = new double[3];
            TransitionParameter = new double[16];

            Angle = 0;
            HelixPos = 0;
            Velocity = 0;
            Acceleration = 0;
            Deceleration = 0;
            Jerk = 0;
            Plain = NC_MC_COORD_AXES.NC_NONE_AXES;
            CoordSystem = MC_COORD_SYSTEM_ENUM.MC_NONE_COORD;
            TransitionMode = NC_TRANSITION_MODE_ENUM.MC_TM_NONE_MODE;
            // Buffered mode is the only default that is not a zero or none value.
            BufferMode = MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE;
            Superimposed = 0;
            Execute = 0;
            Spare = new byte[30];
        }

        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            // The header length field gets the payload size directly rather than Length minus 8.
            short length = swap(LengthWithoutHeader);
            ushort axRef = swap(AxisReference);
            byte[] buffer = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(buffer, 0);
            BitConverter.GetBytes(length).CopyTo(buffer, 4);
            BitConverter.GetBytes(axRef).CopyTo(buffer, 6);
            // The payload begins right after the header. Doubles take 8 bytes each, and the enums
            // are written as UInt32 values of 4 bytes.
            int offset = HeaderFieldSize;
            for (int i = 0; i < 3; i++)
            {
                BitConverter.GetBytes(swap(CenterPoint[i])).CopyTo(buffer, offset);
                offset += 8;
            }
            BitConverter.GetBytes(swap(Angle)).CopyTo(buffer, offset);
            offset += 8;
            BitConverter.GetBytes(swap(HelixPos)).CopyTo(buffer, offset);
            offset += 8;
            BitConverter.GetBytes(swap(Velocity)).CopyTo(buffer, offset);
            offset += 8;
            BitConverter.GetBytes(swap(Acceleration)).CopyTo(buffer, offset);
            offset += 8;
            BitConverter.GetBytes(swap(Deceleration)).CopyTo(buffer, offset);
            offset += 8;
            BitConverter.GetBytes(swap(Jerk)).CopyTo(buffer, offset);
            offset += 8;
            for (int i = 0; i < 16; i++)
            {
                BitConverter.GetBytes(swap(TransitionParameter[i])).CopyTo(buffer, offset);
                offset += 8;
            }
            BitConverter.GetBytes(swap((UInt32)Plain)).CopyTo(buffer, offset);
            offset += 4;
            BitConverter.GetBytes(swap((UInt32)CoordSystem)).CopyTo(buffer, offset);
            offset += 4;
            BitConverter.GetBytes(swap((UInt32)TransitionMode)).CopyTo(buffer, offset);
            offset += 4;
            BitConverter.GetBytes(swap((UInt32)BufferMode)).CopyTo(buffer, offset);
            offset += 4;
            // Superimposed and Execute take one byte each, ending at payload offset 218.
            buffer[offset] = Superimposed;
            ++offset;
            buffer[offset] = Execute;
            ++offset;
            return buffer;
        }
    }
}
