/*
 * Decodes the bulk-upload status reply into read-only properties: completed and reported sizes,
 * status, error ID, communication error, upload error and upload state. DataIn rejects the buffer
 * unless the declared size at bytes 2-3 and the total length both match Sizeof. It then walks the
 * body from offset 8 with a running offset, passing each multi-byte field through swap. The ref
 * overload reuses that parse and copies Status and ErrorID out only when it succeeds.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    /// <summary>
    /// checked: OK
    /// </summary>
    class GetBulkUploadStatusArgsOut : SwapOutParam
    {
        private uint uiSizeCompleted;
	    private uint ulSizeReported;
        private ushort usStatus;
        private short usErrorID;
	    private short usCommError;
        private short usUploadError;
        private byte ucUploadState;

        public uint SizeCompleted
        {
            get { return uiSizeCompleted; }
        }
        public uint SizeReported
        {
            get { return ulSizeReported; }
        }
        public override ushort Status
        {
            get { return usStatus; }
            protected set { usStatus = value; }
        }
        public override short ErrorID
        {
            get { return usErrorID; }
            protected set { usErrorID = value; }
        }
        public short CommError
        {
            get { return usCommError; }
        }
        public short UploadError
        {
            get { return usUploadError; }
        }
        public byte UploadState
        {
            get { return ucUploadState; }
        }

        static int ClassSize = 0;
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
            

                // Fixed at 20, while the fields read add up to 17 bytes (4 + 4 + 2 + 2 + 2 + 2 +
                // 1). The three bytes after the upload state are accepted but not read.
                ClassSize = 20;//(20Bytes)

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

            //Read size completed
            uiSizeCompleted = swap(BitConverter.ToUInt32(data, offSet));
            // Body layout by offset: completed size 8, reported size 12, status 16, error 18,
            // communication error 20, upload error 22, upload state 24.
            offSet += 4;				// Advance
            // read size reported
            ulSizeReported = swap(BitConverter.ToUInt32(data, offSet));
            offSet += 4;				// Advance

            //Read status field
            usStatus = swap(BitConverter.ToUInt16(data, offSet));
            offSet += 2;				// Advance
            //Read error 
            usErrorID = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance

            //Read communication error
            usCommError = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance
            //Read upload error
            usUploadError = swap(BitConverter.ToInt16(data, offSet));
            offSet += 2;				// Advance

            //Read upload state
            ucUploadState = data[offSet];

            #endregion

            return true;
        }
        #region InternalArgs Members
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            if (!DataIn(length, data))
                return false;
            // Reads back through the properties, which return the fields DataIn has just set.
            error = ErrorID; status = Status;
            return true;
        }
        #endregion
    }
}
