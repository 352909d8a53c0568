/*
 * Builds the halt request frame for one axis: deceleration, jerk, buffer mode and an execute flag.
 * The properties keep their values in a private struct, and ToLog reports them for logging.
 * DataOut swaps each value through the base class and writes it at a fixed offset after the
 * command header.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;
	using System.Collections.Generic;
	using SyreLio.GMAS.EASComponents.MMCLibDotNET;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Summary description for HaltArgsIN.
	/// </summary>
	internal class	HaltArgsIN : SwapInParam
	{
		#region Members

		private struct HaltArgs
		{
			public float Deceleration;
			public float Jerk;
			public MC_BUFFERED_MODE_ENUM BufferMode;
			public byte Execute;
		}

		private	HaltArgs dataStruct;

		#endregion Members

		#region CTOR

		public HaltArgsIN()
			: base()
		{
			this.dataStruct	= new HaltArgs();
		}

		#endregion CTOR

		#region Overrides

		override public ushort CommandID { get { return 8229; } }
		
		/// <summary>
		/// Length follows the marshalled struct size; with a 4-byte enum, the 13 bytes of fields
		/// pad to 16.
		/// </summary>
		public short Length { get { return (short)(Marshal.SizeOf(this.dataStruct) + MMC.MMC_HEADER_LEN); } }

		override public byte[] DataOut()
		{
			ushort	commandID		= this.swap(CommandID);
			short	Length			= this.swap((short)(this.Length - MMC.MMC_HEADER_LEN));
			ushort	axisReference	= this.swap(this.AxisReference);
			uint	Deceleration;
			// Floats come back from the out overload of swap as uint values, whose four bytes are
			// then copied as they are.
			this.swap(this.Deceleration, out Deceleration);
			uint	Jerk;
			this.swap(this.Jerk, out Jerk);
			// The enum is cast to uint before swapping, so it always takes four bytes in the frame
			// whatever its declared type.
			uint	BufferMode		= this.swap((uint)this.BufferMode);

			byte[]	outData			= new byte[this.Length];

			BitConverter.GetBytes(commandID).CopyTo(outData, 0);
			BitConverter.GetBytes(Length).CopyTo(outData, 4);
			BitConverter.GetBytes(axisReference).CopyTo(outData, 6);
			// Offsets here are literal: the payload starts at byte 8 and Execute lands at 20, so
			// Length must give at least 21 bytes.
			BitConverter.GetBytes(Deceleration).CopyTo(outData, 8);
			BitConverter.GetBytes(Jerk).CopyTo(outData, 12);
			BitConverter.GetBytes(BufferMode).CopyTo(outData, 16);
			outData[20] = this.Execute;

			return outData;
		}

		/// <summary>
		/// Give the string of the command parameters.
		/// </summary>
		/// <returns>THe parameters as string.</returns>
		public override string ToLog()
		{
			string	logData = base.ToLog()
				+ " Parameters:"
				+ string.Format(" Deseleration={0};", this.Deceleration)
				+ string.Format(" Jerk={0};", this.Jerk)
				+ string.Format(" BufferMode={0};", this.BufferMode)
				+ string.Format(" Execute={0};", this.Execute)
			;

			return logData;
		}

		#endregion Overrides

		#region Read / Write

		public	float	Deceleration
		{
			get { return this.dataStruct.Deceleration; }
			set { this.dataStruct.Deceleration = value; }
		}

		public	float	Jerk
		{
			get { return this.dataStruct.Jerk; }
			set { this.dataStruct.Jerk = value; }
		}

		public	MC_BUFFERED_MODE_ENUM	BufferMode
		{
			get { return this.dataStruct.BufferMode; }
			set { this.dataStruct.BufferMode = value; }
		}

		public	byte	Execute
		{
			get { return this.dataStruct.Execute; }
			set { this.dataStruct.Execute = value; }
		}

		#endregion Read / Write
	}
}
