/*
 * Builds the frame for the repetitive additive move command, which adds an execution delay in
 * milliseconds to the additive move parameters. Distance is a double and the four motion limits
 * are floats. Callers set properties backed by the private struct; DataOut then writes the header
 * and payload in the struct's field order, and ToLog reports the same values.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class MoveAdditiveRepetitiveArgsIN : SwapInParam
    {
        /// <summary>
        /// Order here matches the wire order: ExecDelayMs follows BufferMode, and Execute comes
        /// last. Marshal.SizeOf of this struct drives Length.
        /// </summary>
        private struct MoveAdditiveRepetitiveArgs
        {
            public double Distance;
            public float Velocity;
            public float Acceleration;
            public float Deceleration;
            public float Jerk;
            public MC_DIRECTION_ENUM Direction;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public UInt32 ExecDelayMs;
            public byte Execute;
        }

        /// <summary>
        /// Holds every parameter value between the property setters and DataOut.
        /// </summary>
        private MoveAdditiveRepetitiveArgs dataStruct = new MoveAdditiveRepetitiveArgs();

        public override ushort CommandID
        {
            // Fixed command number written at the start of the frame.
            get { return 8344; }
        }
        public short Length
        {
            // Total bytes of the frame. Execute is written at offset 44, so this must be at least
            // 45.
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
        public UInt32 ExecDelayMs
        {
            get { return dataStruct.ExecDelayMs; }
            set { dataStruct.ExecDelayMs = value; }
        }
        public byte Execute
        {
            get { return dataStruct.Execute; }
            set { dataStruct.Execute = value; }
        }

        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            // Subtracting the 8-byte header gives the payload length that goes into the frame.
            int frameOffset = 8;
            short length = swap((short) (Length - frameOffset));
            ushort axRef = swap(AxisReference);

            // swap returns the double as a ulong and each float as a uint, and BitConverter writes
            // those integers byte for byte.
            ulong dist;
            swap(Distance, out dist);
            uint velo;
            swap(Velocity, out velo);
            uint acce;
            swap(Acceleration, out acce);
            uint decce;
            swap(Deceleration, out decce);
            uint jerk;
            swap(Jerk, out jerk);
            // The delay is converted here but written after the two enums, which keeps the
            // struct's field order on the wire.
            uint delayMs = swap(ExecDelayMs);
            uint direction = swap((uint) Direction);
            uint bufferMode = swap((uint) BufferMode);

            byte[] buffer = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(buffer, 0);
            BitConverter.GetBytes(length).CopyTo(buffer, 4);
            BitConverter.GetBytes(axRef).CopyTo(buffer, 6);
            // Trace of the layout: Distance at 8..15, Velocity 16, Acceleration 20, Deceleration
            // 24, Jerk 28, Direction 32, BufferMode 36, delay 40 and Execute 44.
            int ofs = 8;
            BitConverter.GetBytes(dist).CopyTo(buffer, ofs);
            ofs += 8;
            BitConverter.GetBytes(velo).CopyTo(buffer, ofs);
            // Velocity is a float in this command, so the step is its 4 bytes.
            ofs += 4; //!! not 8
            BitConverter.GetBytes(acce).CopyTo(buffer, ofs);
            ofs += 4;
            BitConverter.GetBytes(decce).CopyTo(buffer, ofs);
            ofs += 4;
            BitConverter.GetBytes(jerk).CopyTo(buffer, ofs);
            ofs += 4;
            BitConverter.GetBytes(direction).CopyTo(buffer, ofs);
            ofs += 4;
            BitConverter.GetBytes(bufferMode).CopyTo(buffer, ofs);
            ofs += 4;
            BitConverter.GetBytes(delayMs).CopyTo(buffer, ofs);
            ofs += 4;
            buffer[ofs] = Execute;
            return buffer;
        }

        public override string ToLog()
        {
            // ExecDelay is logged as a plain millisecond integer after BufferMode, in the same
            // place as on the wire.
            return base.ToLog() + " Parameters:"
                   + string.Format(" Distance={0};", Distance)
                   + string.Format(" Velocity={0};", Velocity)
                   + string.Format(" Acceleration={0};", Acceleration)
                   + string.Format(" Deseleration={0};", Deceleration)
                   + string.Format(" Jerk={0};", Jerk)
                   + string.Format(" Direction={0};", Direction)
                   + string.Format(" BufferMode={0};", BufferMode)
                   + string.Format(" ExecDelay={0};", ExecDelayMs)
                   + string.Format(" Execute={0};", Execute)
                ;
        }
    }
}
