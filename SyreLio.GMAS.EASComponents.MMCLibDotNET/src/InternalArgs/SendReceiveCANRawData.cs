/*
 * Holds a decoded CAN raw-data reply. The constructor stores every header and CAN field, but only
 * the status, error, data length and data bytes are exposed.
 */
using System;
using System.Collections.Generic;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs
{
    public class SendReceiveCANRawData
    {
        ushort  usFunctionID;
        ushort  usNumerator;
        ushort  usDatasize;
        ushort  usPadding;
        ushort  usStatus;
        Int16   usErrorID;
        ushort  usCOB_ID;
        ushort  usAxisRef;
        byte    data_length;
        byte[]  data;

        public ushort       Status      { get { return usStatus; } }
        public Int16        ErrorID     { get { return usErrorID; } }
        public byte         DataLength  { get { return data_length; } }
        public byte[]       Data        { get { return data; } }

        public SendReceiveCANRawData(ushort fid, ushort num, ushort ds, ushort pad, ushort stat, short err,
            ushort cob, ushort aref, byte dl, byte [] rdata)
        {
            // Data is always an 8-byte buffer, whatever dl says, and shorter rdata leaves its tail
            // zero. The Data property returns this buffer itself.
            data = new byte[8];

            usFunctionID    = fid;
            usNumerator     = num;
            usDatasize      = ds;
            usPadding       = pad;
            usStatus        = stat;
            usErrorID       = err;
            usCOB_ID        = cob;
            usAxisRef       = aref;
            data_length     = dl;
            // rdata longer than 8 bytes makes CopyTo throw, and null rdata throws
            // NullReferenceException.
            rdata.CopyTo(data, 0);
        }
    }
}
