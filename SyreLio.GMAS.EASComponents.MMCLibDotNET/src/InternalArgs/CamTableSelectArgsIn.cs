/*
 * Builds the request that selects a cam table by ID. The table values (gap, master start position,
 * coordinate system, mode and file path) live in a CamTableRef, and the matching properties read
 * and write through it. Start mode and the two absolute-position flags are stored here instead.
 * DataOut writes the CamTableRef fields and its path and spare buffers after an 8-byte header,
 * followed by the local values.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;

	public class CamTableSelectArgsIn : SwapInParam
	{
		#region Fields
		private CamTableRef _camTable;
		private UInt32 _startMode;
		private bool _isMasterPosAbsolute;
		private bool _isSlavePosAbsolute;
		private byte[] _spare;
		public const int MaxSpareLength = 32;

		private static Int16 _sizeof = 0;
		#endregion

		#region Properties

		/// <summary>
		/// The forwarding properties below need CamTable to be non-null; if it is set to null, they
		/// throw NullReferenceException.
		/// </summary>
		public CamTableRef CamTable
		{
			get { return _camTable; }
			set { _camTable = value; }
		}
		public double Gap
		{
			get { return _camTable.Gap; }
			set { _camTable.Gap = value; }
		}
		public double MasterStartPosition
		{
			get { return _camTable.MasterStartPosition; }
			set { _camTable.MasterStartPosition = value; }
		}
		public MC_COORD_SYSTEM_ENUM CoordSystem
		{
			get { return _camTable.CoordSystem; }
			set { _camTable.CoordSystem = value; }
		}
		public CAM_TABLE_MODE_ENUM TableMode
		{
			get { return _camTable.TableMode; }
			set { _camTable.TableMode = value; }
		}
		public String PathToTableFile
		{
			get { return _camTable.GetPathToTableFile(); }
			// The result of SetPathToTableFile is dropped. A null, empty or over-100-character
			// path therefore clears the path buffer without reporting an error.
			set { _camTable.SetPathToTableFile(value); }
		}
		public UInt32 StartMode
		{
			get { return _startMode; }
			set { _startMode = value; }
		}
		public bool IsMasterPosAbsolute
		{
			get { return _isMasterPosAbsolute; }
			set { _isMasterPosAbsolute = value; }
		}
		public bool IsSlavePosAbsolute
		{
			get { return _isSlavePosAbsolute; }
			set { _isSlavePosAbsolute = value; }
		}
		public byte[] Spare
		{
			get { return _spare; }
			set { _spare = value; }
		}
		public override UInt16 CommandID
		{
			get { return 4342; }
		}

		public Int16 Length
		{
			get {return (Int16)(8 + LengthWithoutHead);}
		}

		public Int16 LengthWithoutHead
		{
			get
			{
				// With 4-byte enum underlying types, CamTableRef.Lengs is 16 + 4 + 4 + 4 + 132 =
				// 160. The payload is then 160 + 4 + 1 + 1 + 34 = 200, and Length is 208.
				if (_sizeof == 0)
				{
					//CamTableRef + UInt32 + bool +bool + 34
					_sizeof = CamTableRef.Lengs;
					_sizeof += 4;
					_sizeof += 1;
					_sizeof += 1;
					_sizeof += 34;
				}

				return _sizeof;
			}
		} 
		#endregion

		#region Ctor
	
		public CamTableSelectArgsIn(int id, String tablePath, double gap, double masterStartPosition, MC_COORD_SYSTEM_ENUM coordSystem, CAM_TABLE_MODE_ENUM tableMode, UInt32 startMode, bool isMasterPosAbsolute, bool isSlavePosAbsolute)
			: this(id)
		{
			Gap = gap;
			MasterStartPosition = masterStartPosition;
			CoordSystem = coordSystem;
			TableMode = tableMode;
			PathToTableFile = tablePath;
			StartMode = startMode;
			IsMasterPosAbsolute = isMasterPosAbsolute;
			IsSlavePosAbsolute = isSlavePosAbsolute;
		}

		public CamTableSelectArgsIn(int id)
		{
			CamTable = new CamTableRef(id);
			Spare = new byte[MaxSpareLength];
		}

		#endregion

        public override byte[] DataOut()
		{
			UInt16 cmdID = swap(CommandID);
			Int16 subLength = swap(LengthWithoutHead);
			UInt32 startMode = swap(StartMode);

			double gap = swap(CamTable.Gap);
			double masterStartPosition = swap(CamTable.MasterStartPosition);
			UInt32 coordSys = swap((UInt32)CamTable.CoordSystem);
			Int32 camTableID = swap(CamTable.CamTableID);
			UInt32 tableMode = swap((UInt32)CamTable.TableMode);

			byte[] ret = new byte[Length];

			Int32 dataUsed = 0;
			BitConverter.GetBytes(cmdID).CopyTo(ret, dataUsed);
			dataUsed = 4;
			BitConverter.GetBytes(subLength).CopyTo(ret, dataUsed);
			dataUsed = 8;

			BitConverter.GetBytes(gap).CopyTo(ret, dataUsed);
			dataUsed += 8;
			BitConverter.GetBytes(masterStartPosition).CopyTo(ret, dataUsed);
			dataUsed += 8;
			BitConverter.GetBytes(coordSys).CopyTo(ret, dataUsed);
			dataUsed += 4;
			BitConverter.GetBytes(camTableID).CopyTo(ret, dataUsed);
			dataUsed += 4;
			BitConverter.GetBytes(tableMode).CopyTo(ret, dataUsed);
			dataUsed += 4;

			// Exactly 100 path bytes are copied, from offset 36 to 135, so PathToTableFile must
			// hold at least 100 bytes. The spare bytes follow from offset 136; with the 32-byte
			// array, start mode lands at 168 and the two flags at 172 and 173.
			for (int i = 0; i < 100; ++i)
			{
				ret[dataUsed] = CamTable.PathToTableFile[i];
				++dataUsed;
			}

			for (int i = 0; i < CamTable.Spare.Length; ++i)
			{
				ret[dataUsed] = CamTable.Spare[i];
				++dataUsed;
			}

			BitConverter.GetBytes(startMode).CopyTo(ret, dataUsed);
			dataUsed += 4;

			ret[dataUsed] = (IsMasterPosAbsolute ? (byte)1 : (byte)0);
			++dataUsed;
			ret[dataUsed] = (IsSlavePosAbsolute ? (byte)1 : (byte)0);
			++dataUsed;

			return ret;
		}
	}
}
