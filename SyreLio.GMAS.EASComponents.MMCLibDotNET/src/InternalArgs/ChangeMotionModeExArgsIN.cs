/*
 * Builds the extended change-motion-mode request, command ID 8434, as a fixed 40-byte message. It
 * holds an 8-byte header, the initial mode value, the execution mode, the motion mode and a
 * 19-byte spare block; the numeric fields are passed through swap.
 */
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    using System;

    class ChangeMotionModeExArgsIN : SwapInParam
    {
        double dbInitModeValue;
        MC_EXECUTION_MODE eExecutionMode;
        byte ucMotionMode;
        byte[] ucSpare;

        #region Properties
        public double InitModeValue
        {
            get { return dbInitModeValue; }
            set { dbInitModeValue = value; }
        }
        public MC_EXECUTION_MODE ExecutionMode
        {
            get { return eExecutionMode; }
            set { eExecutionMode = value; }
        }
        public byte MotionMode
        {
            get { return ucMotionMode; }
            set { ucMotionMode = value; }
        }
        public byte[] Spare
        {
            get { return ucSpare; }
            set { ucSpare = value; }
        }

        public override UInt16 CommandID
        {
            get { return 8434; }
        }

        public Int16 Length
        {
            // Length is fixed at 40, so the payload size sent is 32: 8 for the double, 4 for the
            // execution mode, 1 for the motion mode and 19 spare.
            get { return 40; }
        }

        #endregion

        #region Ctor
        public ChangeMotionModeExArgsIN()
        {
			ucSpare = new byte[19];
		}
        #endregion

        public override byte[] DataOut()
        {
            byte[] ret;

            UInt16 cmdID = swap(CommandID);

            UInt16 subLength = swap((UInt16)(this.Length - 8));
            UInt16 axisRef = swap(AxisReference);

            ret = new byte[Length];
            BitConverter.GetBytes(cmdID).CopyTo(ret, 0);                        //Command ID

            // Only immediate execution repeats the command ID at offset 2; for every other mode,
            // bytes 2 and 3 stay zero.
            if (ExecutionMode == MC_EXECUTION_MODE.MMC_EXECUTION_MODE_IMMEDIATE)
            {                                                                   //if we are immediate
                BitConverter.GetBytes(cmdID).CopyTo(ret, 2);                    //repeat command ID
            }
            BitConverter.GetBytes(subLength).CopyTo(ret, 4);                    //data length
            BitConverter.GetBytes(axisRef).CopyTo(ret, 6);                      //axis reference
            int ind = 8;
            BitConverter.GetBytes(swap(InitModeValue)).CopyTo(ret, ind);        //init value
            ind += 8;

            int m = (int)ExecutionMode;
            BitConverter.GetBytes(swap(m)).CopyTo(ret, ind);                    //execution mode
            ind += 4;

            ret[ind++] = MotionMode;                                            //motion mode
            
            // Spare is copied from offset 21 and fills the buffer exactly to 40. An array longer
            // than 19 bytes runs past the end and throws IndexOutOfRangeException, and a null one
            // throws NullReferenceException.
            for (int i1 = 0; i1 < Spare.Length; ++i1)
            {
                ret[i1 + ind] = Spare[i1];
            }

            return ret;
        }
    }
}
