/*
 * Decodes the FB-depth reply into a packed struct holding a 32-bit queue value, status and error
 * ID. The struct's explicit layout fixes Sizeof at 8. Both DataIn overloads check the declared
 * size and total length against it. They then read the queue value at offset 8, status at 12 and
 * error at 14.
 */
using System;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    public class GetFBDepthArgsOUT : SwapOutParam
    {
        #region InternalArgs Members
        /// <summary>
        /// Pack = 1 with Size = 8 makes Marshal.SizeOf return exactly 8, matching 4 + 2 + 2, so the
        /// size check does not depend on platform padding.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=1, Size = 8)]
        struct InnerGetFBDepth                 
        {
          public  uint uiFbInQ;
          public  ushort usStatus;
          public  short sErrorID;
        }
        /// <summary>
        /// A struct held by value in the field; the property setters write straight into it.
        /// </summary>
        InnerGetFBDepth dataStruct;

        public uint FbInQ
        {
            get{return dataStruct.uiFbInQ;}
            private set{dataStruct.uiFbInQ= value;}
        }
        
        #endregion
        
        #region SwapOutParam Members
        static int ClassSize = 0;
         public override ushort Status
	    {
		    get { return dataStruct.usStatus; }
		    protected set { dataStruct.usStatus = value; }
	    }
        public override short ErrorID
	    {
		    get{return dataStruct.sErrorID;}
		    protected set{ dataStruct.sErrorID=value;}
	    }
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                ClassSize = Marshal.SizeOf(dataStruct);
                return ClassSize;
            }
        }
        #endregion

        #region SwapOutParam Members
        public GetFBDepthArgsOUT():base()
        {
            dataStruct = new InnerGetFBDepth();
        }
        public override bool DataIn(int length, byte[] data)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap((UInt16)BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;
            FbInQ = swap(BitConverter.ToUInt32(data, 8));
            Status = swap((UInt16)BitConverter.ToUInt16(data, 12));
            ErrorID = swap(BitConverter.ToInt16(data, 14));
            return true;
        }
        #endregion

        #region InternalArgs Members

        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (length < g_MIN_SIZE_RESPONSE)
                return false;
            if (swap((UInt16)BitConverter.ToUInt16(data, 2)) != Sizeof || length != Sizeof + g_MIN_SIZE_RESPONSE)
                return false;
            FbInQ = swap(BitConverter.ToUInt32(data, 8));
            // Assigns the parsed value to the property and then to the ref argument; on a rejected
            // buffer neither ref argument is written.
            ushort tempStatus = Status = swap((UInt16)BitConverter.ToUInt16(data, 12)); status = tempStatus;
            short tempErrorID = ErrorID = swap(BitConverter.ToInt16(data, 14)); error = tempErrorID;
            return true;
        }

        #endregion
    }
}
