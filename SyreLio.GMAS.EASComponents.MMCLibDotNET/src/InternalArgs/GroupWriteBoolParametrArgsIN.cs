/*
 * Builds the request frame for writing an integer value to one parameter, chosen by number and
 * array index, with an enable flag. The four properties all store into one private struct. DataOut
 * reads them back, runs each through the base class's swap and lays them into a byte array sized
 * by Length. The payload follows a header of command ID, payload length and axis reference.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;
	using System.Collections.Generic;
	using SyreLio.GMAS.EASComponents.MMCLibDotNET;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Summary description for GroupWriteBoolParametrArgsIN.
	/// </summary>
	public class GroupWriteBoolParametrArgsIN : SwapInParam
	{
		private struct GroupWriteBoolParametrArgs
		{
			public int	  Value;
			public uint	  ParameterNumber;
			public int	  ParameterArrIndex;
			public byte	  Enable;
		}

		private GroupWriteBoolParametrArgs dataStruct;

		override public ushort	CommandID { get { return 8342; } }
		/// <summary>
		/// Marshal.SizeOf counts padding: 4+4+4+1 = 13 bytes of fields round up to 16, so the frame
		/// is header plus 16 and the last three bytes stay zero.
		/// </summary>
		public			short	Length    { get { return (short)(Marshal.SizeOf(this.dataStruct) + MMC.MMC_HEADER_LEN); } }

		public int Value
		{
			set { this.dataStruct.Value = value; }
			get { return this.dataStruct.Value; }
		}
		public uint	ParameterNumber
		{
			set { this.dataStruct.ParameterNumber = value; }
			get { return this.dataStruct.ParameterNumber; }
		}
		public int ParameterArrIndex
		{
			set { this.dataStruct.ParameterArrIndex = value; }
			get { return this.dataStruct.ParameterArrIndex; }
		}
		public byte Enable
		{
			set { this.dataStruct.Enable = value; }
			get { return this.dataStruct.Enable; }
		}

		public GroupWriteBoolParametrArgsIN()
		{
			this.dataStruct = new GroupWriteBoolParametrArgs();
		}

		override public byte[] DataOut()
		{
			ushort	commandID				= this.swap(CommandID);
			short	Length					= this.swap((short)(this.Length - MMC.MMC_HEADER_LEN));
			ushort	axisReference			= this.swap(this.AxisReference);
			int		Value					= this.swap(this.Value);
			uint	ParameterNumber			= this.swap(this.ParameterNumber);
			int		ParameterArrIndex		= this.swap(this.ParameterArrIndex);

			// A new array starts zeroed, so header bytes 2-3, which are never written, go out as
			// zero along with the padding after Enable.
			byte[]	outData					= new byte[this.Length];

			BitConverter.GetBytes(commandID).CopyTo(outData, 0);
			BitConverter.GetBytes(Length).CopyTo(outData, 4);
			BitConverter.GetBytes(axisReference).CopyTo(outData, 6);
			int offset = MMC.MMC_HEADER_LEN;
			BitConverter.GetBytes(Value).CopyTo(outData, offset);
				offset+=4;
			BitConverter.GetBytes(ParameterNumber).CopyTo(outData, offset);
				offset+=4;
			BitConverter.GetBytes(ParameterArrIndex).CopyTo(outData, offset);
				offset+=4;
			outData[offset] = this.Enable;

			return outData;
		}
	}
}
