/*
 * Builds the 9-byte request with command ID 16477, which carries one dummy byte and no axis
 * reference.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;

	class CloseChannelArgsIN : SwapInParam
	{
		#region Properties

		public byte Dummy { get; set; }

		public override UInt16 CommandID
		{
			get
			{
				return 16477;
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
				return 1;
			}
		} 
		#endregion
		#region Ctor
		public CloseChannelArgsIN()
		{
			Dummy = 0;
		} 
		#endregion

        public override byte[] DataOut()
		{
			UInt16 cmdID = swap(CommandID);
			Int16 subLength = swap(LengthWithoutHead);

			byte[] ret = new byte[Length];
			Int32 dataUsed = 0;
			
			BitConverter.GetBytes(cmdID).CopyTo(ret, dataUsed);
			// Header bytes 2, 3, 6 and 7 are left zero. The payload is the single Dummy byte at
			// offset 8, which the constructor sets to 0.
			dataUsed = 4;
			BitConverter.GetBytes(subLength).CopyTo(ret, dataUsed);
			dataUsed = 8;
			ret[dataUsed] = Dummy;
			
            return ret; 
		}
	}
}
