using System;
using System.Collections.Generic;
using System.Text;


namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	#region ReadDownloadVersionStatus
	/// <summary>
	/// The following command enquires the Group for the Download Version status.
	/// </summary> 

	internal class ReadDownloadVersionStatusIN : SwapInParam
	{
		#region Inherited Class Member

		/// <summary>
		/// Command 0x1076: header plus one byte that is always 0.
		/// </summary>
		public override ushort CommandID { get { return 0x1076; } }
		public short Length { get { return 9; } }

		#endregion
		public byte dummy { get { return 0; } }

		public override byte[] DataOut()
		{
			ushort usCommandID = swap(CommandID);
			short usLength = swap((short)(Length - 8));

			byte[] retVal = new byte[Length];

			BitConverter.GetBytes(usCommandID).CopyTo(retVal, 0);
			BitConverter.GetBytes(usLength).CopyTo(retVal, 4);
			// The axis reference is swapped like the other header fields.
			BitConverter.GetBytes(swap(AxisReference)).CopyTo(retVal, 6);

			// The payload byte carries no value; it only fills the one-byte length the header
			// declares.
			retVal[8] = dummy;

			return retVal;
		}
	}
	#endregion

}
