/*
 * Builds the 312-byte command frame for MC_MoveLinearRelativeEx, where the distances, the four
 * motion values and the transition parameters are all 8-byte doubles. The properties read and
 * write the private dataStruct, and the constructor allocates the two 16-element arrays. DataOut
 * writes the 8-byte header and then each field at a fixed offset, passing every numeric value
 * through the base class swap before BitConverter writes it.
 */
#region Using Directives

using System;

using DataOut = System.Byte;

using Types = System.Int16;

#endregion

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	#region Class: MoveLinearRelativeExArgsIN

	internal class MoveLinearRelativeExArgsIN : SwapInParam
	{
		#region Structs

		private struct MoveLinearRelativeExArgs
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
		/// Values collected from the property setters. Array properties hand out the stored
		/// references, so later edits to those arrays still affect DataOut.
		/// </summary>
		private MoveLinearRelativeExArgs dataStruct;

		/// <summary>
		/// Static cache of the frame size, shared by all instances of this class.
		/// </summary>
		private static Types length;

		#endregion

		#region Propertied

        public override UInt16 CommandID
        {
            get { return (UInt16)EcatCmd.MC_MoveLinearRelativeEx; }
        }

        public short Length
        {
            get
            {
                // A positive value means an earlier call has already computed the size.
                if (length > 0)
                {
                    return length;
                }
				// Worked total: 8 + 128 + 32 + 128 + 12 + 2 + 2 = 312.
				length = 8;                         // Header
                length += 8 * 16;                   // Distance[16] 128
                length += 4 * sizeof(double);       // Velocity, Acceleration, Deceleration, Jerk
                length += 16 * sizeof(double);       // TransitionParameter[16]; 128
                length += 3 * sizeof(Int32);        // Coordsystem, TransitionMode, BufferMode;
                length += 2;                        // Sueprimposed, Execute;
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
        /// Allocates the 16-element arrays that DataOut reads by index, all starting at zero. A
        /// shorter or null array set later through a property makes DataOut throw.
        /// </summary>
        public MoveLinearRelativeExArgsIN()
		{

			dataStruct = new MoveLinearRelativeExArgs();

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

			// The header length field holds 312 - 8 = 304, the payload after the header.
			Types _length = swap((Types) (Length - 8));

			UInt16 _axisReference = swap(AxisReference);

			DataOut[] commandBuffer = new DataOut[Length];

			BitConverter.GetBytes(_commandID).CopyTo(commandBuffer, 0);
			BitConverter.GetBytes(_length).CopyTo(commandBuffer, 4);
			BitConverter.GetBytes(_axisReference).CopyTo(commandBuffer, 6);

			ulong _tmpData64;

			// Distances take 8-byte slots at 8–135.
			for (int i = 0; i < 16; i++)
			{
				swap( dataStruct.Distance[i], out _tmpData64);
				BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer,8 + (i*8));
			}

			// Each double motion value gets 8 bytes, at 136, 144, 152 and 160.
			swap(dataStruct.Velocity, out _tmpData64);
			BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer, 136);

			swap(dataStruct.Acceleration, out _tmpData64);
			BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer, 144);

			swap(dataStruct.Deceleration, out _tmpData64);
			BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer, 152);

			swap(dataStruct.Jerk, out _tmpData64);
			BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer, 160);

			// Transition parameters fill 168–295 at eight bytes each; element 15 lands at 168 +
			// 120 = 288.
			for (int i = 0; i < 16; i++)
			{
				swap(dataStruct.TransitionParameter[i], out _tmpData64);
				BitConverter.GetBytes(_tmpData64).CopyTo(commandBuffer,168 + (i*8));
			}
			// The enums, cast to Int32, fill 296–307.
			BitConverter.GetBytes(swap((Int32) dataStruct.CoordSystem)).CopyTo(commandBuffer, 296);
			BitConverter.GetBytes(swap((Int32) dataStruct.TransitionMode)).CopyTo(commandBuffer, 300);
			BitConverter.GetBytes(swap((Int32) dataStruct.BufferMode)).CopyTo(commandBuffer, 304);

			// The flags sit at 308 and 309; bytes 310–311 and header bytes 2–3 remain zero.
			commandBuffer[308] = dataStruct.Superimposed;
			commandBuffer[309] = dataStruct.Execute;

			return commandBuffer;
		}

		#endregion

		#endregion
	}

	#endregion
}
