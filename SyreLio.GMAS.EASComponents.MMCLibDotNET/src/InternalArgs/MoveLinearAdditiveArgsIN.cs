/*
 * Builds the 232-byte command frame for MC_MoveLinearAdditive, where the distances are doubles but
 * the four motion values and the transition parameters are 4-byte floats. The properties read and
 * write the private dataStruct, and the constructor allocates its two 16-element arrays. DataOut
 * writes the 8-byte header and then each field at a fixed offset. Every numeric value passes
 * through the base class swap first.
 */
#region Using Directives

using System;

using DataOut = System.Byte;

using Types = System.Int16;

#endregion

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	#region Class: MoveLinearAdditiveArgsIN

	internal class MoveLinearAdditiveArgsIN : SwapInParam
	{
		#region Structs

		private struct MoveLinearAdditiveArgs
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
		/// Frame size cached in a static field, so all instances of this class share it; zero means
		/// it has not been computed yet.
		/// </summary>
		private static Types length;

		private MoveLinearAdditiveArgs dataStruct;

		#endregion

		#region Propertied

		public override UInt16 CommandID
		{
			get { return (UInt16) EcatCmd.MC_MoveLinearAdditive; }
		}

		public short Length
		{
			get
			{
				// The computed value never changes, so every call after the first returns the
				// cached value.
				if (length != 0)
				{
					return length;
				}

				// Worked total: 8 + 128 + 16 (sizeof(short)×8, the same bytes as four floats) + 64
				// (sixteen 4-byte floats) + 12 + 2 + 2 = 232. DataOut leaves the final 2 bytes
				// unwritten, so they stay zero.
				length = 8; // header
				length += 8 * 16; //double[16]
				length += (sizeof (Types) * 8); //float*4;
				length += 16*sizeof (Int32); //float[16];
				length += 3* sizeof (Int32); // Coordsystem, TransitionMode, BufferMode;
				length += 2; // Sueprimposed, Execute;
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
		/// Both arrays get exactly the 16 elements that DataOut reads by index. Setting a shorter
		/// or null array through a property makes DataOut throw.
		/// </summary>
		public MoveLinearAdditiveArgsIN()
		{
			dataStruct = new MoveLinearAdditiveArgs();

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

			// The header length excludes the 8-byte header: 232 - 8 = 224.
			Types _length = swap((Types) (Length - 8));

			UInt16 _axisReference = swap(AxisReference);

			DataOut[] commandBuffer = new DataOut[Length];

			BitConverter.GetBytes(_commandID).CopyTo(commandBuffer, 0);
			BitConverter.GetBytes(_length).CopyTo(commandBuffer, 4);
			BitConverter.GetBytes(_axisReference).CopyTo(commandBuffer, 6);

			ulong _tmpData64;
			UInt32 _tmpData32;

			// Distances use 8-byte slots from 8 to 135; element 15 lands at 8 + 120 = 128.
			for (int i = 0; i < 16; i++)
			{
				swap(dataStruct.Distance[i], out _tmpData64);
				BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer,8 + (i*8));
			}

			// Velocity, Acceleration, Deceleration and Jerk are floats, so each takes a 4-byte
			// slot: 136, 140, 144 and 148.
			swap(dataStruct.Velocity, out _tmpData32);
			BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer, 136);

			swap(dataStruct.Acceleration, out _tmpData32);
			BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer, 140);

			swap(dataStruct.Deceleration, out _tmpData32);
			BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer, 144);

			swap(dataStruct.Jerk, out _tmpData32);
			BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer, 148);

			// Transition parameters take 4 bytes each, covering 152–215; element 15 lands at 152 +
			// 60 = 212.
			for (int i = 0; i < 16; i++)
			{
				swap(dataStruct.TransitionParameter[i], out _tmpData32);
				BitConverter.GetBytes(_tmpData32).CopyTo(commandBuffer,152 + (i*4));
			}

			// The enums go out as 4-byte ints at 216, 220 and 224.
			BitConverter.GetBytes(swap((Int32) dataStruct.CoordSystem)).CopyTo(commandBuffer, 216);
			BitConverter.GetBytes(swap((Int32) dataStruct.TransitionMode)).CopyTo(commandBuffer, 220);
			BitConverter.GetBytes(swap((Int32) dataStruct.BufferMode)).CopyTo(commandBuffer, 224);

			// The flags occupy 228 and 229; bytes 230–231 and header bytes 2–3 keep their zero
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
