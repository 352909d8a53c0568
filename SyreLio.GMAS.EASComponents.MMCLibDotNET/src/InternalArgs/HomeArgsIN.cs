/*
 * Builds the homing request frame for one axis: target position, motion limits, homing mode,
 * buffer mode, direction, switch mode, a time limit and the execute flag. The properties read and
 * write a private struct whose marshalled size decides Length. DataOut swaps each value through
 * the base class and writes it at a literal offset. Writing begins at byte 8, after the command
 * ID, payload length and axis reference.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;
	using SyreLio.GMAS.EASComponents.MMCLibDotNET;

	/// <summary>
	/// Summary description for HomeArgsIN.
	/// </summary>
	internal class	HomeArgsIN : SwapInParam
	{
		#region Members

		/// <summary>
		/// 8 + 4 floats (16) + 4 enums (16) + 4 + 1 = 45 bytes, padded by Marshal.SizeOf to 48.
		/// Length is header + 48, and Execute at byte 52 falls inside that.
		/// </summary>
		private struct HomeArgs
		{
			public double					Position;
			public float					Acceleration;
			public float					Velocity;
			public float					DistanceLimit;
			public float					TorqueLimit;
			public MMC_HOME_MODE_ENUM		HomingMode;
			public MC_BUFFERED_MODE_ENUM	BufferMode;
			public MC_HOME_DIRECTION_ENUM	Direction;
			public MC_SWITCH_MODE_ENUM		SwitchMode;
			public uint						TimeLimit;
			public byte						Execute;
		}

		private	HomeArgs dataStruct;

		#endregion Members

		#region CTOR

		public HomeArgsIN()
			: base()
		{
			this.dataStruct	=		new HomeArgs();
		}

		#endregion CTOR

		#region Overrides

		override public ushort CommandID { get { return 8225; } }
		
		/// <summary>
		/// Adding a field to HomeArgs changes Length automatically, but the literal offsets in
		/// DataOut do not move with it and must be changed by hand.
		/// </summary>
		public short Length { get { return (short)(Marshal.SizeOf(this.dataStruct) + MMC.MMC_HEADER_LEN); } }


		override public byte[] DataOut()
		{
			ushort	commandID		= this.swap(CommandID);
			// The header's length field carries only the payload size, so the header length is
			// subtracted back out.
			short	Length			= this.swap((short)(this.Length - MMC.MMC_HEADER_LEN));
			ushort	axisReference	= this.swap(this.AxisReference);
			ulong	Position;
			// The double comes back from the out overload of swap as a ulong, giving the 8 bytes
			// written at offset 8.
			this.swap(this.Position, out Position);
			uint	Acceleration;
			this.swap(this.Acceleration, out Acceleration);
			uint	Velocity;
			this.swap(this.Velocity, out Velocity);
			uint	DistanceLimit;
			this.swap(this.DistanceLimit, out DistanceLimit);
			uint	TorqueLimit;
			this.swap(this.TorqueLimit, out TorqueLimit);
			// Each enum is cast to uint before swapping, so it takes exactly four bytes in the
			// frame whatever its declared underlying type.
			uint	HomingMode		= this.swap((uint)this.HomingMode);
			uint	BufferMode		= this.swap((uint)this.BufferMode);
			uint	Direction		= this.swap((uint)this.Direction);
			uint	SwitchMode		= this.swap((uint)this.SwitchMode);
			uint	TimeLimit		= this.swap(this.TimeLimit);

			// A new array starts zeroed, so header bytes 2-3 and any padding after Execute go out
			// as zero.
			byte[]	outData			= new byte[this.Length];

			BitConverter.GetBytes(commandID).CopyTo(outData, 0);
			BitConverter.GetBytes(Length).CopyTo(outData, 4);
			BitConverter.GetBytes(axisReference).CopyTo(outData, 6);
			// Layout after the header: Position at 8-15, the four floats at 16, 20, 24 and 28, the
			// four enums at 32, 36, 40 and 44, TimeLimit at 48 and Execute at 52.
			BitConverter.GetBytes(Position).CopyTo(outData, 8);
			BitConverter.GetBytes(Acceleration).CopyTo(outData, 16);
			BitConverter.GetBytes(Velocity).CopyTo(outData, 20);
			BitConverter.GetBytes(DistanceLimit).CopyTo(outData, 24);
			BitConverter.GetBytes(TorqueLimit).CopyTo(outData, 28);
			BitConverter.GetBytes(HomingMode).CopyTo(outData, 32);
			BitConverter.GetBytes(BufferMode).CopyTo(outData, 36);
			BitConverter.GetBytes(Direction).CopyTo(outData, 40);
			BitConverter.GetBytes(SwitchMode).CopyTo(outData, 44);
			BitConverter.GetBytes(TimeLimit).CopyTo(outData, 48);
			outData[52] = this.Execute;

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

		public	MMC_HOME_MODE_ENUM	HomingMode
		{
			get { return this.dataStruct.HomingMode; }
			set { this.dataStruct.HomingMode = value; }
		}

		public	MC_BUFFERED_MODE_ENUM	BufferMode
		{
			get { return this.dataStruct.BufferMode; }
			set { this.dataStruct.BufferMode = value; }
		}

		public	MC_HOME_DIRECTION_ENUM	Direction
		{
			get { return this.dataStruct.Direction; }
			set { this.dataStruct.Direction = value; }
		}

		public	MC_SWITCH_MODE_ENUM	SwitchMode
		{
			get { return this.dataStruct.SwitchMode; }
			set { this.dataStruct.SwitchMode = value; }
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
