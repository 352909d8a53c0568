/*
 * Builds the request that creates an empty cam table. The constructor stores buffer mode, point
 * limits, curve type, dimension and three byte flags. DataOut serializes them after an 8-byte
 * header whose first word is the command ID and whose word at offset 4 is the payload size. The
 * payload size is computed from the enum underlying types and cached in a static field.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Create a new cam table for subsequent filling.
	/// </summary>
	public class CamTableInitArgsIn : SwapInParam
	{
		#region Fields

		private MC_BUFFERED_MODE_ENUM _bufferMode;
		private UInt32 _maxNumberOfPoints;
		private UInt32 _underflowThreshold;
		private CURVE_TYPE_ENUM _curveType;
		private UInt16 _dimension;
		private byte _superimposed;
		private byte _isFixedGap;
		private byte _execute;
		private byte[] _spare;
		private const int MaxSpareLength = 35;

		private static Int16 _sizeof = 0;
		#endregion

		#region Properties

		public MC_BUFFERED_MODE_ENUM BufferMode
		{
			get { return _bufferMode; }
			set { _bufferMode = value; }
		}
		public uint MaxNumberOfPoints
		{
			get { return _maxNumberOfPoints; }
			set { _maxNumberOfPoints = value; }
		}
		public uint UnderflowThreshold
		{
			get { return _underflowThreshold; }
			set { _underflowThreshold = value; }
		}
		public CURVE_TYPE_ENUM CurveType
		{
			get { return _curveType; }
			set { _curveType = value; }
		}
		public UInt16 Dimension
		{
			get { return _dimension; }
			set { _dimension = value; }
		}
		public byte Superimposed
		{
			get { return _superimposed; }
			set { _superimposed = value; }
		}
		public byte IsFixedGap
		{
			get { return _isFixedGap; }
			set { _isFixedGap = value; }
		}
		public byte Execute
		{
			get { return _execute; }
			set { _execute = value; }
		}
		public byte[] Spare
		{
			get { return _spare; }
			set { _spare = value; }
		}


		public override UInt16 CommandID
		{
			get
			{
				return 4341;
			}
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
				// If both enums have 4-byte underlying types, this gives 4 + 4 + 4 + 4 + 2 + 3 +
				// 35 = 56, so Length is 64. The cache is static, so later calls reuse the stored
				// value instead of recomputing it.
				if (_sizeof == 0)
				{
					//BufferMode + CurveType
					_sizeof = (Int16)(Marshal.SizeOf(Enum.GetUnderlyingType(typeof(MC_BUFFERED_MODE_ENUM))) + Marshal.SizeOf(Enum.GetUnderlyingType(typeof(CURVE_TYPE_ENUM))));
					//uint32 + uint32
					_sizeof += 4 + 4;
					//uint16
					_sizeof += 2;
					//bool + bool + bool
					_sizeof += 3 + MaxSpareLength;
				}

				return _sizeof;
			}
		}

		#endregion

		#region Ctor

		public CamTableInitArgsIn(
			MC_BUFFERED_MODE_ENUM bufferMode,
			UInt32 maxNumberOfPoints,
			UInt32 underflowThreshold,
			CURVE_TYPE_ENUM curveType,
			UInt16 dimension,
			byte superimposed,
			byte isFixedGap,
			byte execute)
			: this()
		{
			BufferMode = bufferMode;
			MaxNumberOfPoints = maxNumberOfPoints;
			UnderflowThreshold = underflowThreshold;
			CurveType = curveType;
			Dimension = dimension;
			Superimposed = superimposed;
			IsFixedGap = isFixedGap;
			Execute = execute;
		}

		/// <summary>
		/// The parameterless constructor only allocates Spare; every other field keeps its default
		/// until it is set.
		/// </summary>
		public CamTableInitArgsIn()
		{
			Spare = new byte[MaxSpareLength];
		}

		#endregion

		public override byte[] DataOut()
		{
			UInt16 cmdID = swap(CommandID);
			Int16 subLength = swap(LengthWithoutHead);
			// Both enums are cast to UInt32 and written as 4 bytes each, whatever their underlying
			// type.
			UInt32 bufferMode = swap((UInt32)BufferMode);
			UInt32 maxNumberOfPoints = swap(MaxNumberOfPoints);
			UInt32 underflowThreshold  = swap(UnderflowThreshold);
			UInt32 curveType = swap((UInt32)CurveType);
			UInt16 dimension = swap(Dimension);

			byte[] ret = new byte[Length];

			// Header bytes 2, 3, 6 and 7 are never written and stay zero.
			Int32 dataUsed = 0;
			BitConverter.GetBytes(cmdID).CopyTo(ret, dataUsed);
			dataUsed = 4;
			BitConverter.GetBytes(subLength).CopyTo(ret, dataUsed);
			dataUsed = 8;
			BitConverter.GetBytes(bufferMode).CopyTo(ret, dataUsed);
			dataUsed += 4;
			BitConverter.GetBytes(maxNumberOfPoints).CopyTo(ret, dataUsed);
			dataUsed += 4;
			BitConverter.GetBytes(underflowThreshold).CopyTo(ret, dataUsed);
			dataUsed += 4;
			BitConverter.GetBytes(curveType).CopyTo(ret, dataUsed);
			dataUsed += 4;
			BitConverter.GetBytes(dimension).CopyTo(ret, dataUsed);
			dataUsed += 2;

			// The three flags occupy offsets 26, 27 and 28. Everything from offset 29 to the end
			// of the 64-byte buffer stays zero.
			ret[dataUsed] = Superimposed;
			++dataUsed;
			ret[dataUsed] = IsFixedGap;
			++dataUsed;
			ret[dataUsed] = Execute;

			return ret;
		}
	}
}
