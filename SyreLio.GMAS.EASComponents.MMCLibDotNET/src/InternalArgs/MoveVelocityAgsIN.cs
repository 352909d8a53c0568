/*
 * Holds the parameters of a velocity move with single-precision limits and serializes them into a
 * command frame for the mmc_lib interface. The properties read and write a private struct, which
 * sets the size field through Marshal.SizeOf. DataOut allocates its buffer with a fixed size and
 * writes each field at a fixed offset. It puts the command id, size and AxisReference in the
 * eight-byte header.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary> A private structure with args. See "MMCLib.h" for more info.</summary>
    internal class MoveVelocityAgsIN : SwapInParam
    {
        /// <summary>
        /// Four floats, two enums and a byte, in the order DataOut writes them.
        /// </summary>
        private struct MoveVelocityAgs
        {
            public float Velocity;
            public float Acceleration;
            public float Deceleration;
            public float Jerk;
            public MC_DIRECTION_ENUM Direction;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Execute;
        }

        private MoveVelocityAgs dataStruct;

        public MoveVelocityAgsIN()
        {
            this.dataStruct = new MoveVelocityAgs();
        }

        #region Public Properties

        public override UInt16 CommandID { get { return 8223; } }
        /// <summary>
        /// The header plus the marshalled struct size. DataOut derives the size field from it, but
        /// the buffer is allocated separately.
        /// </summary>
        public Int16 Length { get { return (Int16)(Marshal.SizeOf(dataStruct) + 8); } }
        /// <summary> Velocity. </summary>
        public float Velocity { get { return dataStruct.Velocity; } set { dataStruct.Velocity = value; } }

        /// <summary> Acceleration. </summary>
        public float Acceleration { get { return dataStruct.Acceleration; } set { dataStruct.Acceleration = value; } }

        /// <summary> Deceleration.</summary>
        public float Deceleration { get { return dataStruct.Deceleration; } set { dataStruct.Deceleration = value; } }

        /// <summary> Jerk. </summary>
        public float Jerk { get { return dataStruct.Jerk; } set { dataStruct.Jerk = value; } }

        /// <summary> Direction. <see cref="MC_DIRECTION_ENUM"/></summary>
        public MC_DIRECTION_ENUM Direction { get { return dataStruct.Direction; } set { dataStruct.Direction = value; } }

        /// <summary> BufferMode. <see cref="MC_BUFFERED_MODE_ENUM"/></summary>
        public MC_BUFFERED_MODE_ENUM BufferMode { get { return dataStruct.BufferMode; } set { dataStruct.BufferMode = value; } }

        /// <summary> Transfer to mmc_lib interface. </summary>
        public byte Execute { get { return dataStruct.Execute; } set { dataStruct.Execute = value; } }

        #endregion Public Properties

        /// <summary>
        /// Every value is first encoded through the inherited swap helpers and then copied at a
        /// fixed offset.
        /// </summary>
        public override byte[] DataOut()
        {
            UInt16 cmdId = swap(CommandID);

            Int16 cmdSize = swap((Int16)(Length - 8));

            UInt16 ar = swap(AxisReference);

            // Each float becomes a 32-bit integer through the out overload and takes four bytes.
            UInt32 velocity; swap(Velocity, out velocity);

            UInt32 acceleration; swap(Acceleration, out acceleration);

            UInt32 deceleration; swap(Deceleration, out deceleration);

            UInt32 jerk; swap(Jerk, out jerk);

            UInt32 direction = swap((UInt32)Direction);
            UInt32 bufferMode = swap((UInt32)BufferMode);

            // Thirty-three bytes: an eight-byte header, four floats at 8, 12, 16 and 20, Direction
            // at 24, BufferMode at 28 and one byte for Execute. Bytes 2 and 3 stay zero.
            byte[] res = new byte[33];
            BitConverter.GetBytes(cmdId).CopyTo(res, 0);
            BitConverter.GetBytes(cmdSize).CopyTo(res, 4);
            BitConverter.GetBytes(ar).CopyTo(res, 6);
            BitConverter.GetBytes(velocity).CopyTo(res, 8);
            BitConverter.GetBytes(acceleration).CopyTo(res, 12);
            BitConverter.GetBytes(deceleration).CopyTo(res, 16);
            BitConverter.GetBytes(jerk).CopyTo(res, 20);
            BitConverter.GetBytes(direction).CopyTo(res, 24);
            BitConverter.GetBytes(bufferMode).CopyTo(res, 28);
            // Execute fills the last byte of the 33-byte buffer.
            res[32] = Execute;

            return res;
        }
    }//MoveVelocityAgsIN
}
