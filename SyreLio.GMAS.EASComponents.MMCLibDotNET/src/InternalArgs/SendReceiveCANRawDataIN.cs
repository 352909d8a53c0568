/*
 * Builds the EVC_SEND_RECEIVE_CAN_RAW_DATA request from a COB-ID, a data length code and a data
 * buffer. COB_ID and DataLength live in a private struct that is also used to size the packet,
 * while Data is a separate array that starts as 8 zero bytes. DataOut writes these three in that
 * order after a header produced by PutHeader.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    class SendReceiveCANRawDataIN : SwapInParam
    {
        SendReceiveCANRawDataINStruct dataStruct;
        byte ucLength;			// DLC = data length code = number of bytes (0-8)
        byte[] pData;

        public ushort COB_ID
        {
            get { return dataStruct.usCOB_ID; }
            set { dataStruct.usCOB_ID = value; }
        }

        public byte DataLength
        {
            get { return dataStruct.ucLength; }
            set { dataStruct.ucLength = value; }
        }

        public byte[] Data
        {
            get { return pData; }
            set { pData = value; }
        }

        #region SwapInParam Overrides 
        public override UInt16 CommandID
        {
			get { return ((ushort)certainIDs.EVC_SEND_RECEIVE_CAN_RAW_DATA); }
        }

        public Int16 Length
        {
			// Marshal.SizeOf pads the 3-byte struct to 4, so Length is the header + 4 + 8 and the
			// payload length is 12. With the default data buffer only 11 payload bytes are
			// written, so the last byte stays zero.
			get { return (short)(Marshal.SizeOf(typeof(SendReceiveCANRawDataINStruct)) + ConstSizeForHeadersAndPaddings + 8); }
        }
        #endregion

        public SendReceiveCANRawDataIN()
        {
            Init();
        }

        private void Init()
        {
            dataStruct = new SendReceiveCANRawDataINStruct();
            // The default data buffer is 8 zero bytes; setting Data replaces it.
            pData = new byte[8];
        }

        #region SwapInParam Methods 
        public override byte[] DataOut()
        {
            UInt16 cmdID    = swap(CommandID);
            Int16 length   = swap((short)(Length - ConstSizeForHeadersAndPaddings));
			UInt16 axisRef = swap(AxisReference);

            byte[] data = new byte[Length];

            PutHeader(data, (short)(Length - ConstSizeForHeadersAndPaddings));

            UInt16 cob_id = swap(COB_ID);

            int ptr = ConstSizeForHeadersAndPaddings;

            // The COB-ID is swapped and takes the first two payload bytes.
            BitConverter.GetBytes(cob_id).CopyTo(data, ptr); ptr += 2;

            // DataLength is sent as given and is not checked against the size of the Data array.
            data[ptr] = DataLength; ptr++;

            // The whole array is copied, so it must fit in the 9 bytes left after the DLC byte.
            // The default 8-byte buffer leaves the final byte zero.
            pData.CopyTo(data, ptr);    ptr += pData.Length;
            
            return data;
        }
        #endregion

        #region Private Structs
	    private struct SendReceiveCANRawDataINStruct
	    {
            public UInt16 usCOB_ID; // COB-ID
		    public byte ucLength;			// DLC = data length code = number of bytes (0-8)
	    }
        #endregion
    }
}
