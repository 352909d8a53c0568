using System;
using System.Runtime.InteropServices;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	/// <summary>
	/// Summary description for IECCtrlArgsOUT.
	/// </summary>
	internal  class IECCtrlArgsOUT : SwapOutParam
	{
		#region members

		private MMC_IECISRUNNING_ENUM	eIsIECRunning;
		private ushort					usStatus;
		private short					usErrorID;
		private static int				ClassSize;

		#endregion members

		#region Properties
		public MMC_IECISRUNNING_ENUM IsIECRunning
		{
			get { return eIsIECRunning; } 
		}
		#endregion Properties

		#region Overrides

		public override ushort Status
		{
			get
			{
				return usStatus;
			}
			protected set
			{
				usStatus = value;
			}
		}

		public override short ErrorID
		{
			get
			{
				return usErrorID;
			}
			protected set
			{
				usErrorID = value;
			}
		}

		/// <summary>
		/// The reply payload is 4 + 2 + 2 = 8 bytes. The sum is cached in a static field shared by
		/// all instances and computed on first use.
		/// </summary>
		public override int Sizeof
		{
			get
			{
				if (ClassSize == 0)
				{
					ClassSize += Marshal.SizeOf(typeof(uint) /*ulIsIECRunning*/);
					ClassSize += Marshal.SizeOf(typeof(ushort) /*msStatus*/);
					ClassSize += Marshal.SizeOf(typeof(short) /*iErrorID*/);
				}
				return ClassSize;
			}
		}

		/// <summary>
		/// Convert unparse data into class field.
		/// </summary>
		/// <param name="length">The number of data bytes read in the mailbox.</param>
		/// <param name="data">The data, in byte unparse format.</param>
		/// <returns>Success / failure.</returns>
		public override bool DataIn(int length, byte[] data)
		{
			// Replies shorter than a header are rejected before any field is read.
			if (length < MMC.MMC_HEADER_LEN) {
				return false;
			}
			ushort	commandID		= this.swap(BitConverter.ToUInt16(data, 2));
			if (commandID != Sizeof) {
				return false;
			}
			// The received length must be exactly header + 8; any other size is refused.
			if (length != (Sizeof+MMC.MMC_HEADER_LEN)) {
				return false;
			}

			int		offset				= MMC.MMC_HEADER_LEN;

			uint	ulIsIECRunning	= this.swap(BitConverter.ToUInt32(data, offset));
				offset += (int)(Marshal.SizeOf(typeof(uint) /*ulIsIECRunning*/));
			// Any nonzero value maps to running, and only zero maps to not running.
			eIsIECRunning = (ulIsIECRunning == 0) ? MMC_IECISRUNNING_ENUM.eMMC_IEC_NOT_RUNNING : MMC_IECISRUNNING_ENUM.eMMC_IEC_RUNNING;
			usStatus =			this.swap(BitConverter.ToUInt16(data, offset));
				offset += (int)(Marshal.SizeOf(typeof(ushort) /*msStatus*/));
			usErrorID =			this.swap(BitConverter.ToInt16(data, offset));
			
			return true;
		}

		/// <summary>
		/// Convert unparse data into class field when requiring an error.
		/// </summary>
		/// <param name="length">The number of data bytes read in the mailbox.</param>
		/// <param name="data">The data, in byte unparse format.</param>
		/// <param name="error">The error ID if the axis is in error.</param>
		/// <param name="status">The status.</param>
		/// <returns>Success / failure.</returns>
		public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
		{
			// The ref outputs are assigned only when parsing succeeds. On failure the caller's
			// values are left untouched.
			if (DataIn(length, data) == false) {
				return false;
			}
			error = usErrorID;
			status = usStatus;
			return true;
		}

		#endregion Overrides
	}
}
