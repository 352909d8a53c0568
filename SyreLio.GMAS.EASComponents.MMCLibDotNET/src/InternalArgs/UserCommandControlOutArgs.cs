/*
 * Decodes the reply to the user-command control request. The reply holds a status, an error code,
 * two state bytes, a 64-byte program file name and a 448-byte spare area. DataIn accepts only a
 * frame of exactly 526 bytes whose header length field reads 518, then copies the fields from
 * fixed offsets. The four-argument overload reuses it and also returns status and error through
 * its ref parameters.
 */
using System;
using System.Text;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.AuxiliaryDataTypes;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class UserCommandControlOutArgs : SwapOutParam
    {
        private ushort statusID;
        private short errorID;
        private byte isRunning;
        private byte isExist;
        private byte[] gexeFileName;
        public const int MaxGexeFileNameLength = 64;
        private byte[] spare;
        public const int MaxSpareLength = 448;
        /// <summary>
        /// Static cache of the payload size, shared by all instances.
        /// </summary>
        private static int sizeOfData = 0;

        public override ushort Status
        {
            get { return statusID; }
            protected set { statusID = value; }
        }

        public override short ErrorID
        {
            get { return errorID; }
            protected set { errorID = value; }
        }

        public bool IsOK
        {
            get
            {
                // IsOK looks only at ErrorID; Status is not considered.
                if (ErrorID == 0)
                    return true;
                else
                    return false;
            }
        }

        public byte IsRunning
        {
            get { return isRunning; }
            protected set { isRunning = value; }
        }

        public byte IsExist
        {
            get { return isExist; }
            protected set { isExist = value; }
        }

        public byte[] GexeFileName
        {
            get { return gexeFileName; }
            protected set { gexeFileName = value; }
        }

        public string GexeFileNameStr
        {
            get
            {
                if (gexeFileName == null)
                    return string.Empty;
                
                // All 64 bytes are decoded as ASCII and cut at the first zero byte. The result is
                // empty when the buffer has no zero byte at all (IndexOf gives -1) or starts with
                // one.
                string str = System.Text.Encoding.ASCII.GetString(gexeFileName);
                int index = str.IndexOf('\0');
                if (index <= 0)
                    return string.Empty;
                
                return str.Substring(0, index);
            }
        }

        public byte[] Spare
        {
            get { return spare; }
            protected set { spare = value; }
        }

        public override int Sizeof
        {
            get
            {
                // The size is computed once as 2 + 2 + 1 + 1 + 64 + 448 = 518 bytes and
                // accumulated into the static field.
                if (sizeOfData != 0)
                    return sizeOfData;

                sizeOfData += sizeof(ushort);
                sizeOfData += sizeof(short);
                sizeOfData += sizeof(byte);
                sizeOfData += sizeof(byte);
                sizeOfData += UserCommandControlOutArgs.MaxGexeFileNameLength;
                sizeOfData += UserCommandControlOutArgs.MaxSpareLength;

                return sizeOfData;
            }
        }
        public int SizeofWithHead
        {
            get { return this.Sizeof + 8; }
        }

        public override bool DataIn(int length, byte[] data)
        {
            // Requires exactly 526 bytes, the 8-byte header plus the 518-byte payload.
            if (length != SizeofWithHead)
                return false;

            int offset = 2;
            ushort tmp = swap(BitConverter.ToUInt16(data, offset));// compare the length to the argument Length
            if (tmp != Sizeof)
                return false;

            offset = 8;

            //uint16_t StateID;		// motion status
            statusID = swap(BitConverter.ToUInt16(data, offset));
            offset += sizeof(ushort);

            //int16_t  ErrorID;		// error code
            errorID = swap(BitConverter.ToInt16(data, offset));
            offset += sizeof(short);

            //uint8_t  isRunning;		// Gexe Recording Status = 0x1
            isRunning = data[offset];
            offset ++;

            // isExist follows isRunning at offset 13.
            isExist = data[offset];
            offset++;

            // GexFileName[64]
            gexeFileName = new byte[MaxGexeFileNameLength];
            // File name bytes come from offsets 14 to 77 and spare bytes from 78 to 525. Both
            // arrays are newly allocated on each call, so arrays handed out earlier are not
            // overwritten.
            Buffer.BlockCopy(data, offset, gexeFileName, 0, UserCommandControlOutArgs.MaxGexeFileNameLength);
            offset += MaxGexeFileNameLength;
            spare = new byte[MaxSpareLength];
            Buffer.BlockCopy(data, offset, spare, 0, MaxSpareLength);

            return true;
        }
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // When the frame is rejected, the ref parameters are left untouched.
            if(!DataIn(length, data))
                return false;

            error = ErrorID;
            status = Status;
            return true;

        }
    }
}
