/*
 * Builds the request frame that carries an IEC control option and a 50-byte runtime switch buffer.
 * The option is stored as an enum and written as a swapped uint at byte 8, and the switches are
 * copied raw right after it. No axis reference is written, so header bytes 6-7 stay zero.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	/// <summary>
	/// Summary description for IECCtrlArgsIN.
	/// </summary>
	internal class IECCtrlArgsIN : SwapInParam
	{
		#region members

		private MMC_IECCTRL_ENUM		eIECCtrlOption;
		private byte[]					szIECRuntimeSwitches;	// szIECRuntimeSwitches[50]

		#endregion members

		#region Properties

		public MMC_IECCTRL_ENUM IECCtrlOption
		{
			get
			{
				return eIECCtrlOption;
			}
			set
			{
				eIECCtrlOption = value;
			}
		}

		public byte[] IECRuntimeSwitches
		{
			get
			{
				return szIECRuntimeSwitches;
			}
			// Null clears all 50 bytes, and a shorter array fills only the leading bytes. A longer
			// array makes CopyTo throw, and the catch turns that into an MMCException carrying the
			// library's runtime-switches size error code.
			set
			{
				try
				{
					if (value == null)
					{
						for (int nIndex = 0; nIndex < szIECRuntimeSwitches.Length; nIndex++)
						{
							szIECRuntimeSwitches[nIndex] = (byte)0;
						}
					}
					else
					{
						value.CopyTo(szIECRuntimeSwitches, 0);
					}
				}
				catch (Exception e)
				{
					MMCException.Throw(0, e.Message,
									   4121,
									   IPAddress.None, "Not Defined",
									   0, 
									   LibraryErrors.MMC_USER_ARGUMENT_ERR_IECRuntimeSwitches_PROP_ERRSIZE);
				}

			}
		}

		#endregion Properties

		#region Overrides

		public override ushort CommandID
		{
			get { return 4301; }
		}
		
		public short Length
		{
			get { return (64); }
		}

		#endregion Overrides

		#region CTOR

		public IECCtrlArgsIN()
			:base()
		{
			szIECRuntimeSwitches = new byte[50];
		}

		#endregion CTOR

		#region Methods

		/// <summary>
		/// Prepare the data in order to send it in the mailbox.
		/// </summary>
		/// <returns>The input data complete packet to send.</returns>
		public override byte[] DataOut()
		{
			ushort	commandID				= this.swap(CommandID);
			short	LengthOut				= this.swap((short)(this.Length - MMC.MMC_HEADER_LEN));
			byte[]	outData					= new byte[this.Length];

			BitConverter.GetBytes(commandID).CopyTo(outData, 0);
			BitConverter.GetBytes(LengthOut).CopyTo(outData, 4);
			int offset						= 8;
			uint	eIECCtrlOptionU			= (uint)eIECCtrlOption;
			BitConverter.GetBytes(this.swap(eIECCtrlOptionU)).CopyTo(outData, offset);
				offset += (Marshal.SizeOf(typeof(uint)));

			// The switches end at byte 62 of the 64-byte frame (8 + 4 + 50), which leaves two
			// trailing zero bytes.
			szIECRuntimeSwitches.CopyTo(outData, offset);

			return outData;
		}

		#endregion Methods
	}
}
