/*
 * Builds the 9-byte request with command ID 8300 that sends a single motion mode byte for the
 * referenced axis.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;

    class ChangeMotionModeArgsIN : SwapInParam
    {
        public override UInt16 CommandID
        {
            get { return 8300; }
        }

        public Int16 Length
        {
            // The struct holds one byte, so Length is 9 and the payload size is 1.
            get { return (Int16)(8 + System.Runtime.InteropServices.Marshal.SizeOf(this.dataStruct)); }
        }

        struct ChangeMotionModeArgs
		{
			public byte MotionMode;

		}
        ChangeMotionModeArgs dataStruct;

        public byte MotionMode
        {
            get { return dataStruct.MotionMode; }
            set { dataStruct.MotionMode = value; }
        }

        #region Ctor
		public ChangeMotionModeArgsIN()
        {
            dataStruct = new ChangeMotionModeArgs();
        }
		#endregion

        public override byte[] DataOut()
        {
            byte[] ret;

            UInt16 cmdID = swap(CommandID);

            UInt16 subLength = swap((UInt16)(this.Length - 8));
            UInt16 axisRef = swap(AxisReference);

            ret = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(ret, 0);
            // The command ID is written a second time at offset 2, so both of the first two header
            // words carry it.
            BitConverter.GetBytes(cmdID).CopyTo(ret, 2);
            BitConverter.GetBytes(subLength).CopyTo(ret, 4);
            BitConverter.GetBytes(axisRef).CopyTo(ret, 6);
            ret[8] = MotionMode;

            return ret;
        }
    }
}
