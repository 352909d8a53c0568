/*
 * Builds a request with command ID 8283 for the referenced axis. It is an 8-byte header carrying
 * command ID, payload size and axis reference, followed by one dummy byte; header bytes 2 and 3
 * stay zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	internal class CancelParamPDO4EventIN : SwapInParam 
	{
		public override UInt16 CommandID
		{
			get
			{
				return 8283;
			}
		}

		public Int16 Length
		{
			get
			{
				return (Int16)(Marshal.SizeOf(dataStruct) + 8);
			}
		}

		#region DataStruct
		struct CancelParamPDO4Event
		{
			public byte dummy;

		}

		CancelParamPDO4Event dataStruct;

		public byte dummy { get { return dataStruct.dummy; } set { dataStruct.dummy = value; } }

		#endregion

		public override byte[] DataOut()
		{
			UInt16 cmdID = swap(CommandID);
			UInt16 subLength = swap((UInt16)(this.Length - 8));
			UInt16 axisRef = swap(AxisReference);
			
			byte[] ret = new byte[Length];
			BitConverter.GetBytes(cmdID).CopyTo(ret, 0);
			BitConverter.GetBytes(subLength).CopyTo(ret, 4);
			BitConverter.GetBytes(axisRef).CopyTo(ret, 6);
			// No constructor sets the struct, so dummy is 0 unless a caller sets it.
			ret[8] = dummy;

			return ret;
		}
	}
}
