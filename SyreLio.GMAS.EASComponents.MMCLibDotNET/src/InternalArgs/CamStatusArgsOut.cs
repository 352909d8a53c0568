/*
 * Parses the reply to a cam status request. DataIn checks the reply size against Sizeof and
 * against the size word in the header. It then reads end of profile, current index, cycle, status,
 * error and table index through swap, and copies the remaining bytes into Spare. The second DataIn
 * overload runs the first and hands error and status back to the caller. Every value except Spare
 * has a protected setter, so outside code only sees what DataIn filled in.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;

	public class CamStatusArgsOut : SwapOutParam
	{
		#region Fields
		private uint _endOfProfile;
		private uint _currentIndex;
		private uint _cycle;
		private UInt16 _status;
		private Int16 _error;
		private uint _tableIndex;
		private byte[] _spare;
		private const int MaxSpareLength = 32;

		private static int _sizeof = 0;
		#endregion

		#region Properties
		public uint EndOfProfile
		{
			get { return _endOfProfile; }
			protected set { _endOfProfile = value; }
		}
		public uint CurrentIndex
		{
			get { return _currentIndex; }
			protected set { _currentIndex = value; }
		}
		public uint Cycle
		{
			get { return _cycle; }
			protected set { _cycle = value; }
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

		public uint TableIndex
		{
			get { return _tableIndex; }
			protected set { _tableIndex = value; }
		}

		public byte[] Spare
		{
			get { return _spare; }
			set { _spare = value; }
		}

		public override int Sizeof
		{
			get
			{
				if (_sizeof == 0)
				{
					// The payload size is fixed at 48 bytes and cached in a static field shared by
					// all instances, so a valid reply is 56 bytes including the header.
					_sizeof = 48;
				}

				return _sizeof;
			}
		}
		#endregion

		#region Ctor
		public CamStatusArgsOut()
		{
			Spare = new byte[MaxSpareLength];
		}

		#endregion

		#region Methods

		public override bool DataIn(Int32 length, byte[] data)
		{
			// Rejects anything shorter than the header. The length check then reads the payload
			// size as a 16-bit word at offset 2, so the only reply accepted is one of 56 bytes
			// whose size word says 48.
			if (length < 8)
			{
				return false;
			}

			//Length check
			if ((swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != Sizeof + 8))
			{
				return false;
			}

			// Body fields start after the 8-byte header; offsets run 8, 12, 16, 20, 22, 24, then
			// the spare block from 28 to the end of the reply.
			Int16 dataUsed = 8;

			EndOfProfile = swap(BitConverter.ToUInt32(data, dataUsed));
			dataUsed += 4;
			CurrentIndex = swap(BitConverter.ToUInt32(data, dataUsed));
			dataUsed += 4;
			Cycle = swap(BitConverter.ToUInt32(data, dataUsed));
			dataUsed += 4;
			Status = swap(BitConverter.ToUInt16(data, dataUsed));
			dataUsed += 2;
			ErrorID = swap(BitConverter.ToInt16(data, dataUsed));
			dataUsed += 2;
			TableIndex = swap(BitConverter.ToUInt32(data, dataUsed));
			dataUsed += 4;

			// The spare copy reads from offset 28 up to the 56 bytes the length check allows;
			// any remaining spare bytes stay zero.
			for (int i = 0; i < Spare.Length && dataUsed < length; ++i)
			{
				Spare[i] = data[dataUsed];
				++dataUsed;
			}

			return true;
		}

		public override bool DataIn(Int32 length, byte[] data, ref Int16 error, ref UInt16 status)
		{
			// If parsing fails, error and status keep whatever the caller passed in.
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
