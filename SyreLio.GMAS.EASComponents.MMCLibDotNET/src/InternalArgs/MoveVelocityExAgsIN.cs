/*
 * Holds the parameters of a velocity move with double-precision limits and serializes them into a
 * 49-byte command frame for the mmc_lib interface. The properties read and write a private struct,
 * whose marshalled size feeds the size field. DataOut encodes each value through the inherited
 * swap helpers and copies them at a running offset after the header of command id, size and
 * AxisReference. ToLog prints the parameters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary> A private structure with args. See "MMCLib.h" for more info.</summary>
    internal class MoveVelocityExAgsIN: SwapInParam
    {
        /// <summary>
        /// Four doubles, Direction, BufferMode and Execute. DataOut writes them in this same order.
        /// </summary>
        private struct MoveVelocityExAgs
        {
            public Double Velocity;
            public Double Acceleration;
            public Double Deceleration;
            public Double Jerk;
            public MC_DIRECTION_ENUM Direction;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Execute;
        }

        private MoveVelocityExAgs dataStruct;

        public MoveVelocityExAgsIN()
        {
            this.dataStruct = new MoveVelocityExAgs();
        }
      
        #region Public Properties
        public override UInt16 CommandID { get { return 8354; } }
        /// <summary>
        /// With four-byte enums the fields take 41 bytes, padded to 48 for double alignment, so
        /// Length is 56 and the size field is 48.
        /// </summary>
        public Int16 Length { get { return (Int16)(Marshal.SizeOf(dataStruct) + 8); } }

        /// <summary> Velocity. </summary>
        public Double Velocity { get { return dataStruct.Velocity; } set { dataStruct.Velocity = value; } }

        /// <summary> Acceleration. </summary>
        public Double Acceleration { get { return dataStruct.Acceleration; } set { dataStruct.Acceleration = value; } }

        /// <summary> Deceleration.</summary>
        public Double Deceleration { get { return dataStruct.Deceleration; } set { dataStruct.Deceleration = value; } }

        /// <summary> Jerk. </summary>
        public Double Jerk { get { return dataStruct.Jerk; } set { dataStruct.Jerk = value; } }

        /// <summary> Direction. <see cref="MC_DIRECTION_ENUM"/></summary>
        public MC_DIRECTION_ENUM Direction { get { return dataStruct.Direction; } set { dataStruct.Direction = value; } }

        /// <summary> BufferMode. <see cref="MC_BUFFERED_MODE_ENUM"/></summary>
        public MC_BUFFERED_MODE_ENUM BufferMode { get { return dataStruct.BufferMode; } set { dataStruct.BufferMode = value; } }

        /// <summary> Transfer to mmc_lib interface. </summary>
        public byte Execute { get { return dataStruct.Execute; } set { dataStruct.Execute = value; } }

        #endregion Public Properties

        /// <summary>
        /// The buffer size is fixed at 49, but the size field comes from Length.
        /// </summary>
        public override byte[] DataOut()
        {
            //Transfer to mmc_lib interface.
            UInt16 cmdId = swap(CommandID);

            Int16 cmdSize = swap((Int16)(Length - 8));

            UInt16 ar = swap(AxisReference);

            // Each double becomes a 64-bit integer through the out overload and takes eight bytes.
            UInt64 velocity; swap(Velocity, out velocity);

            UInt64 acceleration; swap(Acceleration, out acceleration);

            UInt64 deceleration; swap(Deceleration, out deceleration);

            UInt64 jerk; swap(Jerk, out jerk);

            UInt32 direction = swap((UInt32)Direction);
            UInt32 bufferedMode = swap((UInt32)BufferMode);            

            // 49 bytes: header 8, four doubles 32, two four-byte enums 8 and the execute byte.
            // Bytes 2 and 3 stay zero.
            byte[] res = new byte[49];
            BitConverter.GetBytes(cmdId).CopyTo(res, 0);
            BitConverter.GetBytes(cmdSize).CopyTo(res, 4);
            BitConverter.GetBytes(ar).CopyTo(res, 6);
            // Running offsets: velocity 8, acceleration 16, deceleration 24, jerk 32, direction 40
            // and buffer mode 44.
            short ptrOffset = 8;
            BitConverter.GetBytes(velocity).CopyTo(res, ptrOffset); ptrOffset+=8;
            BitConverter.GetBytes(acceleration).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(deceleration).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(jerk).CopyTo(res, ptrOffset); ptrOffset += 8;
            BitConverter.GetBytes(direction).CopyTo(res, ptrOffset); ptrOffset += 4;
            BitConverter.GetBytes(bufferedMode).CopyTo(res, ptrOffset); ptrOffset += 4;
            // Execute lands at 48, the final byte of the 49-byte buffer.
            res[ptrOffset] = Execute;
            return res;
        }

        /// <summary>
        /// Appends each velocity-move parameter to the base log text.
        /// </summary>
        public override string ToLog()
        {
            return base.ToLog() + " Parameters:" +
                String.Format(" Velocity={0};", Velocity) +
                String.Format(" Acceleration={0};", Acceleration) +
                String.Format(" Deseleration={0};", Deceleration) +
                String.Format(" Jerk={0};", Jerk) +
                String.Format(" Direction={0};", Direction) +
                String.Format(" BufferMode={0};", BufferMode) +
                String.Format(" Execute={0};", Execute);
        }
    }//MoveVelocityExAgsIN
}
