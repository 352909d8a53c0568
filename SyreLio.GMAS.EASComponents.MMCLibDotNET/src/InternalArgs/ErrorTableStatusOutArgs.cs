/*
 * Parses the reply to an error-table status request into three reference axes, a target axis, a
 * status, an error ID, a 100-byte file name and two flag bytes. DataIn checks both the total frame
 * length and the size declared in bytes 2-3 against a fixed 144-byte payload. It then reads the
 * fields in order with one running offset. The ref overload reuses DataIn and copies status and
 * error out; the arrays are refilled in place on each parse.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class ErrorTableStatusOutArgs : SwapOutParam
    {
        uint[] referenceAxesRef;
        public uint[] ReferenceAxesRef
        {
            get
            {
                return referenceAxesRef;
            }
            set
            {
                referenceAxesRef = value;
            }
        }

        uint targetAxisRef;
        public uint TargetAxisRef
        {
            get
            {
                return targetAxisRef;
            }
            set
            {
                targetAxisRef = value;
            }
        }

        ushort statusID;
        public override ushort Status
        {
            get
            {
                return statusID;
            }
            protected set
            {
                statusID = value;
            }
        }
        
        short errorID;
        public override short ErrorID
        {
            get
            {
                return errorID;
            }
            protected set
            {
                errorID = value;
            }
        }
        
        /// <summary>
        /// True when the stored error ID is zero, which is also the case before any reply has been
        /// parsed, since the field starts at zero.
        /// </summary>
        public bool IsOK => errorID == 0;
        
        byte[] fileName;

        public byte[] FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
            }
        }

        byte isTableEnabled;
        public byte IsTableEnabled
        {
            get
            {
                return isTableEnabled;
            }
            set
            {
                isTableEnabled = value;
            }
        }

        byte isTableLoaded;
        public byte IsTableLoaded
        {
            get
            {
                return isTableLoaded;
            }
            set
            {
                isTableLoaded = value;
            }
        }

        /// <summary>
        /// Worked sum: 3×4 + 4 + 2 + 2 + 100 + 1 + 1 + 5×4 + 2 = 144, cached in this static on
        /// first use. With the header, a valid reply is 152 bytes.
        /// </summary>
        private static int sizeOfData = 0;
        public override int Sizeof
        {
            get
            {
                if (sizeOfData == 0)
                {
                    sizeOfData = 3 * sizeof(uint);
                    sizeOfData += sizeof(uint);
                    sizeOfData += sizeof(ushort);
                    sizeOfData += sizeof(short);
                    sizeOfData += (byte)(100 * sizeof(byte));
                    sizeOfData += sizeof(byte);
                    sizeOfData += sizeof(byte);
                    sizeOfData += (byte)(5 * sizeof(int));
                    sizeOfData += sizeof(short);
                    return sizeOfData;
                }
                else
                    return sizeOfData;
            }
        }
        
        public int SizeofWithHead => Sizeof + 8;
        
        public ErrorTableStatusOutArgs()
        {
            // DataIn fills these arrays in place, so ReferenceAxesRef needs at least 3 elements
            // and FileName at least 100.
            ReferenceAxesRef = new uint[3];
            FileName = new byte[100];
        }



        public override bool DataIn(int length, byte[] data)
        {
            // Any length other than 152 is rejected before the array is indexed.
            if (length != SizeofWithHead)
                return false;
            
            if (swap(BitConverter.ToUInt16(data, 2)) != Sizeof)
                return false;

            int i = 8;
            ReferenceAxesRef[0] = swap(BitConverter.ToUInt32(data, i));
            i += 4;
            ReferenceAxesRef[1] = swap(BitConverter.ToUInt32(data, i));
            i += 4;
            ReferenceAxesRef[2] = swap(BitConverter.ToUInt32(data, i));
            i += 4;
            TargetAxisRef = swap(BitConverter.ToUInt32(data, i));
            i += 4;
            Status = swap(BitConverter.ToUInt16(data, i));
            i += 2;
            ErrorID = swap(BitConverter.ToInt16(data, i));
            i += 2;
            // The file name is copied raw, all 100 bytes, into the existing FileName array.
            Buffer.BlockCopy(data, i, FileName, 0, 100);
            i += 100;
            IsTableEnabled = data[i];
            i++;
            // IsTableLoaded sits at offset 129; the remaining 22 bytes that the size accounts for
            // are not read.
            IsTableLoaded = data[i];

            return true;
        }



        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            // The ref arguments are written only after a successful parse.
            if (!DataIn(length,data))
                return false;

            error = ErrorID;
            status = Status;
            
            return true;
        }
    }
}
