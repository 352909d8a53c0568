/*
 * Decodes the controller's reply that carries an axis index. Status, error ID and index are kept
 * in one private struct that both DataIn overloads fill. Each overload first checks that the
 * declared size at bytes 2-3, passed through swap, equals Sizeof. It also checks that the total
 * length equals Sizeof plus g_MIN_SIZE_RESPONSE. It then reads status, error ID and axis index as
 * consecutive 16-bit values from offset 8, each passed through swap.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    public class GetAxisByNameOUT : SwapOutParam
    {
        /// <summary>
        /// Three 2-byte fields with no padding between them, so Marshal.SizeOf reports 6 and the
        /// body spans offsets 8 to 13.
        /// </summary>
        private struct InnerGetAxisByName
        {               
            public ushort usStatus;
	        public short usErrorID;
	        public ushort usAxisIdx;
        }
        private InnerGetAxisByName dataStruct;
        static int ClassSize = 0;
        public override ushort Status 
	    {
		    get{return dataStruct.usStatus;}
		    protected set{dataStruct.usStatus = value;}
	    }
        public override short ErrorID
	    {
		    get{return dataStruct.usErrorID;}
            protected set{dataStruct.usErrorID = value;}
	    }
        public ushort AxisIdx
	    {
		    get{return dataStruct.usAxisIdx;}
		    set{dataStruct.usAxisIdx = value;}
	    }
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                // Computed on first use and cached in a static shared by all instances; with the
                // struct at 6 bytes, a valid reply is 6 + g_MIN_SIZE_RESPONSE bytes long.
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }
        public GetAxisByNameOUT():base()
        {
            dataStruct = new InnerGetAxisByName();
        }
        public override bool DataIn(int length, byte[] data)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;
            
            Status = swap(BitConverter.ToUInt16(data, 8));
            ErrorID = swap(BitConverter.ToInt16(data, 10));
            AxisIdx = swap(BitConverter.ToUInt16(data, 12));

            return true;
        }
        #region InternalArgs Members
        /// <summary>
        /// Runs the same checks and reads as the two-argument overload and also copies status and
        /// error to the ref arguments. Those arguments stay untouched when either check fails.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;
            ushort tempStatus = Status = swap(BitConverter.ToUInt16(data, 8)); status = tempStatus;
            short tempErrorID = ErrorID = swap(BitConverter.ToInt16(data, 10)); error = tempErrorID;
            AxisIdx = swap(BitConverter.ToUInt16(data, 12));

            return true;
        }
	    #endregion
    }

}
