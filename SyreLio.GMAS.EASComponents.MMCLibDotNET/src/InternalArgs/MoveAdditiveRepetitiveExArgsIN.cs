/*
 * Builds the frame for the extended repetitive additive move command, which carries distance and
 * all motion limits as 8-byte doubles plus an execution delay in milliseconds. Property setters
 * fill the private struct. DataOut converts every value with swap and copies it into a fresh
 * buffer at fixed offsets behind an 8-byte header, and ToLog turns the same values into one log
 * line. The struct's marshalled size sets Length, so any field added to it changes the frame size.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class MoveAdditiveRepetitiveExArgsIN : SwapInParam
    {
        /// <summary>
        /// Wire order follows this field order, with ExecDelayMs between BufferMode and Execute.
        /// </summary>
        private struct MoveAdditiveRepetitiveExArgs
        {
            public double Distance;
            public double Velocity;
            public double Acceleration;
            public double Deceleration;
            public double Jerk;
            public MC_DIRECTION_ENUM Direction;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public UInt32 ExecDelayMs;
            public byte Execute;
        }
        private MoveAdditiveRepetitiveExArgs dataStruct = new MoveAdditiveRepetitiveExArgs();

        public override ushort CommandID
        {
            // Fixed command number placed at offset 0.
            get { return 8360; }
        }
        public short Length
        {
            // Frame length is the marshalled struct size plus the header. DataOut writes Execute
            // at 60, so at least 61 bytes are needed.
            get { return (short)(Marshal.SizeOf(dataStruct) + HeaderFieldSize); }
        }
        public double Distance
        {
            get { return dataStruct.Distance; }
            set { dataStruct.Distance = value; }
        }
        public double Velocity
        {
            get { return dataStruct.Velocity; }
            set { dataStruct.Velocity = value; }
        }
        public double Acceleration
        {
            get { return dataStruct.Acceleration; }
            set { dataStruct.Acceleration = value; }
        }
        public double Deceleration
        {
            get { return dataStruct.Deceleration; }
            set { dataStruct.Deceleration = value; }
        }
        public double Jerk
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
            // The payload length in the header excludes the 8 header bytes.
            int frameOffset = 8;
            short length = swap((short) (Length - frameOffset));
            ushort axRef = swap(AxisReference);

            // All five doubles come back from swap as ulong values of the same 8-byte width.
            ulong dist;
            swap(Distance, out dist);
            ulong velo;
            swap(Velocity, out velo);
            ulong acce;
            swap(Acceleration, out acce);
            ulong decce;
            swap(Deceleration, out decce);
            ulong jerk;
            swap(Jerk, out jerk);
            // The delay is converted before the enums but written after them.
            uint delayMs = swap(ExecDelayMs);
            uint direction = swap((uint) Direction);
            uint bufferMode = swap((uint) BufferMode);

            byte[] buffer = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(buffer, 0);
            BitConverter.GetBytes(length).CopyTo(buffer, 4);
            // Bytes 2 and 3 between the ID and the length are left zero.
            BitConverter.GetBytes(axRef).CopyTo(buffer, 6);
            // Trace of the layout: five doubles at 8, 16, 24, 32 and 40, then Direction at 48,
            // BufferMode at 52, the delay at 56 and Execute at 60.
            int ofs = 8;
            BitConverter.GetBytes(dist).CopyTo(buffer, ofs);
            ofs += 8;
            BitConverter.GetBytes(velo).CopyTo(buffer, ofs);
            ofs += 8;
            BitConverter.GetBytes(acce).CopyTo(buffer, ofs);
            ofs += 8;
            BitConverter.GetBytes(decce).CopyTo(buffer, ofs);
            ofs += 8;
            BitConverter.GetBytes(jerk).CopyTo(buffer, ofs);
            ofs += 8;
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
            // Same log layout as the float variant, with doubles printed in the current culture.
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
