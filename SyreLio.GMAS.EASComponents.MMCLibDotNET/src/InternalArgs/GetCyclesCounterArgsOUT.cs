/*
 * Decodes the cycles-counter reply: a 32-bit counter followed by status and error ID. DataIn
 * checks that both the declared size and the total length match Sizeof. It then reads the counter
 * at offset 8, status at 12 and error at 14, each passed through swap. The ref overload delegates
 * to it and copies status and error out only when it succeeds.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetCyclesCounterArgsOUT : SwapOutParam
    {
        private uint ulCyclesCounter;
        private ushort usStatus;
        private short usErrorID;

        public uint CyclesCounter
        {
            get { return ulCyclesCounter; }
        }
                       
        public override ushort Status 
	    {
		    get{return usStatus;}
		    protected set{usStatus = value;}
	    }
        public override short ErrorID
	    {
		    get{return usErrorID;}
            protected set{usErrorID = value;}
	    }
        
        static int ClassSize = 0;
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                // Summed into the static only on the first call, because of the non-zero check
                // above: 4 + 2 + 2 = 8. A valid reply is therefore 8 + g_MIN_SIZE_RESPONSE bytes.
                ClassSize += 4;//ULONG
                ClassSize += 2;//USHORT
                ClassSize += 2;//SHORT
                return ClassSize;
            }
        }
        public override bool DataIn(int length, byte[] data)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;
            
            #region InternalArgs Members

            // This call sets the Position to 8 after the read。
            int offSet = 8;

            //Read cycles counter
            ulCyclesCounter = swap(BitConverter.ToUInt32(data, offSet));
            offSet += 4;				// Advance

            //Read status field
            usStatus = swap(BitConverter.ToUInt16(data, offSet));
            offSet += 2;				// Advance
            //Read error 
            usErrorID = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance

            #endregion

            return true;
        }
        #region InternalArgs Members
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (!DataIn(length, data))
                return false;
            // On a failed parse, the ref arguments keep the caller's values.
            error = usErrorID; status = usStatus;
            return true;
        }

        #endregion
    }
}
