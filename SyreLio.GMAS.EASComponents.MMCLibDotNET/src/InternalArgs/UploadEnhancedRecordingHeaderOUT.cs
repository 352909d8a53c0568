/*
 * Parses the 1412-byte reply that carries an enhanced recording header into an
 * UploadEnhancedRecorderHeaderParam. The two-argument DataIn checks the length and the size field
 * in the message header, then walks the payload from offset 8 with a running index, filling each
 * field of the parameter object in wire order. Status and ErrorID come last, and the properties of
 * the same names read them from that object. The four-argument overload runs the parse and copies
 * the two codes out.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    // -----------------------------------------------------------------------
    // CLASS: UploadEnhancedRecordingHeaderOUT
    // -----------------------------------------------------------------------
    internal class UploadEnhancedRecordingHeaderOUT : SwapOutParam
    {
        UploadEnhancedRecorderHeaderParam dataStruct;
        static int ClassSize;

        public UploadEnhancedRecorderHeaderParam Data { get { return dataStruct; } }
        public override ushort Status
        {
            get { return this.dataStruct.Status; }
            protected set { this.dataStruct.Status = value; }
        }

        public override short ErrorID
        {
            get { return this.dataStruct.ErrorID; }
            protected set { this.dataStruct.ErrorID = value; }
        }
        /// <summary>
        /// Payload size without the 8-byte header, summed once and cached in a static: 24 + 1152 +
        /// 96 + 40 + 12 + 76 + 2 + 2 = 1404.
        /// </summary>
        public override int Sizeof
        {
            get
            {
                if (ClassSize != 0)
                    return ClassSize;
                ClassSize = 0;
                ClassSize += 24; // (uint)*6
                ClassSize += 1152;   //(SVariable)*96
                ClassSize += 96; // (type)*96
                ClassSize += 40; // (uint)*10
                ClassSize += 12; // (uint)*3
                ClassSize += 76; // (byte)*76
                ClassSize += 2; //Status
                ClassSize += 2; //ErrorID
                return ClassSize;
            }
        }

        /// <summary>
        /// Each instance gets its own parameter object, which DataIn fills in place.
        /// </summary>
        public UploadEnhancedRecordingHeaderOUT() { dataStruct = new UploadEnhancedRecorderHeaderParam(); }


        public override bool DataIn(int length, byte[] data)
        {
            /* typedef struct SEHeader
		        {
			         _UINT32 Dummy;
			         _UINT32 Rg;
			         _UINT32 Rl;
			         SVariable Rv[ENHANCED_RECORD_COUNT];
			         _UINT8  Type[ENHANCED_RECORD_COUNT];
			         _UINT32 Rp[10];
			         _UINT32 Nrv;
			         _UINT32 Ti;
			         _UINT32 Ts;
			         _UINT32 Spare[3];
			         _UINT8  DummyArr[76];
		        } SEHeader;
             */

            if (length < 8)  //at least should contain the Header
            {
                return false;
            }

            // Requires the swapped 16-bit size at bytes 2-3 to be 1404 and length to be 1412;
            // otherwise false is returned before any field is changed.
            if ((swap(BitConverter.ToUInt16(data, 2)) != Sizeof) || (length != (Sizeof + 8)))
            {
                return false;
            }

            int j = 8;  //point to data[8], right after the header

            dataStruct.Dummy = swap(BitConverter.ToUInt32(data, j));
            j += 4;
            dataStruct.Rg = swap(BitConverter.ToUInt32(data, j));
            j += 4;
            dataStruct.Rl = swap(BitConverter.ToUInt32(data, j));
            j += 4;
           
            int i;
            // Each of the 96 entries takes 12 bytes, a 4-byte Value and then an 8-byte Factor read
            // through SwapIn, so this block runs from offset 20 to 1171.
            for (i = 0; i < 96; i++)
            {
                dataStruct.Rv[i].Value = swap(BitConverter.ToUInt32(data, j));
                j = j + 4;
                SwapIn(data, j, out dataStruct.Rv[i].Factor);
                j = j + 8;
            }

            // 96 single-byte type codes at offsets 1172 to 1267, copied without swap.
            for (i = 0; i < 96; i++)
            {
                dataStruct.Type[i] = (byte)data[j];
                j = j + 1;
            }
            // Ten 4-byte values at offsets 1268 to 1307.
            for (i = 0; i < 10; i++)
            {
                dataStruct.Rp[i] = swap(BitConverter.ToUInt32(data, j));
                j = j + 4;
            }

            // Nrv, Ti and Ts sit at offsets 1308, 1312 and 1316, followed by three spare values at
            // 1320 to 1331.
            dataStruct.Nrv = swap(BitConverter.ToUInt32(data, j));
            j = j + 4;
            dataStruct.Ti = swap(BitConverter.ToUInt32(data, j));
            j = j + 4;
            dataStruct.Ts = swap(BitConverter.ToUInt32(data, j));
            j = j + 4;

            for (i = 0; i < 3; i++)
            {
                dataStruct.Spare[i] = swap(BitConverter.ToUInt32(data, j));
                j = j + 4;
            }

            // 76 raw bytes at offsets 1332 to 1407.
            for (i = 0; i < 76; i++)
            {
                dataStruct.DummyArr[i] = (byte)data[j];
                j = j + 1;
            }
            // Status and ErrorID occupy the last four bytes, 1408 to 1411, which brings j to 1412,
            // the full message length.
            dataStruct.Status = swap(BitConverter.ToUInt16(data, j));
            j += 2;
            dataStruct.ErrorID = swap(BitConverter.ToInt16(data, j));
            j += 2;

            return true;
        }

        /// <summary>
        /// error and status are assigned even when parsing fails; then they carry whatever the
        /// parameter object held before, and only the return value tells the caller whether they
        /// are fresh.
        /// </summary>
        public override bool DataIn(int length, byte[] data, ref short error, ref ushort status)
        {
            
            bool BRet = this.DataIn(length, data);
            error = this.ErrorID;
            status = this.Status;
            return BRet;
            
        }



    }
}
