/*
 * Builds the 232-byte command frame for MC_MoveLinearAbsolute: sixteen double positions, four
 * float motion values, sixteen float transition parameters, three enums and two flag bytes. The
 * properties read and write the private dataStruct, and the constructor allocates its arrays.
 * DataOut writes the 8-byte header and then each field at a fixed offset, passing each numeric
 * value through the base class swap first.
 */
#region Using Directives

using System;

using DataOut = System.Byte;

using Types = System.Int16;

#endregion

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	#region Class: MoveLinerarAbsoluteArgsIN

	internal class MoveLinerarAbsoluteArgsIN : SwapInParam
	{
		#region Structs

		private struct MoveLinerarAbsoluteArgs
		{
			#region Variables

			public double[] Position;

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
		/// Holds the values between the setters and DataOut; the array properties share their
		/// references with callers.
		/// </summary>
		private MoveLinerarAbsoluteArgs dataStruct;

		/// <summary>
		/// Frame size cached in a static field shared by all instances; zero means not yet
		/// computed.
		/// </summary>
		private static Types length;

		#endregion

		#region Propertied

		public override UInt16 CommandID
		{
			get { return (UInt16) EcatCmd.MC_MoveLinearAbsolute; }
		}

		public short Length
		{
			get
			{
				if (length != 0)
				{
					return length;
				}
				// Worked total: 8 + 128 + 16 (sizeof(short)×8, the same bytes as four floats) + 64
				// (sixteen 4-byte floats) + 12 + 2 + 2 = 232.
				length = 8; // header
				length += 8 * 16; //double[16]
				length += sizeof (Types) * 8; //float*4;
				length += 16*sizeof (Int32);
				length += 3* sizeof (Int32); // Coordsystem, TransitionMode,BufferMode
				length += 2; // Sueprimposed, Execute;
				length += 2;

				return length;
			}
		}

		public double[] Position
		{
			get { return dataStruct.Position; }

			set { dataStruct.Position = value; }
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
		/// Gives both arrays the 16 elements that DataOut indexes, all starting at zero. A shorter
		/// or null array set later through a property makes DataOut throw.
		/// </summary>
		public MoveLinerarAbsoluteArgsIN()
		{
			dataStruct = new MoveLinerarAbsoluteArgs();

			dataStruct.Position = new double[16];
			dataStruct.Position.Initialize();

			dataStruct.TransitionParameter = new float[16];
			dataStruct.TransitionParameter.Initialize();
		}

		#endregion

		#region Functions

		#region Public

		public override DataOut[] DataOut()
		{
			UInt16 _commandID = swap(CommandID);

			// The header length excludes the header: 232 - 8 = 224.
			Types _length = swap((Types) (Length - 8));

			UInt16 _axisReference = swap(AxisReference);

			DataOut[] commandBuffer = new DataOut[Length];

			BitConverter.GetBytes(_commandID).CopyTo(commandBuffer, 0);
			BitConverter.GetBytes(_length).CopyTo(commandBuffer, 4);
			BitConverter.GetBytes(_axisReference).CopyTo(commandBuffer, 6);

			ulong _tmpData64;
               uint _tmpData32;
			
			// Positions fill 8–135 at eight bytes each.
			for (int i = 0; i < 16; i++)
			{
			    swap(dataStruct.Position[i], out _tmpData64);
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

			// Transition parameters take 4 bytes each over 152–215; element 15 lands at 212.
			for (int i = 0; i < 16; i++)
			{
				swap(dataStruct.TransitionParameter[i], out _tmpData32);
				BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer,152 + (i*4));
			}

			// The enums go out as 4-byte ints at 216, 220 and 224.
			BitConverter.GetBytes(swap((Int32) dataStruct.CoordSystem)).CopyTo(commandBuffer, 216);
			BitConverter.GetBytes(swap((Int32) dataStruct.TransitionMode)).CopyTo(commandBuffer, 220);
			BitConverter.GetBytes(swap((Int32) dataStruct.BufferMode)).CopyTo(commandBuffer, 224);

			// The flags take 228 and 229; bytes 230–231 and header bytes 2–3 keep their zero
			// value.
			commandBuffer[228] = dataStruct.Superimposed;
			commandBuffer[229] = dataStruct.Execute;

			return commandBuffer;
		}

		#endregion

		#endregion
	}

	#endregion
}
