/*
 * Builds the 12-byte request with command ID 16479 that sends a 32-bit event mask, passed through
 * swap, at offset 8. No axis reference is written.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
	using System;

	class ClearEventMaskArgsIn : SwapInParam
	{
		int _eventMask;

		#region Properties
		public Int32 EventMask
		{
			get { return _eventMask; }
			set { _eventMask = value; }
		}

		static Int16 _sizeof = 0;

		public override UInt16 CommandID
		{
			get { return 16479; }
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
				// Cached in a static field; the payload is only the 4-byte mask.
				if (_sizeof == 0)
				{
					//4 
					_sizeof = 4;
				}

				return _sizeof;
			}
		} 
		#endregion

		#region ctor
		public ClearEventMaskArgsIn(int mask)
		{
			this.EventMask = mask;
		}
		#endregion

		public override byte[] DataOut()
		{
			UInt16 cmdID = swap(CommandID);
			Int16 subLength = swap(LengthWithoutHead);

			Int32 eventMask = swap(EventMask);

			byte[] ret = new byte[Length];
			Int32 dataUsed = 0;

			BitConverter.GetBytes(cmdID).CopyTo(ret, dataUsed);
			dataUsed = 4;
			BitConverter.GetBytes(subLength).CopyTo(ret, dataUsed);
			dataUsed = 8;
			BitConverter.GetBytes(eventMask).CopyTo(ret, dataUsed);


			return ret;
		}

		/// <summary>
		/// Appends the mask to the base log text; for example, a mask of 5 appends " Parameters:
		/// EventMask=5;".
		/// </summary>
		public override string ToLog()
		{
			return base.ToLog() + " Parameters:" + string.Format(" EventMask={0};", EventMask);
		}
	}
}
