/*
 * Holds the parameters of a repetitive relative move, which is a single-precision relative move
 * plus an execution delay in milliseconds. The properties read and write a private struct, and
 * that struct sizes the frame via Marshal.SizeOf. DataOut encodes each value through the inherited
 * swap helpers and lays them out after an eight-byte header of command id, size and AxisReference.
 * ToLog renders the same parameters, including the delay, as text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary> A private strucutre with arguments. See "MMCLib.h" for more info.</summary>
    internal class MoveRelativeRepetitiveArgsIN: SwapInParam
    {
        /// <summary>
        /// The field order matches the order DataOut writes: ExecDelayMs comes after BufferMode and
        /// before Execute.
        /// </summary>
        private struct MoveRelativeRepetitiveArgs
        {
            public Double Distance;
            public float Velocity;
            public float Acceleration;
            public float Deceleration;
            public float Jerk;
            public MC_DIRECTION_ENUM Direction;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            /// <summary>
            /// The delay is sent as a 32-bit unsigned count. The ms suffix indicates milliseconds.
            /// </summary>
            public UInt32 ExecDelayMs;
            public byte Execute;
        }

        private MoveRelativeRepetitiveArgs dataStruct;

        public MoveRelativeRepetitiveArgsIN()
            :base()
        {
            this.dataStruct = new MoveRelativeRepetitiveArgs();
        }
          
        #region Public Properties
        public override UInt16 CommandID { get { return 8343; } }
        /// <summary>
        /// With four-byte enums the fields take 37 bytes, padded to 40 for the double's alignment,
        /// so Length is 48 and the size field is 40.
        /// </summary>
        public Int16 Length { get { return (Int16)(Marshal.SizeOf(dataStruct) + 8); } }

        /// <summary> Distance. </summary>
        public Double Distance { get { return dataStruct.Distance; } set { dataStruct.Distance = value; } }

        /// <summary> Velocity. </summary>
        public float Velocity { get { return dataStruct.Velocity; } set { dataStruct.Velocity = value; } }

        /// <summary> ACceleration. </summary>
        public float Acceleration { get { return dataStruct.Acceleration; } set { dataStruct.Acceleration = value; } }

        /// <summary> Deceleration. </summary>
        public float Deceleration { get { return dataStruct.Deceleration; } set { dataStruct.Deceleration = value; } }

        /// <summary> Jerk. </summary>
        public float Jerk { get { return dataStruct.Jerk; } set { dataStruct.Jerk = value; } }

        /// <summary> Direction <see cref="MC_DIRECTION_ENUM"/></summary>
        public MC_DIRECTION_ENUM Direction { get { return dataStruct.Direction; } set { dataStruct.Direction = value; } }

        public MC_BUFFERED_MODE_ENUM BufferMode { get { return dataStruct.BufferMode; } set { dataStruct.BufferMode = value; } }

        public UInt32 ExecDelayMs { get { return dataStruct.ExecDelayMs; } set { dataStruct.ExecDelayMs = value; } }

        /// <summary> Transfer to mmc_lib interface. </summary>
        public byte Execute { get { return dataStruct.Execute; } set { dataStruct.Execute = value; } }

        #endregion Public Properties

        public override byte[] DataOut()
        {
            //Transfer to mmc_lib interface.
            UInt16 cmdId = swap(CommandID);

            // The header is excluded from the transmitted size.
            Int16 cmdSize = swap((Int16)(Length - 8));

            UInt16 ar = swap(AxisReference);

            // Only Distance is double precision and takes eight bytes. Velocity, Acceleration,
            // Deceleration and Jerk each take four bytes as 32-bit integers.
            UInt64 distance; swap(Distance, out distance);

            UInt32 velocity; swap(Velocity, out velocity);

            UInt32 acceleration; swap(Acceleration, out acceleration);

            UInt32 deceleration; swap(Deceleration, out deceleration);

            UInt32 jerk; swap(Jerk, out jerk);

            // The delay passes through the 32-bit swap overload just like the enum values.
            UInt32 execDelay = swap(ExecDelayMs);

            UInt32 direction = swap((UInt32)Direction);
            UInt32 bufferedMode = swap((UInt32)BufferMode);

            // Bytes 2 and 3 are left zero by the header writes below.
            byte[] res = new byte[Length];
            BitConverter.GetBytes(cmdId).CopyTo(res, 0);
            BitConverter.GetBytes(cmdSize).CopyTo(res, 4);
            BitConverter.GetBytes(ar).CopyTo(res, 6);
            // Running offsets: Distance 8, the four floats 16 to 31, Direction 32, BufferMode 36,
            // ExecDelay 40.
            short ptrOffset = 8;
            BitConverter.GetBytes(distance).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(velocity).CopyTo(res, ptrOffset); ptrOffset += 4;
            BitConverter.GetBytes(acceleration).CopyTo(res, ptrOffset); ptrOffset += 4;
            BitConverter.GetBytes(deceleration).CopyTo(res, ptrOffset); ptrOffset += 4;
            BitConverter.GetBytes(jerk).CopyTo(res, ptrOffset); ptrOffset += 4;
            BitConverter.GetBytes(direction).CopyTo(res, ptrOffset); ptrOffset += 4;
            BitConverter.GetBytes(bufferedMode).CopyTo(res, ptrOffset); ptrOffset += 4;
            BitConverter.GetBytes(execDelay).CopyTo(res, ptrOffset); ptrOffset += 4;
            // Execute lands at 44. Bytes 45 to 47 in the 48-byte case stay zero.
            res[ptrOffset] = Execute;
            return res;
        }

        /// <summary>
        /// Adds each parameter, the delay included, to the base log line as name=value pairs.
        /// </summary>
        public override string ToLog()
        {
            return base.ToLog() + " Parameters:" +
                String.Format(" Distance={0};", Distance) +
                String.Format(" Velocity={0};", Velocity) +
                String.Format(" Acceleration={0};", Acceleration) +
                String.Format(" Deseleration={0};", Deceleration) +
                String.Format(" Jerk={0};", Jerk) +
                String.Format(" Direction={0};", Direction) +
                String.Format(" BufferMode={0};", BufferMode) +
                String.Format(" ExecDelay={0};", ExecDelayMs) +
                String.Format(" Execute={0};", Execute);
        }
    }//MoveRelativeRepetitiveArgs
}
