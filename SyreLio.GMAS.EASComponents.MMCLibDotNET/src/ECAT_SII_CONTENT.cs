/*
 * Holds four 32-bit EtherCAT SII identity values as public fields: vendor ID, product code,
 * revision number and serial number.
 */
using System;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public class ECAT_SII_CONTENT
    {
        public UInt32 ulVendorId;
        public UInt32 ulProductCode;
        public UInt32 ulRevisionNo;
        public UInt32 ulSerialNo;
    }
}
