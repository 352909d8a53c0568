/*
 * Builds the frame for an absolute circular move. The frame holds an auxiliary point and an end
 * point of 16 doubles each, four float motion limits, 16 float transition parameters, six
 * enumeration settings and two flag bytes. Length is a fixed 376 rather than derived from the
 * struct, whose array fields are references, so DataOut places every value at a hand-summed
 * offset. The constructor allocates the three arrays; callers then set properties and call
 * DataOut.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class MoveCircularAbsoluteArgsIN : SwapInParam
    {
        /// <summary>
        /// Acts only as storage for the properties. The offset sums in DataOut, not this field
        /// order, define the wire layout.
        /// </summary>
        private struct MoveCircularAbsoluteArgs
        {
            // implemented as double[16]
            public double[] AuxPoint;
            // implemented as double[16]
            public double[] EndPoint;
            public float Velocity;
            public float Acceleration;
            public float Deceleration;
            public float Jerk;
            // implemented as float[16]
            public float[] TransitionParameter;
            public NC_PATH_CHOICE_ENUM PathChoice;
            public NC_ARC_SHORT_LONG_ENUM ArcShortLong;
            public NC_CIRC_MODE_ENUM CircleMode;
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public NC_TRANSITION_MODE_ENUM TransitionMode;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Superimposed;
            public byte Execute;
        }
        /// <summary>
        /// The constructor fills this with 16-element arrays.
        /// </summary>
        private MoveCircularAbsoluteArgs dataStruct;

        public override ushort CommandID
        {
            get { return 8262; }
        }

        public short Length
        {
            get
            {
                // 376 = 8 header + 128 aux point + 128 end point + 16 for four floats + 64
                // transition parameters + 24 for six enums + 2 flag bytes + 6 trailing bytes left
                // zero.
                return 376;
            }
        }

        /// <summary>
        /// The setter stores the caller's array itself. DataOut reads 16 entries, so a shorter
        /// array throws and a null one fails with a null reference.
        /// </summary>
        public double[] AuxPoint
        {
            get { return dataStruct.AuxPoint; }
            set { dataStruct.AuxPoint = value; }
        }
        public double[] EndPoint
        {
            get { return dataStruct.EndPoint; }
            set { dataStruct.EndPoint = value; }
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
        public float[] TransitionParameter
        {
            get { return dataStruct.TransitionParameter; }
            set { dataStruct.TransitionParameter = value; }
        }
        public NC_PATH_CHOICE_ENUM PathChoice
        {
            get { return dataStruct.PathChoice; }
            set { dataStruct.PathChoice = value; }
        }
        public NC_ARC_SHORT_LONG_ENUM ArcShortLong
        {
            get { return dataStruct.ArcShortLong; }
            set { dataStruct.ArcShortLong = value; }
        }
        public NC_CIRC_MODE_ENUM CircleMode
        {
            get { return dataStruct.CircleMode; }
            set { dataStruct.CircleMode = value; }
        }
        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            get { return dataStruct.CoordSystem; }
            set { dataStruct.CoordSystem = value; }
        }
        public NC_TRANSITION_MODE_ENUM TransitionMode
        {
            get { return dataStruct.TransitionMode; }
            set { dataStruct.TransitionMode = value; }
        }
        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            get { return dataStruct.BufferMode; }
            set { dataStruct.BufferMode = value; }
        }
        public byte Superimposed
        {
            get { return dataStruct.Superimposed; }
            set { dataStruct.Superimposed = value; }
        }
        public byte Execute
        {
            get { return dataStruct.Execute; }
            set { dataStruct.Execute = value; }
        }
         
        public MoveCircularAbsoluteArgsIN()
        {
            // Without these allocations the arrays would be null and DataOut would throw on the
            // first element.
            dataStruct = new MoveCircularAbsoluteArgs();
            dataStruct.AuxPoint = new double[16];
            dataStruct.EndPoint = new double[16];
            dataStruct.TransitionParameter = new float[16];
        }

        public override byte[] DataOut()
        {
            ushort cmdID = swap(CommandID);
            // The header length field holds the 368 payload bytes that follow the 8-byte header.
            short length = swap((short) (Length - 8));
            ushort axRef = swap(AxisReference);

            byte[] buffer = new byte[Length];
            // Bytes 2 and 3 of the header are never written and stay zero.
            System.BitConverter.GetBytes(cmdID).CopyTo(buffer, 0);
            System.BitConverter.GetBytes(length).CopyTo(buffer, 4);
            System.BitConverter.GetBytes(axRef).CopyTo(buffer, 6);
            ulong dblval;
            // The aux point fills bytes 8..135, each double written as the ulong that swap
            // returns.
            for (int i = 0; i < 16; i++)
            {
                swap(AuxPoint[i], out dblval);
                System.BitConverter.GetBytes(dblval).CopyTo(buffer, 8 + i*8);
            }
            // The end point follows at bytes 136..263.
            for (int i = 0; i < 16; i++)
            {
                swap(EndPoint[i], out dblval);
                System.BitConverter.GetBytes(dblval).CopyTo(buffer, 8 + 128 + i*8);
            }
            // Each float goes out as a uint from swap: Velocity at 264, Acceleration at 268,
            // Deceleration at 272 and Jerk at 276.
            uint fltval;
            swap(Velocity, out fltval);
            System.BitConverter.GetBytes(fltval).CopyTo(buffer, 8 + 128 + 128);
            swap(Acceleration, out fltval);
            System.BitConverter.GetBytes(fltval).CopyTo(buffer, 8 + 128 + 128 + 4);
            swap(Deceleration, out fltval);
            System.BitConverter.GetBytes(fltval).CopyTo(buffer, 8 + 128 + 128 + 4 + 4);
            swap(Jerk, out fltval);
            System.BitConverter.GetBytes(fltval).CopyTo(buffer, 8 + 128 + 128 + 4 + 4 + 4);
            // The transition parameters occupy bytes 280..343, 4 bytes each.
            for (int i = 0; i < 16; i++)
            {
                swap(TransitionParameter[i], out fltval);
                System.BitConverter.GetBytes(fltval).CopyTo(buffer, 8 + 128 + 128 + 4 + 4 + 4 + 4 + i*4);
            }
            // The enumerations are cast to int before swap and land at 344, 348, 352, 356, 360 and
            // 364. Each sum spells out the widths of the fields before it.
            System.BitConverter.GetBytes(swap((int)PathChoice)).CopyTo(buffer, 8 + 128 + 128 + 4 + 4 + 4 + 4 + 64);
            System.BitConverter.GetBytes(swap((int)ArcShortLong)).CopyTo(buffer, 8 + 128 + 128 + 4 + 4 + 4 + 4 + 64 + 4);
            System.BitConverter.GetBytes(swap((int)CircleMode)).CopyTo(buffer, 8 + 128 + 128 + 4 + 4 + 4 + 4 + 64 + 4 + 4);
            System.BitConverter.GetBytes(swap((int)CoordSystem)).CopyTo(buffer, 8 + 128 + 128 + 4 + 4 + 4 + 4 + 64 + 4 + 4 + 4);
            System.BitConverter.GetBytes(swap((int)TransitionMode)).CopyTo(buffer, 8 + 128 + 128 + 4 + 4 + 4 + 4 + 64 + 4 + 4 + 4 + 4);
            System.BitConverter.GetBytes(swap((int)BufferMode)).CopyTo(buffer, 8 + 128 + 128 + 4 + 4 + 4 + 4 + 64 + 4 + 4 + 4 + 4 + 4);
            // Superimposed lands at 368 and Execute at 369. Bytes 370 to 375 of the 376-byte
            // buffer stay zero.
            buffer[8 + 128 + 128 + 4 + 4 + 4 + 4 + 64 + 4 + 4 + 4 + 4 + 4 + 4] = Superimposed;
            buffer[8 + 128 + 128 + 4 + 4 + 4 + 4 + 64 + 4 + 4 + 4 + 4 + 4 + 4 + 1] = Execute;

            return buffer;
        }
    }
}
