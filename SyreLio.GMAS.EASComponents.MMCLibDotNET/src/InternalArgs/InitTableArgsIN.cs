/*
 * Builds the request frame that starts a motion table. It carries 16 transition parameters,
 * transition mode, buffer mode, table type, coordinate system, point count, underflow threshold, a
 * referenced axis, the dimension and five one-byte flags. The properties set plain fields, and the
 * constructor allocates the parameter array. DataOut writes everything after the command ID and
 * payload length at a running offset from byte 8, swapping each multi-byte value through the base
 * class.
 */
using System;
using System.Runtime.InteropServices;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	/// <summary>
	/// This class prepares data for sending to NC motion table command g_BaseCMD_InitiateTable_ID=4310
	/// </summary>
	internal class InitTableArgsIN : SwapInParam
	{
		#region Members

		/// <summary>
		/// The constructor allocates 16 entries. The setter replaces the reference without checking
		/// its length, and DataOut writes as many floats as the array holds.
		/// </summary>
		float							[]  fTransitionParameter;	//fTransitionParameter[16]

		NC_TRANSITION_MODE_ENUM			eTransitionMode;
		MC_BUFFERED_MODE_ENUM			eBufferMode;
		NC_MOTION_TABLE_TYPE_ENUM		eTableType;
		MC_COORD_SYSTEM_ENUM			eCoordSystem;
		
		uint							ulMaxNumberOfPoints;
		uint							ulUnderflowThreshold;

		/// <summary>
		/// The axis reference travels in the payload rather than in the header's axis-reference
		/// slot, which this class leaves zero.
		/// </summary>
		ushort							usAxisRef;					
		ushort							usDimension;	

		byte							ucIsDynamicMode;	
		byte							ucIsPosAbsolute;		
		byte							ucIsCyclic;
		byte							ucSuperImposed;
		byte							ucExecute;

		#endregion Members

		#region Public Properties

		public float[] TransitiomParameter
		{
			set
			{
				this.fTransitionParameter = value;
			}
			get
			{
				return this.fTransitionParameter;
			}
		}

		public NC_TRANSITION_MODE_ENUM TransitionMode
		{
			set
			{
				this.eTransitionMode = value;
			}
			get 
			{
				return this.eTransitionMode;
			}
		}

		public MC_BUFFERED_MODE_ENUM BufferMode
		{
			set
			{
				this.eBufferMode = value;
			}
			get
			{
				return this.eBufferMode;
			}
		}

		public NC_MOTION_TABLE_TYPE_ENUM TableType
		{
			set
			{
				this.eTableType = value;
			}
			get
			{
				return this.eTableType;
			}
		}

		public MC_COORD_SYSTEM_ENUM CoordSystem
		{
			set
			{
				this.eCoordSystem = value;
			}
			get
			{
				return this.eCoordSystem;
			}
		}

		public uint MaxNumberOfPoints
		{
			set
			{
				this.ulMaxNumberOfPoints = value;
			}
			get
			{
				return this.ulMaxNumberOfPoints;
			}
		}

		public uint UnderflowThreshold
		{
			set
			{
				this.ulUnderflowThreshold = value;
			}
			get
			{
				return this.ulUnderflowThreshold;
			}
		}

		/// <summary>
		/// Add this initiate to be part of group.
		/// </summary>
		public ushort ReferencedAxis
		{
			set
			{
				this.usAxisRef = value;
			}
			get
			{
				return this.usAxisRef;
			}
		}

		public ushort Dimension
		{
			set
			{
				this.usDimension = value;
			}
			get
			{
				return this.usDimension;
			}
		}

		public byte IsDynamicMode
		{
			set
			{
				this.ucIsDynamicMode = value;
			}
			get
			{
				return this.ucIsDynamicMode;
			}
		}

		public byte IsPosAbsolute
		{
			set
			{
				this.ucIsPosAbsolute = value;
			}
			get
			{
				return this.ucIsPosAbsolute;
			}
		}

		public byte IsCyclic
		{
			set
			{
				ucIsCyclic = value;
			}
			get
			{
				return ucIsCyclic;
			}
		}

		public byte SuperImposed
		{
			set
			{
				this.ucSuperImposed = value;
			}
			get
			{
				return this.ucSuperImposed;
			}
		}

		public byte Execute
		{
			set
			{
				this.ucExecute = value;
			}
			get
			{
				return this.ucExecute;
			}
		}

		#endregion Public Properties

		#region Overrides

		public override ushort CommandID
		{
			get	{ return 4310;	}
		}

		/// <summary>
		/// Fixed: 64 bytes of floats + 16 of enums + 8 of uints + 4 of ushorts + 5 flag bytes = 97
		/// payload bytes from offset 8. They end at byte 104, so the last three bytes of the
		/// 108-byte frame stay zero.
		/// </summary>
		public short Length
		{
			get	{ return (108);	}
		}

		#endregion Overrides

		#region CTOR

		public InitTableArgsIN() : base()										
		{
			this.TransitiomParameter = new float[16];
		}

		#endregion CTOR

		#region Methods

		public override byte[] DataOut()
		{
			// Step #1, swap all
			ushort		commandID			= this.swap(CommandID);
			short		Length				= this.swap((short)(this.Length - MMC.MMC_HEADER_LEN));
			byte[]		outData				= new byte[this.Length];
			
			// Step #2, write all
			BitConverter.GetBytes(commandID).CopyTo(outData, 0);
			BitConverter.GetBytes(Length).CopyTo(outData, 4);
			int offset=8;
			// Every later offset depends on this loop: with the default 16 floats it ends at 72.
			// With 17 entries, every following field shifts by 4, the final flag byte lands at
			// index 108 and that write throws. A null array throws here.
			for(int i=0; i < (TransitiomParameter.Length); i++)
			{
				BitConverter.GetBytes(this.swap(TransitiomParameter[i])).CopyTo(outData, offset);
				offset += (int)Marshal.SizeOf(typeof(float));
			}
			uint tmpUL;
			// 1
			tmpUL = (uint)(this.TransitionMode);
			BitConverter.GetBytes(this.swap(tmpUL)).CopyTo(outData, offset);
			offset += (int)Marshal.SizeOf(typeof(uint));
			// 2
			tmpUL = (uint)(this.BufferMode);
			BitConverter.GetBytes(this.swap(tmpUL)).CopyTo(outData, offset);
			offset += (int)Marshal.SizeOf(typeof(uint));
			// 3
			tmpUL = (uint)(this.eTableType);
			BitConverter.GetBytes(this.swap(tmpUL)).CopyTo(outData, offset);
			offset += (int)Marshal.SizeOf(typeof(uint));
			// 4
			tmpUL = (uint)(this.CoordSystem);
			BitConverter.GetBytes(this.swap(tmpUL)).CopyTo(outData, offset);
			offset += (int)Marshal.SizeOf(typeof(uint));
			// 5
			BitConverter.GetBytes(this.swap(this.ulMaxNumberOfPoints)).CopyTo(outData, offset);
			offset += (int)Marshal.SizeOf(typeof(uint));
			// 6
			BitConverter.GetBytes(this.swap(this.ulUnderflowThreshold)).CopyTo(outData, offset);
			offset += (int)Marshal.SizeOf(typeof(uint));
			// 7
			BitConverter.GetBytes(this.swap(this.usAxisRef)).CopyTo(outData, offset);
			offset += (int)Marshal.SizeOf(typeof(ushort));
			// 8
			BitConverter.GetBytes(this.swap(this.usDimension)).CopyTo(outData, offset);
			offset += (int)Marshal.SizeOf(typeof(ushort));
			// 9
			outData[offset] = this.ucIsDynamicMode;
			offset += (int)Marshal.SizeOf(typeof(byte));
			outData[offset] = this.ucIsPosAbsolute;
			offset += (int)Marshal.SizeOf(typeof(byte));
			outData[offset] = this.ucIsCyclic;
			offset += (int)Marshal.SizeOf(typeof(byte));
			outData[offset] = this.SuperImposed;
			offset += (int)Marshal.SizeOf(typeof(byte));
			outData[offset] = this.Execute;

			return	outData;
		}

		#endregion Methods

	}
}
