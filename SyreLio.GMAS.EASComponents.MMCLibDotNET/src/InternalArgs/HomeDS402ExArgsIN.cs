/*
 * Builds an extended homing request frame. It adds a detection velocity limit, separate high and
 * low velocities, a detection time limit and 32 spare bytes to the homing parameters. The values
 * sit in plain fields behind properties rather than in a marshalled struct, so Length is a fixed
 * 96. DataOut writes every field at a running offset after the command header, swapping each
 * multi-byte value through the base class.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;
	using System.Collections.Generic;
	using SyreLio.GMAS.EASComponents.MMCLibDotNET;

	/// <summary>
	/// Summary description for HomeDS402ExArgsIN.
	/// </summary>
	internal class HomeDS402ExArgsIN : SwapInParam
	{
		#region Members

		private double						dbPosition;
		private double						dbDetectionVelocityLimit;
		private float						fAcceleration;
		private float						fVelocityH;
		private float						fVelocityL;
		private float						fDistanceLimit;
		private float						fTorqueLimit;
		private MC_BUFFERED_MODE_ENUM		eBufferMode;
		private int							iHomingMethod;
		private uint						uiTimeLimit;
		private uint						uiDetectionTimeLimit;
		private byte						ucExecute;
		/// <summary>
		/// The constructor allocates this at 32 bytes, and the Spare setter copies into it rather
		/// than replacing it.
		/// </summary>
		private	byte[]						ucSpare;

		#endregion Members

		#region Read / Write

		public double Position
		{
			get { return this.dbPosition; }
			set { this.dbPosition = value; }
		}
		public double DetectionVelocityLimit
		{
			get { return this.dbDetectionVelocityLimit; }
			set { this.dbDetectionVelocityLimit = value; }
		}
		public float Acceleration
		{
			get { return this.fAcceleration; }
			set { this.fAcceleration = value; }
		}
		public float VelocityHigh
		{
			get { return this.fVelocityH; }
			set { this.fVelocityH = value; }
		}
		public float VelocityLow
		{
			get { return this.fVelocityL; }
			set { this.fVelocityL = value; }
		}
		public float DistanceLimit
		{
			get { return this.fDistanceLimit; }
			set { this.fDistanceLimit = value; }
		}
		public float TorqueLimit
		{
			get { return this.fTorqueLimit; }
			set { this.fTorqueLimit = value; }
		}
		public MC_BUFFERED_MODE_ENUM BufferedMode
		{
			get { return this.eBufferMode; }
			set { this.eBufferMode = value; }
		}
		public int HomingMethod
		{
			get { return this.iHomingMethod; }
			set { this.iHomingMethod = value; }
		}
		public uint TimeLimit
		{
			get { return this.uiTimeLimit; }
			set { this.uiTimeLimit = value; }
		}
		public uint DetectionTimeLimit
		{
			get { return this.uiDetectionTimeLimit; }
			set { this.uiDetectionTimeLimit = value; }
		}
		public byte Execute
		{
			get { return this.ucExecute;}
			set { this.ucExecute = value;}
		}
			/// <summary>
			/// The getter hands out the live array, so changes a caller makes to it reach the next
			/// DataOut. The setter copies at most the first 32 bytes; a shorter array overwrites
			/// only the leading bytes and leaves the rest as they were, and null is ignored.
			/// </summary>
			public byte[] Spare
			{
				get { return this.ucSpare;}
				set {
					if ( value != null ) {
						int count = (value.Length >= 32) ? 32 : value.Length;
						for ( int i =0  ; i < count ; i ++ ) {
							this.ucSpare[i] = value[i];
						}
					}
				}
			}


		#endregion Read / Write

		#region Overrides

		public override ushort CommandID
		{
			get { return 8436; }
		}

		/// <summary>
		/// Fixed rather than computed: the fields take 8+8+20+4+4+4+4+1+32 = 85 payload bytes, so
		/// header plus payload must fit within 96, and any bytes left over stay zero.
		/// </summary>
		public short Length
		{
			get { return 96; }
		}

		#endregion Overrides

		#region CTOR

		/// <summary>
		/// Constructor - Create a default command.
		/// </summary>
		public HomeDS402ExArgsIN():base()
		{
			this.ucSpare				= new byte[32];
		}

		#endregion CTOR

		#region Methods

		public override byte[] DataOut()
		{
			ushort	commandID			= this.swap(CommandID);
			// The length field holds only the payload part, which is 96 minus the header.
			short	inLength			= this.swap((short)(this.Length - MMC.MMC_HEADER_LEN));
			ushort	axisReference		= this.swap(this.AxisReference);
			byte[]	outData				= new byte[this.Length];

			// write DWord..
			BitConverter.GetBytes(commandID).CopyTo(outData,0);
			BitConverter.GetBytes(inLength).CopyTo(outData,4);
			BitConverter.GetBytes(axisReference).CopyTo(outData,6);
			int		offset				= MMC.MMC_HEADER_LEN;

			//dbPosition
			BitConverter.GetBytes(this.swap(dbPosition)).CopyTo(outData, offset );
			offset+=8;
			// dbDetectionVelocityLimit
			BitConverter.GetBytes(this.swap(dbDetectionVelocityLimit)).CopyTo(outData, offset );
			offset+=8;
			//fAcceleration
			BitConverter.GetBytes(this.swap(fAcceleration)).CopyTo(outData, offset );
			offset+=4;
			//fVelocityH
			BitConverter.GetBytes(this.swap(fVelocityH)).CopyTo(outData, offset );
			offset+=4;
			//fVelocityL
			BitConverter.GetBytes(this.swap(fVelocityL)).CopyTo(outData, offset );
			offset+=4;
			//fDistanceLimit
			BitConverter.GetBytes(this.swap(fDistanceLimit)).CopyTo(outData, offset );
			offset+=4;
			//fTorqueLimit
			BitConverter.GetBytes(this.swap(fTorqueLimit)).CopyTo(outData, offset );
			offset+=4;
			//eBufferMode
			int mode = (int)(eBufferMode);
			BitConverter.GetBytes(this.swap(mode)).CopyTo(outData, offset );
			offset+=4;
			//iHomingMethod
			BitConverter.GetBytes(this.swap(iHomingMethod)).CopyTo(outData, offset );
			offset+=4;
			//uiTimeLimit
			BitConverter.GetBytes(this.swap(uiTimeLimit)).CopyTo(outData, offset );
			offset+=4;
			//uiDetectionTimeLimit
			BitConverter.GetBytes(this.swap(uiDetectionTimeLimit)).CopyTo(outData, offset );
			offset+=4;
			//ucExecute
			outData[offset]=ucExecute;
			offset ++;
			//ucSpare
			for (int i = 0; i < this.ucSpare.Length ; i++ ) {
				outData[i+offset] = this.ucSpare[i];
			}
			
			return outData;
		}

		#endregion Methods
	}
}
