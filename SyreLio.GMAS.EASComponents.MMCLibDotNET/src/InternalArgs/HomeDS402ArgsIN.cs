/*
 * Builds a homing request frame carrying position, acceleration, velocity, distance and torque
 * limits, buffer mode, a numeric homing method, a time limit and the execute flag. A private
 * struct holds the values behind the properties and sets Length through its marshalled size.
 * DataOut swaps the values through the base class and writes them one after another. It uses a
 * running offset that starts at the header length.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using SyreLio.GMAS.EASComponents.MMCLibDotNET;

	/// <summary>
	/// Summary description for HomeDS402ArgsIN.
	/// </summary>
	internal class HomeDS402ArgsIN : SwapInParam
	{
		#region Members

		private struct HomeDS402Args
		{
			public double					Position;
			public float					Acceleration;
			public float					Velocity;
			public float					DistanceLimit;
			public float					TorqueLimit;
			public MC_BUFFERED_MODE_ENUM	BufferMode;
			public int						HomingMethod;
			public uint						TimeLimit;
			public byte						Execute;
		}

		private	HomeDS402Args dataStruct;

		#endregion Members

		#region CTOR

		public HomeDS402ArgsIN()
			: base()
		{
			this.dataStruct	=		new HomeDS402Args();
		}

		#endregion CTOR

		#region Overrides

		override public ushort CommandID { get { return 8309; } }
		
		/// <summary>
		/// Fields total 8+16+4+4+4+1 = 37 bytes; alignment to the double rounds the struct to 40,
		/// so three zero bytes follow Execute.
		/// </summary>
		public short Length { get { return (short)(Marshal.SizeOf(this.dataStruct) + MMC.MMC_HEADER_LEN); } }

		override public byte[] DataOut()
		{
			ushort	commandID		= this.swap(CommandID);
			short	Length			= this.swap((short)(this.Length - MMC.MMC_HEADER_LEN));
			ushort	axisReference	= this.swap(this.AxisReference);
			ulong	Position;
			this.swap(this.Position, out Position);
			uint	Acceleration;
			this.swap(this.Acceleration, out Acceleration);
			uint	Velocity;
			this.swap(this.Velocity, out Velocity);
			uint	DistanceLimit;
			this.swap(this.DistanceLimit, out DistanceLimit);
			uint	TorqueLimit;
			this.swap(this.TorqueLimit, out TorqueLimit);
			uint	BufferMode		= this.swap((uint)this.BufferMode);
			// HomingMethod is signed, so it uses the int overload of swap, unlike the enum cast to
			// uint just above.
			int		HomingMethod	= this.swap(this.HomingMethod);
			uint	TimeLimit		= this.swap(this.TimeLimit);

			// The array is zeroed on creation, so header bytes 2-3 and the padding after Execute
			// are sent as zero.
			byte[]	outData			= new byte[this.Length];

			BitConverter.GetBytes(commandID).CopyTo(outData, 0);
			BitConverter.GetBytes(Length).CopyTo(outData, 4);
			BitConverter.GetBytes(axisReference).CopyTo(outData, 6);
			// Offsets advance by each field's width, keeping the struct's order: Position at
			// header+0, the four floats from header+8 to header+20, BufferMode at header+24,
			// HomingMethod at header+28, TimeLimit at header+32 and Execute at header+36.
			int offset = MMC.MMC_HEADER_LEN;
			BitConverter.GetBytes(Position).CopyTo(outData, offset);
				offset+=8;
			BitConverter.GetBytes(Acceleration).CopyTo(outData, offset);
				offset+=4;
			BitConverter.GetBytes(Velocity).CopyTo(outData, offset);
				offset+=4;
			BitConverter.GetBytes(DistanceLimit).CopyTo(outData, offset);
				offset+=4;
			BitConverter.GetBytes(TorqueLimit).CopyTo(outData, offset);
				offset+=4;
			BitConverter.GetBytes(BufferMode).CopyTo(outData, offset);
				offset+=4;
			BitConverter.GetBytes(HomingMethod).CopyTo(outData, offset);
				offset+=4;
			BitConverter.GetBytes(TimeLimit).CopyTo(outData, offset);
				offset+=4;
			// Execute is a single byte and needs no swap.
			outData[offset] = this.Execute;

			return outData;
		}

		#endregion Overrides

		#region Read / Write

		public	double	Position
		{
			get { return this.dataStruct.Position; }
			set { this.dataStruct.Position = value; }
		}

		public	float	Acceleration
		{
			get { return this.dataStruct.Acceleration; }
			set { this.dataStruct.Acceleration = value; }
		}

		public	float	Velocity
		{
			get { return this.dataStruct.Velocity; }
			set { this.dataStruct.Velocity = value; }
		}

		public	float	DistanceLimit
		{
			get { return this.dataStruct.DistanceLimit; }
			set { this.dataStruct.DistanceLimit = value; }
		}

		public	float	TorqueLimit
		{
			get { return this.dataStruct.TorqueLimit; }
			set { this.dataStruct.TorqueLimit = value; }
		}

		public	MC_BUFFERED_MODE_ENUM	BufferMode
		{
			get { return this.dataStruct.BufferMode; }
			set { this.dataStruct.BufferMode = value; }
		}

		public	int	HomingMethod
		{
			get { return this.dataStruct.HomingMethod; }
			set { this.dataStruct.HomingMethod = value; }
		}

		public	uint	TimeLimit
		{
			get { return this.dataStruct.TimeLimit; }
			set { this.dataStruct.TimeLimit = value; }
		}

		public	byte	Execute
		{
			get { return this.dataStruct.Execute; }
			set { this.dataStruct.Execute = value; }
		}

		#endregion Read / Write
	}
}
