/*
 * Builds the 9-byte request with command ID 8490 for the referenced axis; its only payload byte is
 * the Enable flag.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;

	class ClearKinTransformArgsIN : SwapInParam
	{
		byte btEnable;

		public override UInt16 CommandID
		{
			get { return 8490; }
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
		
		public byte Enable
		{
			get { return btEnable; }
			set { btEnable = value; }
		}

		public ClearKinTransformArgsIN()
		{
			// Enable defaults to 1, so DataOut sends 1 at offset 8 unless a caller changes it
			// first.
			Enable = 1;
		}

		public override byte[] DataOut()
		{
			byte[] ret;

			UInt16 cmdID = swap(CommandID);

            Int16 subLength = swap(LengthWithoutHead);
			UInt16 axisRef = swap(AxisReference);

			ret = new byte[Length];
			BitConverter.GetBytes(cmdID).CopyTo(ret, 0);
			// Header bytes 2 and 3 are never written and stay zero.
			BitConverter.GetBytes(subLength).CopyTo(ret, 4);
			BitConverter.GetBytes(axisRef).CopyTo(ret, 6);

			ret[8] = Enable;
			
			return ret;
		}
	}
}
