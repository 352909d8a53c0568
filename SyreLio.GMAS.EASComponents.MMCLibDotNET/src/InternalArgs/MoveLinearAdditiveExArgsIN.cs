/*
 * Builds the 312-byte command frame for MC_MoveLinearAdditiveEx, where every numeric value,
 * including the motion values and transition parameters, is an 8-byte double. The properties read
 * and write the private dataStruct, and the constructor allocates its two 16-element arrays.
 * DataOut writes the 8-byte header and then each field at a fixed offset, passing each value
 * through the base class swap.
 */
#region Using Directives

using System;

using DataOut = System.Byte;

using Types = System.Int16;

#endregion

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	#region Class: MoveLinearAdditiveExArgsIN

	internal class MoveLinearAdditiveExArgsIN : SwapInParam
	{
		#region Structs

		private struct MoveLinearAdditiveExArgs
		{
			#region Variables

			public double[] Distance;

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

			#endregion
		}

		#endregion

		#region Variables

		/// <summary>
		/// Frame size cached in a static field shared by all instances of this class; zero means it
		/// has not been computed yet.
		/// </summary>
		private static Types length;

		private MoveLinearAdditiveExArgs dataStruct;

		#endregion

		#region Propertied

		public override UInt16 CommandID
		{
			get { return (UInt16) EcatCmd.MC_MoveLinearAdditiveEx; }
		}

		public short Length
		{
			get
			{
				if (length != 0)
				{
					return length;
				}
				// Worked total: 8 header + 128 distances + 32 for four doubles + 128 for sixteen
				// double transition parameters + 12 for three enums + 2 flag bytes + 2 = 312.
				length = 8; // header
				length += 8 * 16; //double[16]
				length += 4 * sizeof (double); //double*4;
				length += 16*sizeof (double); //double[16];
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

		public double Velocity
		{
			get { return dataStruct.Velocity; }

			set { dataStruct.Velocity = value; }
		}

		public double Acceleration
		{
			get { return dataStruct.Acceleration; }

			set { dataStruct.Acceleration = value; }
		}

		public double Deceleration
		{
			get { return dataStruct.Deceleration; }

			set { dataStruct.Deceleration = value; }
		}

		public double Jerk
		{
			get { return dataStruct.Jerk; }

			set { dataStruct.Jerk = value; }
		}

		public double[] TransitionParameter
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
		/// Both arrays get exactly the 16 elements that DataOut indexes, starting at zero. A
		/// shorter or null array set later through a property makes DataOut throw.
		/// </summary>
		public MoveLinearAdditiveExArgsIN()
		{
			dataStruct = new MoveLinearAdditiveExArgs();

			dataStruct.Distance = new double[16];
			dataStruct.Distance.Initialize();

			dataStruct.TransitionParameter = new double[16];
			dataStruct.TransitionParameter.Initialize();
		}

		#endregion

		#region Functions

		#region Public

		public override DataOut[] DataOut()
		{
			UInt16 _commandID = swap(CommandID);

			// The header length counts only the payload: 312 - 8 = 304.
			Types _length = swap((Types) (Length - 8));

			UInt16 _axisReference = swap(AxisReference);

			DataOut[] commandBuffer = new DataOut[Length];

			BitConverter.GetBytes(_commandID).CopyTo(commandBuffer, 0);
			BitConverter.GetBytes(_length).CopyTo(commandBuffer, 4);
			BitConverter.GetBytes(_axisReference).CopyTo(commandBuffer, 6);

			ulong _tmpData64;

			// Distances fill 8–135 at eight bytes each.
			for (int i = 0; i < 16; i++)
			{
				swap(dataStruct.Distance[i], out _tmpData64);
				BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer,8 + (i*8));
			}

			// Each motion value is a double in its own 8-byte slot, at 136, 144, 152 and 160.
			swap(dataStruct.Velocity, out _tmpData64);
			BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer, 136);

			swap(dataStruct.Acceleration, out _tmpData64);
			BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer, 144);

			swap(dataStruct.Deceleration, out _tmpData64);
			BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer, 152);

			swap(dataStruct.Jerk, out _tmpData64);
			BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer, 160);

			// Transition parameters fill 168–295; element 1, for example, lands at 168 + 8 = 176.
			for (int i = 0; i < 16; i++)
			{
				swap(dataStruct.TransitionParameter[i], out _tmpData64);
				BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer,168 + (i*8));
			}

			// The three enums are written as 4-byte ints covering 296–307.
			BitConverter.GetBytes(swap((Int32) dataStruct.CoordSystem)).CopyTo(commandBuffer, 296);
			BitConverter.GetBytes(swap((Int32) dataStruct.TransitionMode)).CopyTo(commandBuffer, 300);
			BitConverter.GetBytes(swap((Int32) dataStruct.BufferMode)).CopyTo(commandBuffer, 304);

			// The flags occupy 308 and 309; bytes 310–311 and header bytes 2–3 stay zero from
			// allocation.
			commandBuffer[308] = dataStruct.Superimposed;
			commandBuffer[309] = dataStruct.Execute;

			return commandBuffer;
		}

		#endregion

		#endregion
	}

	#endregion
}
