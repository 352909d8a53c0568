/*
 * Shared request body for the cam table add and set commands, which differ only in the CommandID
 * their subclasses return. The constructor copies the caller's points into a fixed 164-entry
 * table. DataOut writes an 8-byte header, then the whole table, then start index, point count and
 * memory handle, each passed through swap.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;

	public abstract class CamTableAddSetArgsIn : SwapInParam
	{
		#region Fields

		private const int MaxTableSize = 164;

		private double[] _table;
		private uint _startIndex;
		private uint _numberOfPoints;
		private uint _memHandle;
		private byte[] _spare;
		private const int MaxSpareLength = 36;

		/// <summary>
		/// This field is static, so both subclasses share the cached 1360-byte payload size.
		/// </summary>
		private static Int16 _sizeof = 0;

		#endregion

		#region Properties

		public double[] Table
		{
			get { return _table; }
			set { _table = value; }
		}

		public uint StartIndex
		{
			get { return _startIndex; }
			set { _startIndex = value; }
		}

		public uint NumberOfPoints
		{
			get { return _numberOfPoints; }
			set { _numberOfPoints = value; }
		}

		public UInt32 MemHandle
		{
			get { return _memHandle; }
			protected set { _memHandle = value; }
		}

		public byte[] Spare
		{
			get { return _spare; }
			set { _spare = value; }
		}

		public Int16 Length
		{
			get
			{
				return (Int16)(8 + LengthWithoutHead);
			}
		}

		public Int16 LengthWithoutHead
		{
			get
			{
				if (_sizeof == 0)
				{
					//164 * 8 + 4 + 4 + 4 + MaxSpareLength
					_sizeof = 1360;
				}

				return _sizeof;
			}
		}

		#endregion

		#region Ctor

		protected CamTableAddSetArgsIn(UInt32 memHandle, double[] camTable, uint startIndex, uint numberOfPoints)
			: this()
		{
			MemHandle = memHandle;

			StartIndex = startIndex;
			NumberOfPoints = numberOfPoints;
			SetTable(camTable);
		}

		protected CamTableAddSetArgsIn()
		{
			Spare = new byte[MaxSpareLength];
			Table = new double[MaxTableSize];
		}

		#endregion

		#region Methods

		public void SetTable(double[] camTable)
		{
			// A null array, or one longer than 164 entries, is ignored and the table keeps its
			// previous contents. A shorter array overwrites only the first entries: for example,
			// 10 points fill entries 0 to 9 and leave 10 to 163 as they were.
			if ((camTable != null) && (camTable.Length <= MaxTableSize))
			{
				Array.Copy(camTable, 0, Table, 0, camTable.Length);
			}
		}

		public override byte[] DataOut()
		{
			UInt16 cmdID = swap(CommandID);
			Int16 subLength = swap(LengthWithoutHead);
			UInt32 startIndex = swap(StartIndex);
			UInt32 numOfPts = swap(NumberOfPoints);
			UInt32 memHandle = swap(MemHandle);

			byte[] ret = new byte[Length];

			Int32 dataUsed = 0;
			BitConverter.GetBytes(cmdID).CopyTo(ret, dataUsed);
			dataUsed = 4;
			BitConverter.GetBytes(subLength).CopyTo(ret, dataUsed);
			dataUsed = 8;

			// All 164 entries are written whatever NumberOfPoints says, filling offsets 8 to 1319.
			// Start index lands at 1320, point count at 1324 and memory handle at 1328; the last
			// 36 bytes stay zero.
			for (int i = 0; i < MaxTableSize; ++i)
			{
				BitConverter.GetBytes(swap(Table[i])).CopyTo(ret, dataUsed);
				dataUsed += 8;
			}

			BitConverter.GetBytes(startIndex).CopyTo(ret, dataUsed);
			dataUsed += 4;
			BitConverter.GetBytes(numOfPts).CopyTo(ret, dataUsed);
			dataUsed += 4;
			BitConverter.GetBytes(memHandle).CopyTo(ret, dataUsed);


			return ret;
		}
		#endregion
	}
}
