/*
 * Parses the reply to the cam table select request. DataIn rejects anything but a 16-byte reply
 * whose size word at offset 2 equals 8. It then reads, through swap, the memory handle at offset
 * 8, status at 12 and error ID at 14. The ref overload runs the same parse and copies error and
 * status to the caller only when it succeeds.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;

	public class CamTableSelectArgsOut : SwapOutParam
	{
		#region Fields
		private uint _memHandle;

		private UInt16 _status;
		private Int16 _error;

		private static int _sizeof = 0;
		#endregion

		#region Properties
		public uint MemHandle
		{
			get { return _memHandle; }
			protected set { _memHandle = value; }
		}
		public override UInt16 Status
		{
			get { return _status; }
			protected set { _status = value; }
		}
		public override Int16 ErrorID
		{
			get { return _error; }
			protected set { _error = value; }
		}


		public override int Sizeof
		{
			get
			{
				if (_sizeof == 0)
				{
					//4 + 2 + 2
					_sizeof = 8;
				}

				return _sizeof;
			}
		}
		#endregion

		#region Methods

		public override bool DataIn(Int32 length, byte[] data)
		{
			if (length < 8)
			{
				return false;
			}

			//Length check
			if ((swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != Sizeof + 8))
			{
				return false;
			}

			Int16 dataUsed = 8;

			// The handle is kept only on MemHandle; the ref overload does not return it.
			MemHandle = swap(BitConverter.ToUInt32(data, dataUsed));
			dataUsed += 4;
			Status = swap(BitConverter.ToUInt16(data, dataUsed));
			dataUsed += 2;
			ErrorID = swap(BitConverter.ToInt16(data, dataUsed));

			return true;
		}

		public override bool DataIn(Int32 length, byte[] data, ref Int16 error, ref UInt16 status)
		{
			if (!DataIn(length, data))
			{
				return false;
			}

			error = ErrorID;
			status = Status;

			return true;
		}
		#endregion
	}
}
