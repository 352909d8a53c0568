/*
 * Holds the parameters of a relative move with single-precision motion limits and turns them into
 * one command frame for the mmc_lib interface. Callers set the properties, which read and write a
 * private struct. DataOut then builds the frame from those values and the inherited AxisReference,
 * and ToLog renders the same values as text. The struct holds the fields and sizes the frame
 * through Marshal.SizeOf, while DataOut writes each field by hand at fixed offsets.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary> A private structure with args. See "MMCLib.h" for more info.</summary>
    internal class MoveRelativeArgsIN : SwapInParam
    {
        /// <summary>
        /// Field order and types here drive Length through Marshal.SizeOf. Adding, removing or
        /// retyping a field changes the frame size even though DataOut's offsets are written by
        /// hand, so both must be changed together.
        /// </summary>
        private struct MoveRelativeArgs
        {
            public Double Distance;
            public float Velocity;
            public float Acceleration;
            public float Deceleration;
            public float Jerk;
            public MC_DIRECTION_ENUM Direction;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Execute;
        }

        private MoveRelativeArgs dataStruct;

        public MoveRelativeArgsIN()
        {
            this.dataStruct = new MoveRelativeArgs();
        }

        #region Public Properties
        public override UInt16 CommandID { get { return 8220; } }
        /// <summary>
        /// Eight header bytes plus the marshalled struct size. With four-byte enums the fields take
        /// 33 bytes, padded to 40 to a multiple of the double's alignment, so Length is 48.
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

        /// <summary> Transfer to mmc_lib interface. </summary>
        public byte Execute { get { return dataStruct.Execute; } set { dataStruct.Execute = value; } }

        #endregion Public Properties

        public override byte[] DataOut()
        {
            //Transfer to mmc_lib interface.
            UInt16 cmdId = swap(CommandID);

            // The size field excludes the eight-byte header, so it is 40 in the 48-byte case.
            Int16 cmdSize = swap((Int16)(Length - 8));

            UInt16 ar = swap(AxisReference);

            // The out overload turns the double into a 64-bit integer, which fills the eight bytes
            // at offset 8. The four floats below each become a 32-bit integer the same way.
            UInt64 distance; swap(Distance, out distance);

            UInt32 velocity; swap(Velocity, out velocity);

            UInt32 acceleration; swap(Acceleration, out acceleration);

            UInt32 deceleration; swap(Deceleration, out deceleration);

            UInt32 jerk; swap(Jerk, out jerk);

            UInt32 direction = swap((UInt32)Direction);
            UInt32 buffferedMode = swap((UInt32)BufferMode);

            // The header holds the command id at 0, the size at 4 and the axis reference at 6, and
            // bytes 2 and 3 stay zero. Payload offsets follow the struct's field order: 8, 16, 20,
            // 24, 28, 32, 36.
            byte[] res = new byte[Length];
            BitConverter.GetBytes(cmdId).CopyTo(res, 0);
            BitConverter.GetBytes(cmdSize).CopyTo(res, 4);
            BitConverter.GetBytes(ar).CopyTo(res, 6);
            BitConverter.GetBytes(distance).CopyTo(res, 8);
            BitConverter.GetBytes(velocity).CopyTo(res, 16);
            BitConverter.GetBytes(acceleration).CopyTo(res, 20);
            BitConverter.GetBytes(deceleration).CopyTo(res, 24);
            BitConverter.GetBytes(jerk).CopyTo(res, 28);
            BitConverter.GetBytes(direction).CopyTo(res, 32);
            BitConverter.GetBytes(buffferedMode).CopyTo(res, 36);
            // Execute is the last byte written. The padding after it, bytes 41 to 47 in the
            // 48-byte case, stays zero.
            res[40] = Execute;

            return res;
        }

        /// <summary>
        /// Appends each parameter to the base log text as a name=value pair ending in a semicolon.
        /// The enums appear through their ToString.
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
                String.Format(" Execute={0};", Execute);
        }          
    }//MoveRelativeArgsIN
}
