/*
 * Builds fixed-size command frames for linear, path and polynomial move requests, with one class
 * per command number. Each class keeps its arguments in private fields, mostly gathered in a
 * nested struct, and exposes them through get/set properties. DataOut turns them into a new byte
 * array. The first 8 bytes of that array hold the command ID, the payload size and the axis
 * reference, and the arguments follow at fixed offsets. Each multi-byte value goes through the
 * base class's swap before BitConverter copies its bytes. DataOut reads exactly 16 entries from
 * each array argument, so an array property replaced by a shorter array makes it throw.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
    {
#pragma warning disable CS1591
    /// <summary>
    /// Frame for command 8356, 312 bytes in all: 16 axis positions, then velocity, acceleration,
    /// deceleration and jerk as doubles, then 16 double transition parameters, three 4-byte enum
    /// codes and two flag bytes.
    /// </summary>
    internal class MoveLinerarAbsoluteExArgsIN : SwapInParam
        {
        /// <summary>
        /// Storage behind the public properties. The field order here does not shape the frame,
        /// because DataOut writes each value at an explicit offset.
        /// </summary>
        private struct MoveLinerarAbsoluteExArgs
        {
            public double[] Position;
            public double Velocity;
            public double Acceleration;
            public double Deceleration;
            public double Jerk;
            public double[] TransitionParameter;
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public NC_TRANSITION_MODE_ENUM TransitionMode;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public byte Superimposed;
            public byte Execute;
        }

        private MoveLinerarAbsoluteExArgs dataStruct;

        /// <summary>
        /// Frame size cached per class and shared by all instances. A value of 0 or less means it
        /// has not been computed yet.
        /// </summary>
        static private short length = 0;

        /// <summary>
        /// Command number written into bytes 0-1 of every frame this class builds.
        /// </summary>
        public override ushort CommandID { get => 8356; }

        /// <summary>
        /// Total frame size including the 8-byte header: 8 + 128 + 32 + 128 + 12 + 2 + 2 = 312.
        /// DataOut allocates exactly this many bytes and reports 312 - 8 = 304 as the payload size.
        /// </summary>
        public short Length
        {
            get
            {
                if (length <= 0)
                {
                    // Computed on first access only. The result depends on nothing but type sizes,
                    // so caching it once is enough for every instance.
                    length = 8; //header
                    length += (short)(16 * sizeof(double)); //axis positions
                    length += (short)(4 * sizeof(double)); //velocity, acc/dec, jerk
                    length += (short)(16 * sizeof(double)); //transition params
                    length += 3 * sizeof(int); //cordsys, transition mode, buffer mode
                    length += 2;   //superim, exec
                    // Two bytes past the flags that DataOut never writes, so bytes 310 and 311 of
                    // the frame stay zero.
                    length += 2;
                }

                return length;
            }
        }

        /// <summary>
        /// DataOut reads entries 0 to 15. An array with fewer entries makes it throw
        /// IndexOutOfRangeException, extra entries are ignored, and null throws
        /// NullReferenceException.
        /// </summary>
        public double[] Position
        {
            set { dataStruct.Position = value; }
            get { return dataStruct.Position; }
        }

        public double Velocity
        {
            set { dataStruct.Velocity = value; }
            get { return dataStruct.Velocity; }
        }

        public double Acceleration
        {
            set { dataStruct.Acceleration = value; }
            get { return dataStruct.Acceleration; }
        }

        public double Deceleration
        {
            set { dataStruct.Deceleration = value; }
            get { return dataStruct.Deceleration; }
        }

        public double Jerk
        {
            set { dataStruct.Jerk = value; }
            get { return dataStruct.Jerk; }
        }

        /// <summary>
        /// Same rule as Position: exactly the first 16 entries are serialized, and a shorter or
        /// null array makes DataOut throw.
        /// </summary>
        public double[] TransitionParameter
        {
            set { dataStruct.TransitionParameter = value; }
            get { return dataStruct.TransitionParameter; }
        }

        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            set { dataStruct.CoordSystem = value; }
            get { return dataStruct.CoordSystem; }
        }

        public NC_TRANSITION_MODE_ENUM TransitionMode
        {
            set { dataStruct.TransitionMode = value; }
            get { return dataStruct.TransitionMode; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            set { dataStruct.BufferMode = value; }
            get { return dataStruct.BufferMode; }
        }

        public byte Superimposed
        {
            set { dataStruct.Superimposed = value; }
            get { return dataStruct.Superimposed; }
        }

        public byte Execute
        {
            set { dataStruct.Execute = value; }
            get { return dataStruct.Execute; }
        }

        /// <summary>
        /// Gives both arrays 16 zeros so that DataOut works before any position or transition
        /// parameter is set.
        /// </summary>
        public MoveLinerarAbsoluteExArgsIN()
        {
            dataStruct.Position = new double[16];
            dataStruct.Position.Initialize();
            dataStruct.TransitionParameter = new double[16];
            dataStruct.TransitionParameter.Initialize();
        }

        /// <summary>
        /// Builds a fresh frame on every call and leaves the instance unchanged, so the same
        /// arguments can be serialized again.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort rawOpcode = swap(CommandID);
            // The payload size excludes the 8-byte header. Bytes 2-3 of the header are never
            // written and stay zero.
            Int16 rawLength = swap((Int16)(Length-8));
            ushort rawAxisRef = swap(AxisReference);
            // The new array starts zeroed, which fills every padding byte DataOut skips.
            byte[] pData = new byte[Length];
            Array.Copy(BitConverter.GetBytes(rawOpcode), 0, pData, 0, 2);
            Array.Copy(BitConverter.GetBytes(rawLength), 0, pData, 4, 2);
            Array.Copy(BitConverter.GetBytes(rawAxisRef), 0, pData, 6, 2);

            // Position i goes to byte 8 + 8i, so the 16 positions fill bytes 8 to 135.
            for (int i = 0; i < 16; i++)
            {
                ulong rawdouble;
                // Each double is swapped into a 64-bit integer whose 8 bytes BitConverter.GetBytes
                // then copies.
                swap(Position[i], out rawdouble);
                Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, 8+i*8, 8);
            }

            ulong rawuDouble;
            // The motion limits follow the positions: velocity at 136, acceleration at 144,
            // deceleration at 152 and jerk at 160.
            swap(Velocity, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, 8 + 16 * 8, sizeof(double));

            swap(Acceleration, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, 8 + 16 * 8 + sizeof(double), sizeof(double));

            swap(Deceleration, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, 8 + 16 * 8 + 2 * sizeof(double), sizeof(double));

            swap(Jerk, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, 8 + 16 * 8 + 3 * sizeof(double), sizeof(double));

            // Transition parameter i goes to byte 168 + 8i, filling bytes 168 to 295.
            for (int i = 0; i < 16; i++)
            {
                ulong rawdouble;
                swap(TransitionParameter[i], out rawdouble);
                Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, 8 + 16 * 8 + 4 * sizeof(double) + i * 8, 8);
            }

            // The enums are written as Int32 codes: coordinate system at 296, transition mode at
            // 300 and buffer mode at 304.
            Array.Copy(BitConverter.GetBytes(swap((Int32)CoordSystem)), 0, pData, 8 + 16 * 8 + 4 * 8 + 16 * 8 + 0*4, 4);
            Array.Copy(BitConverter.GetBytes(swap((Int32)TransitionMode)), 0, pData, 8 + 16 * 8 + 4 * 8 + 16 * 8 + 1 * 4, 4);
            Array.Copy(BitConverter.GetBytes(swap((Int32)BufferMode)), 0, pData, 8 + 16 * 8 + 4 * 8 + 16 * 8 + 2 * 4, 4);
            // The flag bytes are copied exactly as given, to 308 and 309, with no check on their
            // values.
            pData[8 + 16 * 8 + 4 * 8 + 16 * 8 + 3 * 4] = Superimposed;
            pData[8 + 16 * 8 + 4 * 8 + 16 * 8 + 3 * 4 + 1] = Execute;

            return pData;
        }
    }

    /// <summary>
    /// Frame for command 8346, 168 bytes: 16 double positions, then velocity, acceleration,
    /// deceleration and jerk as 4-byte Singles, two enum codes, a 4-byte delay and two flag bytes.
    /// </summary>
    internal class MoveLinerarAbsoluteRepetitiveArgsIN : SwapInParam
    {
        private struct MoveLinerarAbsoluteRepetitiveArgs
        {
            public double[] Position;
            public Single Velocity;
            public Single Acceleration;
            public Single Deceleration;
            public Single Jerk;
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public uint ExecDelayMs;
            public byte SuperImposed;
            public byte Execute;
        }

        private MoveLinerarAbsoluteRepetitiveArgs dataStruct;

        /// <summary>
        /// Cached size shared by all instances of this class. A value of 0 means it has not been
        /// computed yet.
        /// </summary>
        static private short length = 0;

        public override ushort CommandID { get => 8346; }

        /// <summary>
        /// 8 + 128 + 16 + 12 + 2 + 2 = 168 bytes, so the header reports a payload of 160.
        /// </summary>
        public short Length
        {
            get
            {
                if (length == 0)
                {
                    length = 8; //header
                    length += (short)(16 * sizeof(double)); //axis positions
                    length += 4 * sizeof(Single); //velocity, acc/dec, jerk
                    length += 3 * sizeof(int); //cordsys, buffer mode, execution delay
                    // Two bytes that DataOut leaves unwritten, so bytes 166 and 167 of the frame
                    // stay zero.
                    length += 2;
                    length += 2; //superim, exec
                }

                return length;
            }
        }

        /// <summary>
        /// DataOut reads exactly 16 entries, so a shorter or null replacement array makes it throw.
        /// </summary>
        public double[] Position
        {
            set { dataStruct.Position = value; }
            get { return dataStruct.Position; }
        }

        /// <summary>
        /// Held as Single, so DataOut writes 4 bytes for it, not 8.
        /// </summary>
        public Single Velocity
        {
            set { dataStruct.Velocity = value; }
            get { return dataStruct.Velocity; }
        }

        public Single Acceleration
        {
            set { dataStruct.Acceleration = value; }
            get { return dataStruct.Acceleration; }
        }

        public Single Deceleration
        {
            set { dataStruct.Deceleration = value; }
            get { return dataStruct.Deceleration; }
        }

        public Single Jerk
        {
            set { dataStruct.Jerk = value; }
            get { return dataStruct.Jerk; }
        }

        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            set { dataStruct.CoordSystem = value; }
            get { return dataStruct.CoordSystem; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            set { dataStruct.BufferMode = value; }
            get { return dataStruct.BufferMode; }
        }

        /// <summary>
        /// Copied into the frame as a 4-byte unsigned integer with no range check.
        /// </summary>
        public uint ExecDelayMs
        {
            set { dataStruct.ExecDelayMs = value; }
            get { return dataStruct.ExecDelayMs; }
        }

        public byte Superimposed
        {
            set { dataStruct.SuperImposed = value; }
            get { return dataStruct.SuperImposed; }
        }

        public byte Execute
        {
            set { dataStruct.Execute = value; }
            get { return dataStruct.Execute; }
        }

        /// <summary>
        /// Only Position needs allocating. The Singles and flags start at 0, and each enum starts
        /// at code 0.
        /// </summary>
        public MoveLinerarAbsoluteRepetitiveArgsIN()
        {
            dataStruct.Position = new double[16];
        }

        /// <summary>
        /// Positions are written at fixed offsets while offset advances alongside them, so offset
        /// reaches 136 where the Single values begin.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort oRawOpcode = swap(CommandID);
            Int16 oRawLength = swap((Int16)(Length - 8));
            ushort oRawAxisRef = swap(AxisReference);
            byte[] pData = new byte[Length];

            // Running write position just past the 8-byte header. Each write moves it forward by
            // the size it copied.
            Int16 offset = 8;

            Array.Copy(BitConverter.GetBytes(oRawOpcode), 0, pData, 0, 2);
            Array.Copy(BitConverter.GetBytes(oRawLength), 0, pData, 4, 2);
            Array.Copy(BitConverter.GetBytes(oRawAxisRef), 0, pData, 6, 2);

            ulong rawdouble;
            for (int i = 0; i < 16; i++)
            {
                swap(Position[i], out rawdouble);
                Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, 8 + i * 8, 8);
                offset += 8;
            }

            // Each Single goes through the uint overload of swap and takes 4 bytes: velocity at
            // 136, acceleration at 140, deceleration at 144 and jerk at 148.
            uint rawuDouble;
            swap(Velocity, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, offset, sizeof(Single));
            offset += sizeof(float);

            swap(Acceleration, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, offset, sizeof(Single));
            offset += sizeof(float);

            swap(Deceleration, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, offset, sizeof(Single));
            offset += sizeof(Single);

            swap(Jerk, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, offset, sizeof(Single));
            offset += sizeof(Single);

            // From byte 152 come the coordinate system, the buffer mode and ExecDelayMs at 160,
            // each 4 bytes.
            Array.Copy(BitConverter.GetBytes(swap((Int32)CoordSystem)), 0, pData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(swap((Int32)BufferMode)), 0, pData, offset, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes(swap(ExecDelayMs)), 0, pData, offset, 4);
            offset += 4;

            // Superimposed lands at 164 and Execute at 165, and bytes 166-167 stay zero.
            pData[offset] = Superimposed;
            offset++;

            pData[offset] = Execute;
  
            return pData;
        }
    }

    /// <summary>
    /// Frame for command 8361. Its field order matches command 8346, but the four motion limits
    /// take 8 bytes each, which gives 184 bytes.
    /// </summary>
    internal class MoveLinerarAbsoluteRepetitiveExArgsIN : SwapInParam
    {
        private struct MoveLinerarAbsoluteRepetitiveExArgs
        {
            public double[] Position;
            public double Velocity;
            public double Acceleration;
            public double Deceleration;
            public double Jerk;
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public uint ExecDelayMs;
            public byte SuperImposed;
            public byte Execute;
        }

        private MoveLinerarAbsoluteRepetitiveExArgs dataStruct;

        static private short length = 0;

        public override ushort CommandID { get => 8361; }

        /// <summary>
        /// 8 + 128 + 32 + 12 + 2 + 2 = 184 bytes, so the header reports a payload of 176.
        /// </summary>
        public short Length
        {
            get
            {
                if (length == 0)
                {
                    length = 8; //header
                    length += (short)(16 * sizeof(double)); //axis positions
                    length += 4 * sizeof(double); //velocity, acc/dec, jerk
                    length += 3 * sizeof(int); //cordsys, buffer mode, execution delay
                    length += 2;
                    length += 2; //superim, exec
                }

                return length;
            }
        }

        /// <summary>
        /// DataOut reads exactly 16 entries from this array, so a shorter or null array makes it
        /// throw.
        /// </summary>
        public double[] Position
        {
            set { dataStruct.Position = value; }
            get { return dataStruct.Position; }
        }

        /// <summary>
        /// Double precision, written as 8 bytes starting at byte 136.
        /// </summary>
        public double Velocity
        {
            set { dataStruct.Velocity = value; }
            get { return dataStruct.Velocity; }
        }

        public double Acceleration
        {
            set { dataStruct.Acceleration = value; }
            get { return dataStruct.Acceleration; }
        }

        public double Deceleration
        {
            set { dataStruct.Deceleration = value; }
            get { return dataStruct.Deceleration; }
        }

        public double Jerk
        {
            set { dataStruct.Jerk = value; }
            get { return dataStruct.Jerk; }
        }

        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            set { dataStruct.CoordSystem = value; }
            get { return dataStruct.CoordSystem; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            set { dataStruct.BufferMode = value; }
            get { return dataStruct.BufferMode; }
        }

        public uint ExecDelayMs
        {
            set { dataStruct.ExecDelayMs = value; }
            get { return dataStruct.ExecDelayMs; }
        }

        public byte Superimposed
        {
            set { dataStruct.SuperImposed = value; }
            get { return dataStruct.SuperImposed; }
        }

        public byte Execute
        {
            set { dataStruct.Execute = value; }
            get { return dataStruct.Execute; }
        }

        /// <summary>
        /// Allocates the 16 positions, which start at zero. The other values start at 0 or at enum
        /// code 0.
        /// </summary>
        public MoveLinerarAbsoluteRepetitiveExArgsIN()
        {
            dataStruct.Position = new double[16];
        }

        /// <summary>
        /// Layout: positions at 8-135, velocity 136, acceleration 144, deceleration 152, jerk 160,
        /// coordinate system 168, buffer mode 172, delay 176, Superimposed 180, Execute 181, and
        /// zero padding at 182-183.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort oRawOpcode = swap(CommandID);
            Int16 oRawLength = swap((Int16)(Length - 8));
            ushort oRawAxisRef = swap(AxisReference);
            byte[] pData = new byte[Length];

            Int16 offset = 8;

            Array.Copy(BitConverter.GetBytes(oRawOpcode), 0, pData, 0, 2);
            Array.Copy(BitConverter.GetBytes(oRawLength), 0, pData, 4, 2);
            Array.Copy(BitConverter.GetBytes(oRawAxisRef), 0, pData, 6, 2);

            // One ulong is reused for the positions and the four doubles. Each swap call
            // overwrites it before its bytes are copied.
            ulong rawdouble;
            for (int i = 0; i < 16; i++)
            {
                swap(Position[i], out rawdouble);
                Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, 8 + i * 8, 8);
                offset += 8;
            }

            swap(Velocity, out rawdouble);
            Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, offset, sizeof(double));
            offset += sizeof(double);

            swap(Acceleration, out rawdouble);
            Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, offset, sizeof(double));
            offset += sizeof(double);

            swap(Deceleration, out rawdouble);
            Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, offset, sizeof(double));
            offset += sizeof(double);

            swap(Jerk, out rawdouble);
            Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, offset, sizeof(double));
            offset += sizeof(double);

            Array.Copy(BitConverter.GetBytes(swap((Int32)CoordSystem)), 0, pData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(swap((Int32)BufferMode)), 0, pData, offset, 4);
            offset += 4;

            // The delay takes bytes 176 to 179, which leaves offset at 180 for the two flags.
            Array.Copy(BitConverter.GetBytes(swap(ExecDelayMs)), 0, pData, offset, 4);
            offset += 4;

            pData[offset] = Superimposed;
            offset++;

            pData[offset] = Execute;

            return pData;
        }
    }

    /// <summary>
    /// Frame for command 8347. Its fields, sizes and offsets match the 168-byte frame of command
    /// 8346, so only the command number differs in the output.
    /// </summary>
    internal class MoveLinerarRelaviveRepetitiveArgsIN : SwapInParam
    {
        private struct MoveLinerarRelaviveRepetitiveArgs
        {
            public double[] Position;
            public Single Velocity;
            public Single Acceleration;
            public Single Deceleration;
            public Single Jerk;
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public uint ExecDelayMs;
            public byte SuperImposed;
            public byte Execute;
        }

        private MoveLinerarRelaviveRepetitiveArgs dataStruct;

        static private short length = 0;

        public override ushort CommandID { get => 8347; }

        /// <summary>
        /// Same 168-byte total as command 8346, with a reported payload of 160.
        /// </summary>
        public short Length
        {
            get
            {
                if (length == 0)
                {
                    length = 8; //header
                    length += (short)(16 * sizeof(double)); //axis positions
                    length += 4 * sizeof(Single); //velocity, acc/dec, jerk
                    length += 3 * sizeof(int); //cordsys, buffer mode, execution delay
                    length += 2;
                    length += 2; //superim, exec
                }

                return length;
            }
        }

        /// <summary>
        /// The 16 per-axis values. DataOut reads exactly 16 entries, so a shorter or null array
        /// makes it throw.
        /// </summary>
        public double[] Position
        {
            set { dataStruct.Position = value; }
            get { return dataStruct.Position; }
        }

        public Single Velocity
        {
            set { dataStruct.Velocity = value; }
            get { return dataStruct.Velocity; }
        }

        public Single Acceleration
        {
            set { dataStruct.Acceleration = value; }
            get { return dataStruct.Acceleration; }
        }

        public Single Deceleration
        {
            set { dataStruct.Deceleration = value; }
            get { return dataStruct.Deceleration; }
        }

        public Single Jerk
        {
            set { dataStruct.Jerk = value; }
            get { return dataStruct.Jerk; }
        }

        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            set { dataStruct.CoordSystem = value; }
            get { return dataStruct.CoordSystem; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            set { dataStruct.BufferMode = value; }
            get { return dataStruct.BufferMode; }
        }

        public uint ExecDelayMs
        {
            set { dataStruct.ExecDelayMs = value; }
            get { return dataStruct.ExecDelayMs; }
        }

        public byte Superimposed
        {
            set { dataStruct.SuperImposed = value; }
            get { return dataStruct.SuperImposed; }
        }

        public byte Execute
        {
            set { dataStruct.Execute = value; }
            get { return dataStruct.Execute; }
        }

        /// <summary>
        /// Only the position array needs allocating. Every other value starts at 0 or at enum code
        /// 0.
        /// </summary>
        public MoveLinerarRelaviveRepetitiveArgsIN()
        {
            dataStruct.Position = new double[16];
        }

        /// <summary>
        /// Writes the same layout as command 8346: positions at 8-135, Singles at 136-151, enum
        /// codes at 152 and 156, delay at 160, and flags at 164 and 165.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort oRawOpcode = swap(CommandID);
            Int16 oRawLength = swap((Int16)(Length - 8));
            ushort oRawAxisRef = swap(AxisReference);
            byte[] pData = new byte[Length];

            Int16 offset = 8;

            Array.Copy(BitConverter.GetBytes(oRawOpcode), 0, pData, 0, 2);
            Array.Copy(BitConverter.GetBytes(oRawLength), 0, pData, 4, 2);
            Array.Copy(BitConverter.GetBytes(oRawAxisRef), 0, pData, 6, 2);

            ulong rawdouble;
            for (int i = 0; i < 16; i++)
            {
                swap(Position[i], out rawdouble);
                Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, 8 + i * 8, 8);
                offset += 8;
            }

            // Each Single is swapped into a uint and copied as 4 bytes, so offset moves from 136
            // to 152 over these four values.
            uint rawuDouble;
            swap(Velocity, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, offset, sizeof(Single));
            offset += sizeof(float);

            swap(Acceleration, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, offset, sizeof(Single));
            offset += sizeof(float);

            swap(Deceleration, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, offset, sizeof(Single));
            offset += sizeof(Single);

            swap(Jerk, out rawuDouble);
            Array.Copy(BitConverter.GetBytes(rawuDouble), 0, pData, offset, sizeof(Single));
            offset += sizeof(Single);

            Array.Copy(BitConverter.GetBytes(swap((Int32)CoordSystem)), 0, pData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(swap((Int32)BufferMode)), 0, pData, offset, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes(swap(ExecDelayMs)), 0, pData, offset, 4);
            offset += 4;

            pData[offset] = Superimposed;
            offset++;

            pData[offset] = Execute;

            return pData;
        }
    }

    /// <summary>
    /// Frame for command 8362, with the same 184-byte double-precision layout as command 8361.
    /// </summary>
    internal class MoveLinerarRelaviveRepetitiveExArgsIN : SwapInParam
    {
        private struct MoveLinerarRelaviveRepetitiveExArgs
        {
            public double[] Position;
            public double Velocity;
            public double Acceleration;
            public double Deceleration;
            public double Jerk;
            public MC_COORD_SYSTEM_ENUM CoordSystem;
            public MC_BUFFERED_MODE_ENUM BufferMode;
            public uint ExecDelayMs;
            public byte SuperImposed;
            public byte Execute;
        }

        private MoveLinerarRelaviveRepetitiveExArgs dataStruct;

        static private short length = 0;

        public override ushort CommandID { get => 8362; }

        /// <summary>
        /// 8 + 128 + 32 + 12 + 2 + 2 = 184 bytes, so the header reports a payload of 176.
        /// </summary>
        public short Length
        {
            get
            {
                if (length == 0)
                {
                    length = 8; //header
                    length += (short)(16 * sizeof(double)); //axis positions
                    length += 4 * sizeof(double); //velocity, acc/dec, jerk
                    length += 3 * sizeof(int); //cordsys, buffer mode, execution delay
                    length += 2;
                    length += 2; //superim, exec
                }

                return length;
            }
        }

        public double[] Position
        {
            set { dataStruct.Position = value; }
            get { return dataStruct.Position; }
        }

        public double Velocity
        {
            set { dataStruct.Velocity = value; }
            get { return dataStruct.Velocity; }
        }

        public double Acceleration
        {
            set { dataStruct.Acceleration = value; }
            get { return dataStruct.Acceleration; }
        }

        public double Deceleration
        {
            set { dataStruct.Deceleration = value; }
            get { return dataStruct.Deceleration; }
        }

        public double Jerk
        {
            set { dataStruct.Jerk = value; }
            get { return dataStruct.Jerk; }
        }

        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            set { dataStruct.CoordSystem = value; }
            get { return dataStruct.CoordSystem; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            set { dataStruct.BufferMode = value; }
            get { return dataStruct.BufferMode; }
        }

        public uint ExecDelayMs
        {
            set { dataStruct.ExecDelayMs = value; }
            get { return dataStruct.ExecDelayMs; }
        }

        public byte Superimposed
        {
            set { dataStruct.SuperImposed = value; }
            get { return dataStruct.SuperImposed; }
        }

        public byte Execute
        {
            set { dataStruct.Execute = value; }
            get { return dataStruct.Execute; }
        }

        public MoveLinerarRelaviveRepetitiveExArgsIN()
        {
            dataStruct.Position = new double[16];
        }

        /// <summary>
        /// Writes the positions, then the four doubles from byte 136, two enum codes from 168, the
        /// delay at 176 and the flags at 180 and 181. Bytes 182-183 stay zero.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort oRawOpcode = swap(CommandID);
            Int16 oRawLength = swap((Int16)(Length - 8));
            ushort oRawAxisRef = swap(AxisReference);
            byte[] pData = new byte[Length];

            Int16 offset = 8;

            Array.Copy(BitConverter.GetBytes(oRawOpcode), 0, pData, 0, 2);
            Array.Copy(BitConverter.GetBytes(oRawLength), 0, pData, 4, 2);
            Array.Copy(BitConverter.GetBytes(oRawAxisRef), 0, pData, 6, 2);

            // The same ulong holds each swapped position and then each swapped motion limit in
            // turn.
            ulong rawdouble;
            for (int i = 0; i < 16; i++)
            {
                swap(Position[i], out rawdouble);
                Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, 8 + i * 8, 8);
                offset += 8;
            }

            swap(Velocity, out rawdouble);
            Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, offset, sizeof(double));
            offset += sizeof(double);

            swap(Acceleration, out rawdouble);
            Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, offset, sizeof(double));
            offset += sizeof(double);

            swap(Deceleration, out rawdouble);
            Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, offset, sizeof(double));
            offset += sizeof(double);

            swap(Jerk, out rawdouble);
            Array.Copy(BitConverter.GetBytes(rawdouble), 0, pData, offset, sizeof(double));
            offset += sizeof(double);

            Array.Copy(BitConverter.GetBytes(swap((Int32)CoordSystem)), 0, pData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(swap((Int32)BufferMode)), 0, pData, offset, 4);
            offset += 4;

            Array.Copy(BitConverter.GetBytes(swap(ExecDelayMs)), 0, pData, offset, 4);
            offset += 4;

            pData[offset] = Superimposed;
            offset++;

            pData[offset] = Execute;

            return pData;
        }
    }


    /// <summary>
    /// Frame for command 8349, 92 bytes, with no positions: 16 Single transition parameters, three
    /// enum codes, a 4-byte memory handle value and two flag bytes.
    /// </summary>
    internal class MovePathArgsIN : SwapInParam
    {
        private struct MovePathArgs
        {
            /// <summary>
            /// Always 16 Singles. Only the constructor assigns this array. Afterwards the
            /// SetTransitionParams overloads, or callers through TransitionParam, change only its
            /// contents.
            /// </summary>
            public Single[] fTransitionParameter;
            public MC_COORD_SYSTEM_ENUM eCoordSystem;
            public NC_TRANSITION_MODE_ENUM eTransitionMode;
            public MC_BUFFERED_MODE_ENUM eBufferMode;
            public uint hMemHandle;
            public byte ucSuperImposed;
            public byte ucExecute;
        };

        private MovePathArgs datastruct;

        /// <summary>
        /// Cached frame size shared by all instances. A value of 0 means it has not been computed
        /// yet.
        /// </summary>
        static private short _length = 0;

        /* Properties of MC_MOVEPATH__ARGS */

        public Single[] TransitionParam { get => datastruct.fTransitionParameter; }

        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            set { datastruct.eCoordSystem = value; }
            get { return datastruct.eCoordSystem; }
        }

        public NC_TRANSITION_MODE_ENUM TransitionMode
        {
            set { datastruct.eTransitionMode = value; }
            get { return datastruct.eTransitionMode; }
        }

        public MC_BUFFERED_MODE_ENUM BufferMode
        {
            set { datastruct.eBufferMode = value; }
            get { return datastruct.eBufferMode; }
        }

        /// <summary>
        /// Copied without change into bytes 84-87 of the frame. This class does not interpret it.
        /// </summary>
        public uint MemHandle
        {
            set { datastruct.hMemHandle = value; }
            get { return datastruct.hMemHandle; }
        }

        public byte SuperImposed
        {
            set { datastruct.ucSuperImposed = value; }
            get { return datastruct.ucSuperImposed; }
        }

        public byte Exec
        {
            set { datastruct.ucExecute = value; }
            get { return datastruct.ucExecute; }
        }

        public override ushort CommandID { get => 8349; }

        /// <summary>
        /// 8 + 64 + 12 + 4 + 2 + 2 = 92 bytes, so the header reports a payload of 84.
        /// </summary>
        public Int16 Length
        {
            get
            {
                if (_length == 0)
                {
                    _length = 8; //header
                    _length += (Int16)(16 * sizeof(float)); //transitionparams
                    _length += 3 * sizeof(int); //cordsys, transition mode, buffer mode
                    _length += sizeof(UInt32); //memhandle
                    _length += 2;
                    _length += 2; //superim, exec
                }
                return _length;
            }
        }

        /* Methods */
        public void SetTransitionParams(double[] param)
        {
            // Narrows each double to Single, and values beyond the Single range become infinity. A
            // source longer than 16 throws IndexOutOfRangeException partway through. A shorter
            // source overwrites only the leading entries and leaves the rest as they were.
            for (int i = 0; i < param.Length; i++)
            {
                datastruct.fTransitionParameter[i] = (float)param[i];
            }
        }

        public void SetTransitionParams(Single[] param)
        {
            // Array.CopyTo throws ArgumentException when param has more than 16 entries. A shorter
            // param overwrites only the leading entries. A null param throws in both overloads.
            param.CopyTo(datastruct.fTransitionParameter, 0);
        }

        /// <summary>
        /// Allocates the fixed 16-entry array that both SetTransitionParams overloads write into
        /// and DataOut reads.
        /// </summary>
        public MovePathArgsIN()
        {
            datastruct.fTransitionParameter = new Single[16];
        }

        /// <summary>
        /// Swaps all scalar values up front, then copies them in order after the header.
        /// </summary>
        public override byte[] DataOut()
        {
            Int16 offset = 8;
            ushort oRawOpcode = swap(CommandID);
            Int16 oRawLength = swap((Int16)(Length - 8));
            ushort oRawAxisRef = swap(AxisReference);
            Int32 oRawCoordSystem = swap((Int32)CoordSystem);
            Int32 oRawTransitionMode = swap((Int32)TransitionMode);
            Int32 oRawBufferMode = swap((Int32)BufferMode);
            UInt32 oRawMemHAndle = swap(MemHandle);
            byte[] pData = new byte[Length];

            Array.Copy(BitConverter.GetBytes(oRawOpcode), 0, pData, 0, 2);
            Array.Copy(BitConverter.GetBytes(oRawLength), 0, pData, 4, 2);
            Array.Copy(BitConverter.GetBytes(oRawAxisRef), 0, pData, 6, 2);

            // Parameter i goes to byte 8 + 4i, filling bytes 8 to 71, so offset is 72 afterwards.
            for (int i = 0; i < 16; i++ )
            {
                UInt32 rawtransitparam;
                swap(TransitionParam[i], out rawtransitparam);
                Array.Copy(BitConverter.GetBytes(rawtransitparam), 0, pData, offset, 4);
                offset += 4;
            }

            // Coordinate system at 72, transition mode at 76, buffer mode at 80 and the memory
            // handle at 84.
            Array.Copy(BitConverter.GetBytes(oRawCoordSystem), 0, pData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(oRawTransitionMode), 0, pData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(oRawBufferMode), 0, pData, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(oRawMemHAndle), 0, pData, offset, 4);
            offset += 4;
            // The flags go to 88 and 89, and the last two bytes of the 92-byte frame stay zero.
            pData[offset] = SuperImposed;
            offset++;
            pData[offset] = Exec;

            return pData;
        }
    }

    /// <summary>
    /// Frame for command 8421: an auxiliary point and an end point of 16 doubles each, four double
    /// motion limits, two enum codes and two flag bytes. The values are held in plain private
    /// fields, not a nested struct.
    /// </summary>
    internal class MovePolynomAbsoluteArgsIN : SwapInParam
    {
        private double[] dbAuxPoint;
        private double[] dbEndPoint;
        private double dVelocity;
        private double dAcceleration;
        private double dDeceleration;
        private double dJerk;
        private MC_COORD_SYSTEM_ENUM eCoordSystem;
        private MC_BUFFERED_MODE_ENUM eBufferMode;
        private byte ucSuperimposed;
        private byte ucExecute;

        #region properties of MC_MOVEPOLYNOMABSOLUTEARGsIN
        /// <summary>
        /// DataOut reads exactly 16 entries from this array, so a shorter or null array makes it
        /// throw.
        /// </summary>
        public double[] AuxPoint
        {
            set { dbAuxPoint = value; }
            get { return dbAuxPoint; }
        }

        /// <summary>
        /// Same 16-entry rule as AuxPoint.
        /// </summary>
        public double[] EndPoint
        {
            set { dbEndPoint = value; }
            get { return dbEndPoint; }
        }

        public double Velocity
        {
            set { dVelocity = value; }
            get { return dVelocity; }
        }

        public double Acceleration
        {
            set { dAcceleration = value; }
            get { return dAcceleration; }
        }

        public double Deceleration
        {
            set { dDeceleration = value; }
            get { return dDeceleration; }
        }

        public double Jerk
        {
            set { dJerk = value; }
            get { return dJerk; }
        }

        public MC_COORD_SYSTEM_ENUM CoordSystem
        {
            set { eCoordSystem = value; }
            get { return eCoordSystem; }
        }

        public MC_BUFFERED_MODE_ENUM BufferedMode
        {
            set { eBufferMode = value; }
            get { return eBufferMode; }
        }

        public byte SuperImposed
        {
            set { ucSuperimposed = value; }
            get { return ucSuperimposed; }
        }

        public byte Execute
        {
            set { ucExecute = value; }
            get { return ucExecute; }
        }
        #endregion

        public override ushort CommandID { get => 8421; }

        /// <summary>
        /// A constant rather than a computed value: 8 + 128 + 128 + 32 + 8 + 2 = 306 bytes are
        /// written, so bytes 306-311 are zero padding, and the header reports 304.
        /// </summary>
        public Int16 Length
        {
            get { return 312; }
        }

        /// <summary>
        /// Both points start as 16 zeros, so DataOut works before either point is set.
        /// </summary>
        public MovePolynomAbsoluteArgsIN()
        {
            dbAuxPoint = new double[16];
            dbEndPoint = new double[16];
        }

        /// <summary>
        /// Uses the swap overloads that return the converted value, where the other classes use the
        /// out-parameter forms.
        /// </summary>
        public override byte[] DataOut()
        {
            ushort oRawOpcode = swap(CommandID);
            Int16 oRawLength = swap((Int16)(Length - 8));
            ushort oRawAxisRef = swap(AxisReference);
            byte[] pData = new byte[Length];

            Array.Copy(BitConverter.GetBytes(oRawOpcode), 0, pData, 0, 2);
            Array.Copy(BitConverter.GetBytes(oRawLength), 0, pData, 4, 2);
            Array.Copy(BitConverter.GetBytes(oRawAxisRef), 0, pData, 6, 2);

            //Start index for command specific data
            Int16 offset = 8;

            //AuxPoint
            for (int i = 0; i < 16; i++)
            {
                // Auxiliary point i goes to byte 8 + 8i, filling bytes 8 to 135.
                Array.Copy(BitConverter.GetBytes(swap(AuxPoint[i])), 0, pData, offset, 8);
                offset += 8;
            }

            //EndPoint
            for (int i = 0; i < 16; i++)
            {
                // End point i goes to byte 136 + 8i, filling bytes 136 to 263.
                Array.Copy(BitConverter.GetBytes(swap(EndPoint[i])), 0, pData, offset, 8);
                offset += 8;
            }
            
            //Velocity
            Array.Copy(BitConverter.GetBytes(swap(Velocity)), 0, pData, offset, 8);
            offset += 8;

            //Acceleration
            Array.Copy(BitConverter.GetBytes(swap(Acceleration)), 0, pData, offset, 8);
            offset += 8;

            //Deceleration
            Array.Copy(BitConverter.GetBytes(swap(Deceleration)), 0, pData, offset, 8);
            offset += 8;

            //Jerk
            Array.Copy(BitConverter.GetBytes(swap(Jerk)), 0, pData, offset, 8);
            // Velocity, acceleration, deceleration and jerk occupy bytes 264 to 295, which leaves
            // offset at 296 for the enum codes.
            offset += 8;

            //CoordSystem
            Array.Copy(BitConverter.GetBytes(swap((UInt32)CoordSystem)), 0, pData, offset, 4);
            // Unlike the other frames, the enum codes are cast to UInt32 here. The coordinate
            // system takes bytes 296-299 and the buffer mode 300-303.
            offset += 4;

            //BufferedMode
            Array.Copy(BitConverter.GetBytes(swap((UInt32)BufferedMode)), 0, pData, offset, 4);
            offset += 4;

            //Superimposed
            pData[offset] = SuperImposed;
            offset++;

            //Execute
            pData[offset] = Execute;

            // Superimposed sits at 304 and Execute at 305. Bytes 306 to 311 are never written and
            // stay zero.
            return pData;
        }
    }
#pragma warning restore CS1591
    }
