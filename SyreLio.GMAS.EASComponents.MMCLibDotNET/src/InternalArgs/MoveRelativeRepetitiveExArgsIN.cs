/*
 * Holds the parameters of a repetitive relative move with double-precision limits and an execution
 * delay, and serializes them into one command frame for the mmc_lib interface. The properties read
 * and write a private struct, whose marshalled size sets the frame length. DataOut encodes each
 * value through the inherited swap helpers, then writes the eight-byte header and the payload at a
 * running offset. ToLog lists the same values for logging.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary> A private structure with args. See "MMCLib.h" for more info.</summary>
    internal class MoveRelativeRepetitiveExArgsIN: SwapInParam
    {
        /// <summary>
        /// This layout must stay in step with the write order in DataOut: five doubles, Direction,
        /// BufferMode, ExecDelayMs, Execute.
        /// </summary>
        private struct MoveRelativeRepetitiveExArgs
        {
            public Double Distance;
            public Double Velocity;
            public Double Acceleration;
            public Double Deceleration;
            public Double Jerk;
            public MC_DIRECTION_ENUM Direction;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public UInt32 ExecDelayMs;
            public byte Execute;
        }

        private MoveRelativeRepetitiveExArgs dataStruct;

        public MoveRelativeRepetitiveExArgsIN()
            :base()
        {
            this.dataStruct = new MoveRelativeRepetitiveExArgs();
        }
          
        #region Public Properties
        public override UInt16 CommandID { get { return 8359; } }
        /// <summary>
        /// With four-byte enums the fields take 53 bytes, padded to 56, so Length is 64 and the
        /// size field is 56.
        /// </summary>
        public Int16 Length { get { return (Int16)(Marshal.SizeOf(dataStruct) + 8); } }

        /// <summary> Distance. </summary>
        public Double Distance { get { return dataStruct.Distance; } set { dataStruct.Distance = value; } }

        /// <summary> Velocity. </summary>
        public Double Velocity { get { return dataStruct.Velocity; } set { dataStruct.Velocity = value; } }

        /// <summary> ACceleration. </summary>
        public Double Acceleration { get { return dataStruct.Acceleration; } set { dataStruct.Acceleration = value; } }

        /// <summary> Deceleration. </summary>
        public Double Deceleration { get { return dataStruct.Deceleration; } set { dataStruct.Deceleration = value; } }

        /// <summary> Jerk. </summary>
        public Double Jerk { get { return dataStruct.Jerk; } set { dataStruct.Jerk = value; } }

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

            // The size written into the frame excludes the eight header bytes.
            Int16 cmdSize = swap((Int16)(Length - 8));

            UInt16 ar = swap(AxisReference);

            // Each double becomes a 64-bit integer through the out overload, and each result takes
            // eight payload bytes.
            UInt64 distance; swap(Distance, out distance);

            UInt64 velocity; swap(Velocity, out velocity);

            UInt64 acceleration; swap(Acceleration, out acceleration);

            UInt64 deceleration; swap(Deceleration, out deceleration);

            UInt64 jerk; swap(Jerk, out jerk);

            // The delay passes through the 32-bit swap overload and takes four bytes.
            UInt32 execDelay = swap(ExecDelayMs);

            UInt32 direction = swap((UInt32)Direction);
            UInt32 bufferedMode = swap((UInt32)BufferMode);

            // The header leaves bytes 2 and 3 zero.
            byte[] res = new byte[Length];
            BitConverter.GetBytes(cmdId).CopyTo(res, 0);
            BitConverter.GetBytes(cmdSize).CopyTo(res, 4);
            BitConverter.GetBytes(ar).CopyTo(res, 6);
            // Offsets run 8, 16, 24, 32 and 40 for the doubles, then 48 for Direction, 52 for
            // BufferMode and 56 for the delay.
            short ptrOffset = 8;
            BitConverter.GetBytes(distance).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(velocity).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(acceleration).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(deceleration).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(jerk).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(direction).CopyTo(res, ptrOffset); ptrOffset += 4;
            BitConverter.GetBytes(bufferedMode).CopyTo(res, ptrOffset); ptrOffset += 4;
            BitConverter.GetBytes(execDelay).CopyTo(res, ptrOffset); ptrOffset += 4;
            // Execute sits at 60. Bytes 61 to 63 in the 64-byte case remain zero.
            res[ptrOffset] = Execute;

            return res;
        }

        /// <summary>
        /// Appends each parameter, including the delay, to the base log text.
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
    }//MoveRelativeRepetitiveExArgsIN
}
