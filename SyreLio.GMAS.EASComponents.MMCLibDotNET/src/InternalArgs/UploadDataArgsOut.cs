using System;
using System.Collections.Generic;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: UploadDataArgsOut
    // -----------------------------------------------------------------------
    internal class UploadDataArgsOut : SwapOutParam
    {
        /*
            typedef struct SUploadDataOut
            {
                SMsgHeader		Header;
                UINT16  usStatus;
                INT16   usErrorID;
                _UINT32	ulUpdatData[P15_FILE_BUFFER_SIZE];
            } SUploadDataOut;
         */

        byte[] coreData;

        int[] ulUpdatData;   //length is 350
        ushort usStatus;
        short usErrorID;
        static int ClassSize;


        public byte[] CoreData
        {
            get { return this.coreData; }
        }

        public int[] UpdatData { get { return this.ulUpdatData; } }
        public override ushort Status
        {
            get { return this.usStatus; }
            protected set { this.usStatus = value; }
        }

        public override short ErrorID
        {
            get { return this.usErrorID; }
            protected set { this.usErrorID = value; }
        }
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                // 350 * 4 = 1400 data bytes, plus 2 for status and 2 for error ID, gives 1404. A
                // full reply is therefore 1412 bytes.
                ClassSize = 1404; //350 * 4 data + status + error ID, header not included
                return ClassSize;

            }
        }

        public UploadDataArgsOut()
        {
            this.ulUpdatData = new int[350];
        }
        
        /// <summary>
        /// Keeps a copy of the raw reply in CoreData before any checks, then clears it to null if
        /// the reply is rejected. A null data array throws before the length checks run.
        /// </summary>
        public override bool DataIn(int length, byte[] data)
        {
            coreData = new byte[((byte[])data).Length];
            data.CopyTo(coreData, 0);

            if (length < 8)  //at least should contain the Header
            {
                coreData = null;
                return false;
            }

            /*
            struct SUploadDataOut
            {
                SMsgHeader		Header;
                UINT16  usStatus;
                INT16   usErrorID;
                _UINT32	ulUpdatData[P15_FILE_BUFFER_SIZE];

             */
            if ((swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))
            {
                coreData = null;
                return false;
            }
            // This overload reads status and error first, at 8..11, then the 350 values from
            // offset 12.
            int i = 8;

            usStatus = swap(BitConverter.ToUInt16(data, i));
            i += 2;
            usErrorID = swap(BitConverter.ToInt16(data, i));
            i += 2;
            for (int j = 0; j < 350; j++)   //350 is P15_FILE_BUFFER_SIZE
            {
                // Values are read as signed ints. Unsigned values of 2^31 and above come out
                // negative.
                ulUpdatData[j] = swap(BitConverter.ToInt32(data, i));  //every item of ulUpdatData is unsigned int while here is int
                i += 4;
            }

            return true;

        }

        /// <summary>
        /// This overload reads status and error first, at 8..11, then the 350 values from
        /// offset 12, the same layout as the two-argument overload.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            coreData = new byte[data.Length];
            data.CopyTo(coreData, 0);
            /*
             * 
             *  typedef struct SUploadDataOut
                {
                    SMsgHeader		Header;
                    UINT16  usStatus;
                    INT16   usErrorID;
                    _UINT32	ulUpdatData[P15_FILE_BUFFER_SIZE];
                } SUploadDataOut;
             * 
             * */
            if (length < 8)  //at least should contain the Header
            {
                coreData = null;
                return false;
            }

            if ((swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))
            {
                coreData = null;
                return false;
            }
            int i = 8;
            status = this.usStatus = swap(BitConverter.ToUInt16(data, i));
            i += 2;
            error = this.usErrorID =  swap(BitConverter.ToInt16(data, i));
            i += 2;
            for (int j = 0; j < 350; j++) //350 is P15_FILE_BUFFER_SIZE
            {
                ulUpdatData[j] = swap(BitConverter.ToInt32(data, i));  //every item of ulUpdatData is unsigned int while here is int
                i += 4;
            }

            return true;
        }

    }
}
