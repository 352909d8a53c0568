/*
 * Builds the 232-byte command frame for MC_MoveLinearRelative: sixteen double distances, then four
 * float motion values, sixteen float transition parameters, three enums and two flag bytes. The
 * properties read and write the private dataStruct; the constructor must allocate its arrays
 * before DataOut runs. DataOut writes the 8-byte header and then each field at a fixed offset,
 * each numeric value going through the base class swap before BitConverter writes it.
 */
#region Using Directives

using System;

using DataOut = System.Byte;

using Types = System.Int16;

#endregion

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	#region Class: MoveLinearRelativeArgsIN

	internal class MoveLinearRelativeArgsIN : SwapInParam
	{
		#region Structs

		private struct MoveLinearRelativeArgs
		{
			#region Variables

			public double[] Distance;

			public float Velocity;

			public float Acceleration;

			public float Deceleration;

			public float Jerk;

			public float[] TransitionParameter;

			public MC_COORD_SYSTEM_ENUM CoordSystem;

			public NC_TRANSITION_MODE_ENUM TransitionMode;

			public MC_BUFFERED_MODE_ENUM BufferMode;

			public byte Superimposed;

			public byte Execute;

			#endregion
		}

		#endregion

		#region Variables

        /// <summary>
        /// Values collected from the property setters. Array properties hand out the stored
        /// references, so later edits to those arrays still affect DataOut.
        /// </summary>
        private MoveLinearRelativeArgs dataStruct;

		/// <summary>
		/// Static cache of the frame size, shared by all instances of this class.
		/// </summary>
		private static Types length;

		#endregion

		#region Propertied

        public override UInt16 CommandID
        {
            get { return (UInt16)EcatCmd.MC_MoveLinearRelative; }
        }

        public short Length
        {
            get
            {
                // A positive value means an earlier call has already computed the size; the first
                // call fills it in below.
                if (length > 0)
                {
                    return length;
                }

                // Worked total: 8 + 128 + 16 + 64 (sixteen floats counted as 4-byte Int32 slots) +
                // 12 + 2 + 2 = 232.
                length = 8;                         // Header
                length += 8 * 16;                   // Distance[16] 128
                length += 4 * sizeof(float);        // Velocity, Acceleration, Deceleration, Jerk
                length += 16 * sizeof(Int32);       // TransitionParameter[16];
                length += 3 * sizeof(Int32);        // Coordsystem, TransitionMode, BufferMode;
                length += 2;                        // Superimposed, Execute;
                length += 2;
                return length;
            }
		}

		public double[] Distance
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

		public float[] TransitionParameter
		{
			get { return dataStruct.TransitionParameter; }

			set { dataStruct.TransitionParameter = value; }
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

		public Byte Superimposed
		{
			get { return dataStruct.Superimposed; }

			set { dataStruct.Superimposed = value; }
		}

		public Byte Execute
		{
			get { return dataStruct.Execute; }

			set { dataStruct.Execute = value; }
		}

		#endregion

		#region Constructors

        /// <summary>
        /// Allocates the 16-element arrays that DataOut indexes, all starting at zero. Setting a
        /// shorter or null array later makes DataOut throw.
        /// </summary>
        public MoveLinearRelativeArgsIN()
		{
			dataStruct = new MoveLinearRelativeArgs();

			dataStruct.Distance = new double[16];
			dataStruct.Distance.Initialize();

			dataStruct.TransitionParameter = new float[16];
			dataStruct.TransitionParameter.Initialize();
		}

		#endregion

		#region Functions

		#region Public

		public override DataOut[] DataOut()
		{
			UInt16 _commandID = swap(CommandID);

			// The header length field holds 232 - 8 = 224, the bytes after the header.
			Types _length = swap((Types) (Length - 8));

			UInt16 _axisReference = swap(AxisReference);

			DataOut[] commandBuffer = new DataOut[Length];

			BitConverter.GetBytes(_commandID).CopyTo(commandBuffer, 0);
			BitConverter.GetBytes(_length).CopyTo(commandBuffer, 4);
			BitConverter.GetBytes(_axisReference).CopyTo(commandBuffer, 6);

			ulong _tmpData64;
			UInt32 _tmpData32;

			// Distances take 8-byte slots at 8–135.
			for (int i = 0; i < 16; i++)
			{
				swap(dataStruct.Distance[i], out _tmpData64);
				BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer,8 + (i*8));
			}
			// The float motion values use 4-byte slots at 136, 140, 144 and 148.
			swap(dataStruct.Velocity, out _tmpData32);
			BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer, 136);

			swap(dataStruct.Acceleration, out _tmpData32);
			BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer, 140);

			swap(dataStruct.Deceleration, out _tmpData32);
			BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer, 144);

			swap(dataStruct.Jerk, out _tmpData32);
			BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer, 148);

			// Transition parameters use 4-byte slots at 152–215; element 2 lands at 152 + 8 = 160.
			for (int i = 0; i < 16; i++)
			{
				swap(dataStruct.TransitionParameter[i], out _tmpData32);
				BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer,152 + (i*4));
			}

			// The enums, cast to Int32, fill 216–227.
			BitConverter.GetBytes(swap((Int32) dataStruct.CoordSystem)).CopyTo(commandBuffer, 216);
			BitConverter.GetBytes(swap((Int32) dataStruct.TransitionMode)).CopyTo(commandBuffer, 220);
			BitConverter.GetBytes(swap((Int32) dataStruct.BufferMode)).CopyTo(commandBuffer, 224);

			// The flags sit at 228 and 229; bytes 230–231 and header bytes 2–3 remain zero.
			commandBuffer[228] = dataStruct.Superimposed;
			commandBuffer[229] = dataStruct.Execute;

			return commandBuffer;
		}

		#endregion

		#endregion
	}

	#endregion
}
