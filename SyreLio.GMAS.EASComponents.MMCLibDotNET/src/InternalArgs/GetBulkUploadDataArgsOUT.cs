/*
 * Decodes the reply to a bulk-upload data request: a status word and an error ID followed by a
 * fixed block of 1400 raw bytes. DataIn accepts only a reply whose declared size and total length
 * both match Sizeof. It then reads status at offset 8 and error at 10, and copies the block from
 * offset 12 byte by byte as sbyte, with no swap. The ref overload runs the same parse and then
 * hands status and error back to the caller.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetBulkUploadDataArgsOUT : SwapOutParam
    {
        #region InternalArgs Members
        private ushort usStatus;
		private short usErrorID;
        private sbyte[] cDataBuffer;     // int Date[350][4 byte].
                             // Note - only first SizeRreported bytes are valid.

        public sbyte[] DataBuffer
        {
            get { return cDataBuffer; }
        }
        #endregion

        static int ClassSize = 0;
	    
        public override ushort Status 
	    {
		    get{return usStatus;}
		    protected set{usStatus = value;}
	    }
        public override short ErrorID 
	    {
		    get {return usErrorID;}
		    protected set {usErrorID = value;}
	    }

	    public GetBulkUploadDataArgsOUT():base()
	    {
            // Allocated once per instance and overwritten in place by each successful DataIn. A
            // caller that keeps the array returned by DataBuffer therefore sees later parses.
            cDataBuffer = new sbyte[350*4];
	    }
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                // 1404 = 2 (status) + 2 (error) + 350 * 4 buffer bytes.
                ClassSize = 1404;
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

            //Read status field
            usStatus = swap(BitConverter.ToUInt16(data, offSet));
            offSet += 2;				// Advance
            //Read error field
            usErrorID = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance
            //read data field
            for (int ii = 0; ii < (350 * 4); ii++)
                cDataBuffer[ii] = (sbyte)data[offSet + ii];

            #endregion

            return true;
        }
        #region InternalArgs Members
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (!DataIn(length, data))
                return false;
            error = usErrorID; status = usStatus;
            return true;
        }

        #endregion
    }
}
