/*
 * Builds the 220-byte request for command 8505. After the 8-byte header come the vendor ID and
 * timeout as 32-bit values, then two fixed 100-byte slots for context data and data, then vendor
 * type and data length as 16-bit values. The constructor allocates both 100-byte arrays. DataOut
 * copies whatever arrays the properties currently hold into their slots.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    internal class VoEWriteDataArgsIN : SwapInParam
    {
        static short _sizeof;       // Once the struct size is calculated, save this static field
        UInt32 _vendorID;
        UInt32 _timeout;
        public byte[] _contextData;	// 100 bytes
        public byte[] _data;			// 100 bytes
        UInt16 _vendorType;
        UInt16 _dataLen;

        public VoEWriteDataArgsIN()
        {
            ContextData = new byte[100];
            Data = new byte[100];
        }

        public override UInt16 CommandID
        {
            get { return 8505; }
        }
        public short Length
        {
            get { return (short)(8 + LengthWithoutHead); }
        }
        public short LengthWithoutHead
        {
            get
            {
                if (_sizeof == 0)
                {
                    _sizeof = 212;// 8+100+100+2+2=212
                }
                    
                return _sizeof;
            }
        }
        public UInt32 VendorID
        {
            get { return _vendorID; }
            set { _vendorID = value; }
        }
        public UInt32 Timeout
        {
            get { return _timeout; }
            set { _timeout = value; }
        }
        public byte[] ContextData
        {
            get { return _contextData; }
            set { _contextData = value; }
        }
        public byte[] Data
        {
            get { return _data; }
            set { _data = value; }
        }

        public UInt16 VendorType
        {
            get { return _vendorType; }
            set { _vendorType = value; }
        }
        public UInt16 DataLen
        {
            get { return _dataLen; }
            set { _dataLen = value; }
        }
        /// <summary>
        /// Accepts an array of 1 to 100 bytes, the size of one slot. Null and empty arrays fail.
        /// </summary>
        public static bool ValidateData(byte[] data)
        {
            if (data == null)
                return false;
            if (data.Length < 1)//the array must be at least of 1 byte
                return false;
            if (data.Length > 100)// maximum up to 100 bytes
                return false;
            return true;
        }

        public override byte[] DataOut()
        {
            byte[] data = new byte[Length];
            Array.Copy(BitConverter.GetBytes(swap(CommandID)), 0, data, 0, sizeof(ushort));
            Array.Copy(BitConverter.GetBytes(swap(LengthWithoutHead)), 0, data, 4, sizeof(short));
            Array.Copy(BitConverter.GetBytes(swap(AxisReference)), 0, data, 6, sizeof(ushort));
            
            // Payload offsets are VendorID 8, Timeout 12, ContextData 16 to 115, Data 116 to 215,
            // VendorType 216 and DataLen 218.
            int curr = 8;
            Array.Copy(BitConverter.GetBytes(swap(VendorID)), 0, data, curr, sizeof(uint));
            curr += sizeof(uint);

            Array.Copy(BitConverter.GetBytes(swap(Timeout)), 0, data, curr, sizeof(uint));
            curr += sizeof(uint);

            // The arrays are copied without swapping, and each must fit its 100-byte slot. A
            // shorter array leaves the rest of its slot zero.
            ContextData.CopyTo(data, curr);
            curr += 100;

            Data.CopyTo(data, curr);
            curr += 100;
            

            Array.Copy(BitConverter.GetBytes(swap(VendorType)), 0, data, curr, sizeof(short));
            curr += sizeof(short);

            // DataLen is sent exactly as the caller set it; it is not derived from the Data array.
            Array.Copy(BitConverter.GetBytes(swap(DataLen)), 0, data, curr, sizeof(short));
            curr += sizeof(short);

            return data;
        }
    }
}
