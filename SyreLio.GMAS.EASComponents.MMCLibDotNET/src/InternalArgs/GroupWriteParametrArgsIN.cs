/*
 * Builds the request frame for writing a double-precision value to one parameter, chosen by number
 * and array index, with an enable flag. The properties store into a private struct whose
 * marshalled size sets the frame length. DataOut swaps each field through the base class and
 * copies it after the command header.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Summary description for GroupWriteParametrArgsIN.
	/// </summary>
	public class GroupWriteParametrArgsIN : SwapInParam
	{
		private struct GroupWriteParametrArgs
		{
			public double Value;
			public uint	  ParameterNumber;
			public int	  ParameterArrIndex;
			public byte	  Enable;
		}

		private GroupWriteParametrArgs dataStruct;

		override public ushort	CommandID { get { return 8341; } }
		/// <summary>
		/// With an 8-byte double first, the struct aligns to 8: 8+4+4+1 = 17 bytes of fields become
		/// 24, so seven zero bytes trail the Enable byte.
		/// </summary>
		public			short	Length    { get { return (short)(Marshal.SizeOf(this.dataStruct) + MMC.MMC_HEADER_LEN); } }

		public double Value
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

		public GroupWriteParametrArgsIN()
		{
			this.dataStruct = new GroupWriteParametrArgs();
		}

		override public byte[] DataOut()
		{
			ushort	commandID				= this.swap(CommandID);
			short	Length					= this.swap((short)(this.Length - MMC.MMC_HEADER_LEN));
			ushort	axisReference			= this.swap(this.AxisReference);
			// The double comes back from the out overload of swap as a ulong, so its 8 bytes are
			// copied as an integer bit pattern; the offset then advances by 8, not 4.
			ulong	Value;
			this.swap(this.Value, out Value);
			uint	ParameterNumber			= this.swap(this.ParameterNumber);
			int		ParameterArrIndex		= this.swap(this.ParameterArrIndex);

			byte[]	outData					= new byte[this.Length];

			BitConverter.GetBytes(commandID).CopyTo(outData, 0);
			BitConverter.GetBytes(Length).CopyTo(outData, 4);
			BitConverter.GetBytes(axisReference).CopyTo(outData, 6);
			int offset = MMC.MMC_HEADER_LEN;
			BitConverter.GetBytes(Value).CopyTo(outData, offset);
				offset+=8;
			BitConverter.GetBytes(ParameterNumber).CopyTo(outData, offset);
				offset+=4;
			BitConverter.GetBytes(ParameterArrIndex).CopyTo(outData, offset);
				offset+=4;
			outData[offset] = this.Enable;

			return outData;
		}
	}
}
