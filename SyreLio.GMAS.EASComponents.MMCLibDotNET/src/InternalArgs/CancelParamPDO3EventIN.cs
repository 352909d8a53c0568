/*
 * Builds a request with command ID 8282 for the referenced axis. The header has the command ID at
 * offset 0, the payload size at 4 and the axis reference at 6, followed by one dummy byte at
 * offset 8.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;
	using System.Text;
	using System.Runtime.InteropServices;

	internal class CancelParamPDO3EventIN : SwapInParam
	{
		#region Properties

		public override UInt16 CommandID
		{
			get
			{
				return 8282;
			}
		}

		public Int16 Length
		{
			get
			{
				// Marshal.SizeOf of the single-byte struct is 1, so Length is 9 and the payload
				// size written is 1.
				return (Int16)(Marshal.SizeOf(dataStruct) + 8);
			}
		}
		#endregion


		#region DataStruct
		struct CancelParamPDO3Event
		{
			public byte dummy;
		}

		CancelParamPDO3Event dataStruct;

		public byte dummy { get { return dataStruct.dummy; } set { dataStruct.dummy = value; } }

		#endregion


		#region Ctor
		
		public CancelParamPDO3EventIN()
		{
			dataStruct = new CancelParamPDO3Event();
		}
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

			ret[8] = dummy;

			return ret;
		}
	}
}
