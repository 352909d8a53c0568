/*
 * Builds the frame for the extended additive move command, which carries distance and all motion
 * limits as 8-byte doubles. Property setters write into the private struct, DataOut serialises the
 * header and payload into a new byte array, and ToLog formats the same values. The struct is never
 * sent itself; it stores the values and gives Length its size through Marshal.SizeOf.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class MoveAdditiveExArgsIN : SwapInParam
    {
        /// <summary>
        /// Same field set as the float variant but with double limits. The field order must stay in
        /// step with the offsets DataOut uses.
        /// </summary>
        private struct MoveAdditiveExArgs
        {
            public double Distance;
            public double Velocity;
            public double Acceleration;
            public double Deceleration;
            public double Jerk;
            public MC_DIRECTION_ENUM Direction;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Execute;
        }
        private MoveAdditiveExArgs dataStruct = new MoveAdditiveExArgs();

        public override ushort CommandID
        {
            // Fixed command number placed at offset 0 of the frame.
            get { return 8353; }
        }

        public short Length
        {
            // The length is the marshalled struct size plus the header. The buffer in DataOut is
            // this long, so it must reach at least 57 bytes to hold Execute at offset 56.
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
        public byte Execute
        {
            get { return dataStruct.Execute; }
            set { dataStruct.Execute = value; }
        }

        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            // The header is 8 bytes, and the length field counts only the payload after it.
            int frameOffset = 8;
            short length = swap((short)(Length - frameOffset));
            ushort axRef = swap(AxisReference);

            // swap hands back each double through an out ulong, which BitConverter then writes as
            // 8 bytes.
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
            uint direction = swap((uint) Direction);
            uint bufferMode = swap((uint) BufferMode);

            byte[] buffer = new byte[Length];
            // ID goes at 0, length at 4 and axis at 6. Bytes 2 and 3 stay zero.
            BitConverter.GetBytes(cmdID).CopyTo(buffer, 0);
            BitConverter.GetBytes(length).CopyTo(buffer, 4);
            BitConverter.GetBytes(axRef).CopyTo(buffer, 6);
            // The running offset steps by 8 for five doubles placed at 8, 16, 24, 32 and 40. The
            // enums follow at 48 and 52 with 4-byte steps, so Execute lands at 56.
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
            buffer[ofs] = Execute;
            return buffer;
        }

        public override string ToLog()
        {
            // Lists the parameters in wire order after the base description. Doubles use the
            // current culture's number format.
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
