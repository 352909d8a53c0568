/*
 * Builds the outgoing frame for an additive move command on one axis, with distance as a double
 * and the four motion limits as floats. Callers set the properties, which write straight into the
 * private struct, and then call DataOut to get the byte frame; ToLog renders the same values as
 * text. The struct is both the storage and the size source for Length, so its field list has to
 * stay in step with what DataOut writes. AxisReference, HeaderFieldSize and swap come from
 * SwapInParam.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class MoveAdditiveArgsIN : SwapInParam
    {
        /// <summary>
        /// Field order matches the order DataOut writes the values after the header, and
        /// Marshal.SizeOf of this struct, padding included, sets the frame size.
        /// </summary>
        private struct MoveAdditiveArgs
        {
            public double Distance;
            public float Velocity;
            public float Acceleration;
            public float Deceleration;
            public float Jerk;
            public MC_DIRECTION_ENUM Direction;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Execute;
        }
        private MoveAdditiveArgs dataStruct = new MoveAdditiveArgs();

        public override ushort CommandID
        {
            // Fixed command number written at offset 0 of every frame this class builds.
            get { return 8221; }
        }

        public short Length
        {
            // Total frame bytes are the marshalled struct size plus the header. DataOut allocates
            // exactly this many bytes, so Length must be at least 41 to hold the Execute byte at
            // offset 40.
            get { return (short)(Marshal.SizeOf(dataStruct) + HeaderFieldSize); }
        }

        public double Distance
        {
            get { return dataStruct.Distance; }
            set { dataStruct.Distance = value; }
        }
        public float Velocity
        {
            get { return dataStruct.Velocity; }
            set { dataStruct.Velocity = value; }
        }
        public float Acceleration
        {
            get { return dataStruct.Acceleration; }
            set { dataStruct.Acceleration = value; }
        }
        public float Deceleration
        {
            get { return dataStruct.Deceleration; }
            set { dataStruct.Deceleration = value; }
        }
        public float Jerk
        {
            get { return dataStruct.Jerk; }
            set { dataStruct.Jerk = value; }
        }
        public MC_DIRECTION_ENUM Direction
        {
            get { return dataStruct.Direction; }
            set { dataStruct.Direction = value; }
        }
        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get { return dataStruct.BufferMode; }
            set { dataStruct.BufferMode = value; }
        }
        public byte Execute
        {
            get { return dataStruct.Execute; }
            set { dataStruct.Execute = value; }
        }

        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            // The first 8 bytes are the frame header, so the length field carries only the payload
            // bytes that follow it.
            int frameOffset = 8;
            short length = swap((short)(Length - frameOffset));
            ushort axRef = swap(AxisReference);

            // Floating values pass through swap and come back through out parameters as integers
            // of the same width: ulong for the double and uint for each float. BitConverter then
            // writes those integers.
            ulong distance;
            swap(Distance, out distance);
            uint velo;
            swap(Velocity, out velo);
            uint acce;
            swap(Acceleration, out acce);
            uint decce;
            swap(Deceleration, out decce);
            uint jerk;
            swap(Jerk, out jerk);
            uint direction = swap((uint) Direction);
            uint bufferMode = swap((uint) BufferMode);

            byte[] buffer = new byte[Length];
            // Header layout is command ID at 0, payload length at 4 and axis reference at 6. Bytes
            // 2 and 3 are never written and stay zero from the array allocation.
            BitConverter.GetBytes(cmdID).CopyTo(buffer, 0);
            BitConverter.GetBytes(length).CopyTo(buffer, 4);
            BitConverter.GetBytes(axRef).CopyTo(buffer, 6);
            // In the payload, Distance takes 8 bytes at 8, and the four floats take 4 bytes each
            // at 16, 20, 24 and 28. The two enums go out as uint at 32 and 36, and Execute is one
            // byte at 40.
            BitConverter.GetBytes(distance).CopyTo(buffer, 8);
            BitConverter.GetBytes(velo).CopyTo(buffer, 16);
            BitConverter.GetBytes(acce).CopyTo(buffer, 20);
            BitConverter.GetBytes(decce).CopyTo(buffer, 24);
            BitConverter.GetBytes(jerk).CopyTo(buffer, 28);
            BitConverter.GetBytes(direction).CopyTo(buffer, 32);
            BitConverter.GetBytes(bufferMode).CopyTo(buffer, 36);
            buffer[40] = Execute;
            return buffer;
        }

        public override string ToLog()
        {
            // Appends each parameter as " Name=value;" after the base text. Numbers are formatted
            // with the current culture.
            return base.ToLog() + " Parameters:"
                   + string.Format(" Distance={0};", Distance)
                   + string.Format(" Velocity={0};", Velocity)
                   + string.Format(" Acceleration={0};", Acceleration)
                   + string.Format(" Deseleration={0};", Deceleration)
                   + string.Format(" Jerk={0};", Jerk)
                   + string.Format(" Direction={0};", Direction)
                   + string.Format(" BufferMode={0};", BufferMode)
                   + string.Format(" Execute={0};", Execute)
                ;
        }
    }
}
